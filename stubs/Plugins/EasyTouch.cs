// Stand-in for the EasyTouch plugin: swipe-end gestures, raised by the host.
using UnityEngine;

public class EasyTouch
{
    public enum SwipeType
    {
        None,
        Left,
        Right,
        Up,
        Down,
        UpLeft,
        UpRight,
        DownLeft,
        DownRight,
        Other,
    }

    public delegate void SwipeEndHandler(Gesture gesture);

    public static event SwipeEndHandler On_SwipeEnd;

    static EasyTouch()
    {
        Engine.Resetting += () => On_SwipeEnd = null;
    }

    public static void RaiseSwipeEnd(Gesture gesture)
    {
        SwipeEndHandler handler = On_SwipeEnd;
        if (handler != null)
        {
            handler(gesture);
        }
    }
}

public class Gesture
{
    public EasyTouch.SwipeType swipe;
    public Vector2 position;
}
