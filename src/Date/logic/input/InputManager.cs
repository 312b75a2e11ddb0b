/*
 * Keeps the latest joystick axes in static fields: updateJoyStick writes them, getAxisX and
 * getAxisY read them, and reset sets both to zero.
 */
using UnityEngine;

public class InputManager
{
       protected static float axisX = 0.0f;
       protected static float axisY = 0.0f;


       public static float getAxisX()
       {
              return axisX;

       }
       public static float getAxisY()
       {
              return axisY;

       }
       public static void updateJoyStick(Vector2 joystickaxis)
       {
                     axisX = joystickaxis.x;
                     axisY = joystickaxis.y; 
       }
       public static void reset()
       {
              axisX = 0;
              axisY = 0;
       }
}
