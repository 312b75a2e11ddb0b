/*
 * Keeps the shooting joystick in static state. hasTouch reads the joystick live, but hasInput
 * reads the axis cached by the last updateJoyStick, which callers must call each frame.
 */
using UnityEngine;

//射击摇杆控制转向
public class RotationManager
{
    private static EasyJoystick _joyStick;
    private static Vector2 _axis;

    public static void useJoyStick(EasyJoystick joyStick)
    {
        _joyStick = joyStick;
        _axis = Vector2.zero;
    }

    public static void updateJoyStick()
    {
        _axis = _joyStick == null ? Vector2.zero : _joyStick.JoystickAxis;
    }

    public static bool hasTouch()
    {
        return _joyStick != null && _joyStick.isTouching;
    }

    public static bool hasInput()
    {
        return _axis != Vector2.zero;
    }
}
