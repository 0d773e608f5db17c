/*
 * Produces delay coroutines that do nothing until a MonoBehaviour passes them to StartCoroutine;
 * the paired overloads differ only in using game time or real time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    public static class Coroutines
    {
        public static IEnumerator MakeDelay(System.Action after, float delay = 1f)
        {
            // WaitForSeconds counts scaled game time, so at Time.timeScale 0.5 a 1-second delay
            // takes 2 real seconds.
            yield return new WaitForSeconds(delay);
            after.Invoke();
        }

        public static IEnumerator MakeDelay(System.Action before, System.Action after, float delay = 1f)
        {
            // Runs on the coroutine's first step, which is when StartCoroutine is called, not when
            // MakeDelay returns the enumerator.
            before.Invoke();
            yield return new WaitForSeconds(delay);
            after.Invoke();
        }

        public static IEnumerator MakeDelayRealtime(System.Action after, float delay = 1f)
        {
            // Real time ignores Time.timeScale, so this still fires while the game is paused at
            // timeScale 0.
            yield return new WaitForSecondsRealtime(delay);
            after.Invoke();
        }

        public static IEnumerator MakeDelayRealtime(System.Action before, System.Action after, float delay = 1f)
        {
            before.Invoke();
            yield return new WaitForSecondsRealtime(delay);
            after.Invoke();
        }
    }
}
