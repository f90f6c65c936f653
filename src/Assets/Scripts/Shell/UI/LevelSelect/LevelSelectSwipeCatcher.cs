/*
 * Subscribes a swipe-end handler to EasyTouch's static event for as long as this object lives.
 */
using UnityEngine;
using Shell;

namespace Shell
{
	public class LevelSelectSwipeCatcher : MonoBehaviour {

		public LevelSelectScreen levelSelectScreen;

	    //--------------------------------------------------------------------------------
	    public void Start ()
	    {
			EasyTouch.On_SwipeEnd += HandleOn_SwipeEnd;
	    }

	    public void OnDestroy()
	    {
			// Matches the subscription in Start so the static event doesn't keep calling into a
			// destroyed object.
			EasyTouch.On_SwipeEnd -= HandleOn_SwipeEnd;
	    }
		
		private void HandleOn_SwipeEnd (Gesture gesture)
		{
		}
	}
}
