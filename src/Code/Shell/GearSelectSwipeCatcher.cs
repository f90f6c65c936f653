/*
 * Routes finished swipes to the gear select screen. A swipe in the upper half steps the helmets
 * and one lower down steps the boards; swipes near the bottom edge are ignored.
 */
using UnityEngine;

namespace Shell
{
    public class GearSelectSwipeCatcher : MonoBehaviour
    {

        public GearSelectScreen gearSelectScreen;

        public void Start()
        {
            // The handler is removed in OnDestroy so the static event stops calling a destroyed
            // catcher.
            EasyTouch.On_SwipeEnd += HandleOn_SwipeEnd;
        }

        public void OnDestroy()
        {
            EasyTouch.On_SwipeEnd -= HandleOn_SwipeEnd;
        }

        private void HandleOn_SwipeEnd(Gesture gesture)
        {
            // Example: with a screen height of 1000 and a swipe ending at y 100, this is 0.9,
            // which is not below 0.82, so no board change happens.
            float fractionFromTop = 1f - (gesture.position.y / Screen.height);
            // A right swipe goes to the previous item and a left swipe to the next.
            if (gesture.swipe == EasyTouch.SwipeType.Right)
            {
                if (gesture.position.y - Screen.height / 2 > 0)
                {
                    gearSelectScreen.PrevHelmet();
                }
                else if (fractionFromTop < 0.82f)
                {
                    gearSelectScreen.PrevBoard();
                }
            }

            if (gesture.swipe == EasyTouch.SwipeType.Left)
            {
                if (gesture.position.y - Screen.height / 2 > 0)
                {
                    gearSelectScreen.NextHelmet();
                }
                else if (fractionFromTop < 0.82f)
                {
                    gearSelectScreen.NextBoard();
                }
            }
        }
    }
}
