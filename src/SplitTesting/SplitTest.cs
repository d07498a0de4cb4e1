namespace SplitTesting
{
    /// <summary>
    /// A split test with its groups. The host application sets whether the user was added to the
    /// test and which group was rolled for it.
    /// </summary>
    public abstract class SplitTest<TGroups> where TGroups : struct
    {
        public bool Added { get; set; }
        public TGroups RolledGroup { get; set; }
    }
}
