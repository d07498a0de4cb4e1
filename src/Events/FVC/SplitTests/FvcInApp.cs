/*
 * Events for the in-app purchase split test: loading start, closing, showing checkout, and opening
 * checkout in the browser, either plainly or during loading.
 */
using Analytics.UserBehaviour;

namespace Analytics.Events.FVC.SplitTests
{
    public static class FvcInApp
    {
        public class StartLoadingEvent : IEvent
        {
            public string PackName { get; set; }
            public string PaymentSystemTwoLetters { get; set; }
            public string OfferType { get; set; }
            public string Location { get; set; }
        }

        public class CloseEvent : IEvent
        {
            /// <summary>
            /// DuringLoading tells a close while loading from one after it; DurationInMilliseconds
            /// is the only duration here with its unit in its name.
            /// </summary>
            public bool DuringLoading { get; set; }
            public long DurationInMilliseconds { get; set; }
            public string PaymentSystem { get; set; }
            public string OfferType { get; set; }
            public string PaymentSessionId { get; set; }
            public string PurchaseFormSource { get; set; }
        }

        /// <summary>
        /// Has the same simple name as OpenCheckoutInBrowserEvent in Analytics.Events.FVC but
        /// different properties; only the namespace tells them apart.
        /// </summary>
        public class OpenCheckoutInBrowserEvent : IEvent
        {
            public bool AfterInApp { get; set; }
            public string Features { get; set; }
        }

        public class ShowCheckoutEvent : IEvent
        {
            public string PackType { get; set; }
            public string PaymentSystemTwoLetters { get; set; }
            public string OfferType { get; set; }
            public string Location { get; set; }
            public string PaymentSessionId { get; set; }
        }

        /// <summary>
        /// Names the product under Product and its origin under Source, rather than PackName and
        /// Location as StartLoadingEvent does.
        /// </summary>
        public class OpenCheckoutDuringLoadingEvent : IEvent
        {
            public string Product { get; set; }
            public string PaymentSystem { get; set; }
            public string OfferType { get; set; }
            public string Source { get; set; }
        }
    }
}
