namespace Analytics.Events.FVC
{
    /// <summary>
    /// Which FFmpeg a conversion ran with.
    /// </summary>
    public enum FfmpegParameter
    {
        Old,
        New
    }
}
