// Stand-in for the EasyTouch plug-in's EasyJoystick: an on-screen joystick that holds its state;
// with no touch device nothing moves it, so its axis stays at rest.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
    public Color areaColor;
    public Color touchColor;
    public bool isTouching;
    public Vector2 JoystickTouch;

    public Vector2 JoystickAxis { get; private set; }

    // 摇杆图标回到中心
    public void resetIcon()
    {
        JoystickTouch = Vector2.zero;
        JoystickAxis = Vector2.zero;
    }
}
