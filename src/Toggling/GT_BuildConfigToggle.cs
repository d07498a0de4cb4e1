namespace Toggling
{
    /// <summary>
    /// On only in a build that defines the compile constant GT.
    /// </summary>
    public class GT_BuildConfigToggle : IToggle
    {
        public bool IsEnabled
        {
            get
            {
#if GT
                return true;
#else
                return false;
#endif
            }
        }
    }
}
