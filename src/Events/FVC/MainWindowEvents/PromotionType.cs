/*
 * Values number from zero in written order, so reordering changes each member's number.
 */
namespace Analytics.Events.FVC.MainWindowEvents
{
    /// <summary>
    /// What a main-window promotion offers.
    /// </summary>
    public enum PromotionType
    {
        /// <summary>
        /// Being zero, MegaPack is also what an unset PromotionType holds.
        /// </summary>
        MegaPack,
        GoldPack,
        SubtitlesPack,
        SuperSale,
        VideoDownloader,
        AudioConverter,
        YouTubeToMp3Boom,
        MusicBox,
        SocialFacebook,
        SocialYoutube
    }
}
