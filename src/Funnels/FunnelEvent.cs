namespace Analytics.Funnels
{
    /// <summary>
    /// One funnel event as the analytics collector receives it.
    /// </summary>
    public class FunnelEvent
    {
        public string UserId { get; set; }
        public string SessionId { get; set; }
        public string Application { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public long ElapsedTime { get; set; }
        public object Parameters { get; set; }
        public int ParametersVersion { get; set; }
    }
}
