namespace Toggling
{
    /// <summary>
    /// A feature toggle that is on or off.
    /// </summary>
    public interface IToggle
    {
        bool IsEnabled { get; }
    }
}
