/*
 * Turns joystick input into a per-frame ground movement delta, rotated to match the camera yaw.
 * The yaw is snapped to one of four quarter turns once, at construction. Movement stays zero until
 * setEnable(true) is called.
 */
using UnityEngine;

public class SceneActorMoveManager  {
	private bool _isEnabled;
	public static float SPEED = 4;
	private EasyJoystick _joyStick;
	private int _direction;
	public SceneActorMoveManager (EasyJoystick joyStick)
	{
		_joyStick = joyStick;

		if (MainMapControl.instance.mainCamera != null) {
			// The cast applies to the sum before dividing: yaw 135 gives 495, 495/90 = 5, and 5 %
			// 4 = 1. With no camera the direction stays 0.
			_direction = ((int)(360 + MainMapControl.instance.mainCamera.transform.eulerAngles.y)/90) % 4;
		}
	}

	/**
	 * 设置状态
	 */ 
	public void setEnable(bool state){
		_isEnabled = state;

	}

	/**
	 * 每次移动增量
	 */ 
	public Vector2 getMovement(){
		if (!_isEnabled) {
			return Vector2.zero;		
		}

		return getActualMoveWithDirection(_direction);
	}

	private Vector2 getActualMoveWithDirection(int dir){
		Vector2 res = Vector3.zero;
		// Normalizing makes partial and full tilt equally fast, and Unity returns zero for a zero
		// vector. The step is SPEED*deltaTime, 4*0.02 = 0.08 units at 50 fps.
		Vector2 joystickAxis = _joyStick.JoystickAxis.normalized;

		switch(dir){
		case 0:
			//东
			res = new Vector2(SPEED * Time.deltaTime * joystickAxis.x, SPEED * Time.deltaTime * joystickAxis.y);
			break;
		case 1:
			//北
			res = new Vector2(SPEED * Time.deltaTime * joystickAxis.y, - SPEED * Time.deltaTime * joystickAxis.x);
			break;
		case 2:
			//西 
			res = new Vector2(-SPEED * Time.deltaTime * joystickAxis.x, - SPEED * Time.deltaTime * joystickAxis.y);
			break;
		case 3:
			//南
			res = new Vector2(-SPEED * Time.deltaTime * joystickAxis.y,  SPEED * Time.deltaTime * joystickAxis.x);
			break;
		}
		return res;
	}
}
