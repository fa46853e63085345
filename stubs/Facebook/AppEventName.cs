// Stand-in for the Facebook SDK's AppEventName (Facebook.Unity): the names of the standard app events.
namespace Facebook.Unity
{
    public static class AppEventName
    {
        public const string AchievedLevel = "fb_mobile_level_achieved";
        public const string CompletedRegistration = "fb_mobile_complete_registration";
        public const string CompletedTutorial = "fb_mobile_tutorial_completion";
    }
}
