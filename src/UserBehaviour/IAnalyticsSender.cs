namespace Analytics.UserBehaviour
{
    /// <summary>
    /// Reports application events. Send returns false for an event type the sender does not know.
    /// </summary>
    public interface IAnalyticsSender
    {
        bool Send(IEvent @event);
    }
}
