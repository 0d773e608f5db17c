/*
 * String names of gameplay, UI and test events, such as the EndLevel name that EndLevel publishes
 * through EventHub.
 */
namespace Components
{
    public static class EventTypes
    {
        //gameplay events
        public static string Dash = "DASH";
        /// <summary>
        /// string.Intern of a literal returns the same reference as the literal "EndLevel" itself.
        /// </summary>
        public static string EndLevel = string.Intern("EndLevel");

        //ui events
        public static string Pause = "Pause";
        public static string Unpause = "UnPause";

        public static string NeedLoadingScreen = "Need Loading Screen";
        public static string LevelClicked = "LevelClicked";



        //events for tests
        public static string ShowAdvertisement = "ShowAdvertisement";

        public static string ArcadeScoreTextChanded = "ArcadeScoreTextChanded";
    }
}
