// Scene 3, the older main menu: ManagementMainView with its location pages, level lists, shops
// and the arcade button (see ManagementMainView.xml).
namespace Example
{
    public static partial class Scenes
    {
        public static void BuildMenu()
        {
            Presenter("ManagementMainView");
        }
    }
}
