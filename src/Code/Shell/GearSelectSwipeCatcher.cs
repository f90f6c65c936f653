using UnityEngine;

namespace Shell
{
    public class GearSelectSwipeCatcher : MonoBehaviour
    {

        public GearSelectScreen gearSelectScreen;

        public void Start()
        {
            EasyTouch.On_SwipeEnd += HandleOn_SwipeStart;
        }

        public void OnDestroy()
        {
            EasyTouch.On_SwipeEnd -= HandleOn_SwipeStart;
        }

        private void HandleOn_SwipeStart(Gesture gesture)
        {
            float p = 1f - ((float)gesture.position.y / ((float)Screen.height));
            if (gesture.swipe == EasyTouch.SwipeType.Right)
            {
                if (gesture.position.y - Screen.height / 2 > 0)
                {
                    gearSelectScreen.PrevHelmet();
                }
                else if (p < 0.82f)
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
                else if (p < 0.82f)
                {
                    gearSelectScreen.NextBoard();
                }
            }
        }
    }
}
