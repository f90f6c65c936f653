using UnityEngine;
using Shell;

namespace Shell
{
	public class LevelSelectSwipeCatcher : MonoBehaviour {

		public LevelSelectScreen levelSelectScreen;

	    //--------------------------------------------------------------------------------
	    public void Start ()
	    {
			EasyTouch.On_SwipeEnd += HandleOn_SwipeStart;
	    }
		
		private void HandleOn_SwipeStart (Gesture gesture)
		{
		}
	}
}
