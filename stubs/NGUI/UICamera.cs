// Stand-in for NGUI: UICamera, which turns the user's touches into event messages sent to the touched object.
// There is no screen to touch: the player performs a click with UICamera.Notify(go, "OnClick", null).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // one touch (or the mouse): where it is, how far it moved since it went down, what it drags
    public class MouseOrTouch
    {
        public Vector2 pos, totalDelta;
        public GameObject dragged;
    }

    // the touch being handled (null outside touch events) and the object under it
    public static MouseOrTouch currentTouch;
    public static GameObject hoveredObject;

    // sends the event message to the object when it is active
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (NGUITools.GetActive(go)) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}
