namespace Analytics.Events
{
    /// <summary>
    /// An event that is reported at most once per sender; events with the same key count as one.
    /// </summary>
    public interface IUniqueKeyEvent
    {
        string UniqueKey { get; }
    }
}
