/*
 * Build indices of the scenes that are loaded by name in code: the main game UI (story mode) and
 * the work-in-progress arcade scene.
 */
namespace Utils
{
    public static class SceneIndex
    {
        public const int MAIN_GAME_UI = 1;
        public const int WIP = 2;
    }
}
