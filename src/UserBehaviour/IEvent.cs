namespace Analytics.UserBehaviour
{
    /// <summary>
    /// Marks an application event that an analytics sender can report.
    /// </summary>
    public interface IEvent
    {
    }
}
