/*
 * Event types for the infinite pack offer: one names the shown pack, and the two PayPal clicks
 * carry no data.
 */
using Analytics.UserBehaviour;

namespace Analytics.Events.FAC
{
    public class InfinitePackShowOfferEvent : IEvent
    {
        public string PackName { get; set; }
    }

    public class InfinitePackPayPalOneYearClickEvent : IEvent
    {
    }

    public class InfinitePackPayPalUnlimitedClickEvent : IEvent
    {
    }
}
