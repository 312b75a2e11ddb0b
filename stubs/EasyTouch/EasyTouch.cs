// Stand-in for the EasyTouch plug-in's EasyTouch: the gesture events the game subscribes to;
// with no touch device nothing raises them.
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
    public enum SwipeType { None, Left, Right, Up, Down, Other }

    public delegate void Drag2FingersHandler(Gesture gesture);

    public static event Drag2FingersHandler On_Drag2Fingers;
}
