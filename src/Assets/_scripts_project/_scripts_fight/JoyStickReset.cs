/*
 * Sends a zero joystick vector when disabled, clearing any held input.
 */
using UnityEngine;

public class JoyStickReset : MonoBehaviour
{

    void OnDisable()
    {
        InputManager.updateJoyStick(new Vector2(0f, 0f));
    }
}
