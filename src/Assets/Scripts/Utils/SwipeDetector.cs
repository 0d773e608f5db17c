/*
 * Watches touches each frame and logs a horizontal swipe direction when a touch ends quickly after
 * moving far enough. A touch's start time and position are saved on Began and compared on Ended.
 * Canceled voids the gesture, and other phases are ignored.
 */
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public class SwipeDetector : MonoBehaviour
    {
        private Vector2 fingerStartPos = Vector2.zero;
        private float fingerStartTime;
        /// <summary>
        /// Thresholds are in screen pixels and seconds: a swipe must travel more than 50 and finish
        /// in under 0.5.
        /// </summary>
        private float minSwipeDist = 50.0f;
        private float maxSwipeTime = 0.5f;
        private bool isSwipe = false;
        void Update()
        {
            //Touch processing
            if (Input.touchCount > 0)
            {
                foreach (Touch touch in Input.touches)
                {
                    switch (touch.phase)
                    {
                        //when touch begins
                        case TouchPhase.Began:
                            isSwipe = true;
                            fingerStartTime = Time.time;
                            fingerStartPos = touch.position;
                            break;
                        //when touch is canceled
                        case TouchPhase.Canceled:
                            isSwipe = false;
                            break;
                        //when touch is end
                        case TouchPhase.Ended:
                            float gestureTime = Time.time - fingerStartTime;
                            float gestureDist = (touch.position - fingerStartPos).magnitude;

                            // isSwipe is false after a Canceled touch, so that gesture is never
                            // reported.
                            if (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist)
                            {
                                Vector2 direction = touch.position - fingerStartPos;
                                Vector2 swipeType = Vector2.zero;

                                // The larger axis wins, and Sign gives its direction. Example:
                                // from (100,200) to (180,230) in 0.3 s, the distance is about 85,
                                // x dominates, and Move Right is logged.
                                if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
                                {
                                    swipeType = Vector2.right * Mathf.Sign(direction.x);
                                }
                                else
                                {
                                    swipeType = Vector2.up * Mathf.Sign(direction.y);
                                }

                                // Vertical swipes leave x at zero and produce no output.
                                if (swipeType.x != 0.0f)
                                {
                                    if (swipeType.x > 0.0f)
                                        Debug.Log("Move Right");
                                    else
                                        Debug.Log("Move Left");
                                }
                            }
                            break;
                    }
                }
            }
        }
    }

}
