/*
 * Loads ScriptableObject settings of type T from the Resources path _levels, or null if none
 * exists.
 */
using UnityEngine;

namespace Utils
{
    public static class Game
    {
        public static readonly string GameSettingsPath = "GameSettings";

        public static T TryLoadSettings<T>() where T : ScriptableObject
        {
            return Resources.Load<T>("_levels");
        } 
    }
}
