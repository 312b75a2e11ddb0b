// Stand-in for the EasyTouch plug-in's Gesture: what a touch gesture event carries.
using UnityEngine;

public class Gesture
{
    public Vector2 startPosition;
    public EasyTouch.SwipeType swipe;
    public float swipeLength;
    public Vector2 swipeVector;
}
