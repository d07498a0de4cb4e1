namespace Analytics.Events.FVC
{
    /// <summary>
    /// The kind of item added to the main window.
    /// </summary>
    public enum AddedItemType
    {
        Video,
        Audio,
        Dvd,
        Photo,
        Url
    }
}
