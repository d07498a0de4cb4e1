/*
 * Premium pack events: offer shown, remove branding offer shown, and the pay click with pack, pay
 * system and payment type strings.
 */
using Analytics.UserBehaviour;

namespace Analytics.Events.FVD.PremiumPack
{
    public class FvdShowOfferEvent : IEvent
    {
    }

    public class FvdShowRemoveBrandingOfferEvent : IEvent
    {
    }

    public class FvdClickPayOnPaymentButtonEvent : IEvent
    {
        public string PackName { get; set; }
        public string PaySystem { get; set; }
        public string PaymentType { get; set; }
    }
}
