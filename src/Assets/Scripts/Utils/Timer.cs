/*
 * Declares a class with only an empty constructor and no state.
 */
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public class Timer
    {
        public Timer()
        {

        }
    }
}
