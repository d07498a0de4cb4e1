/*
 * Login events for a split test; the Google and Facebook logins record whether an email was
 * collected, and the email login carries nothing.
 */
using Analytics.UserBehaviour;

namespace Analytics.Events.FVC.SplitTests
{
    public static class EmailCollectingSoft
    {
        public class GoogleLogin : IEvent
        {
            public bool EmailCollected { get; set; }
        }

        public class FacebookLogin : IEvent
        {
            public bool EmailCollected { get; set; }
        }

        public class EmailLogin : IEvent
        {
        }
    }
}
