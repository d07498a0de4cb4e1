namespace Analytics.Funnels
{
    /// <summary>
    /// Builds a funnel event step by step; it converts to the FunnelEvent it has built.
    /// </summary>
    public class FunnelEventBuilder
    {
        private readonly FunnelEvent _event = new FunnelEvent();

        public static FunnelEventBuilder Create(string userId, string sessionId, string application)
        {
            var builder = new FunnelEventBuilder();
            builder._event.UserId = userId;
            builder._event.SessionId = sessionId;
            builder._event.Application = application;
            return builder;
        }

        public FunnelEventBuilder WithName(string name)
        {
            _event.Name = name;
            return this;
        }

        public FunnelEventBuilder WithLabel(string label)
        {
            _event.Label = label;
            return this;
        }

        public FunnelEventBuilder WithElapsedTime(long elapsedTime)
        {
            _event.ElapsedTime = elapsedTime;
            return this;
        }

        /// <summary>
        /// Sets the parameters and the version of their shape; a later call replaces an earlier one.
        /// </summary>
        public FunnelEventBuilder WithParameters(object parameters, int version = 1)
        {
            _event.Parameters = parameters;
            _event.ParametersVersion = version;
            return this;
        }

        public static implicit operator FunnelEvent(FunnelEventBuilder builder)
        {
            return builder._event;
        }
    }
}
