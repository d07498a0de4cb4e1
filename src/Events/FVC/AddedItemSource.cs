namespace Analytics.Events.FVC
{
    /// <summary>
    /// Where in the main window an item was added from.
    /// </summary>
    public enum AddedItemSource
    {
        Menu,
        TopButtons,
        LinkField,
        DragAndDrop
    }
}
