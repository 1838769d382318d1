/*
 * Cycles the camera's look control among joystick, finger drag and gyro each time a corner button
 * drawn with IMGUI is pressed. Start sizes that button from the screen, hooks the joystick move
 * events and then applies the starting mode. Every switch goes through reSetContorlType, which
 * levels pitch and roll and turns on one look input while turning the others off. In finger mode,
 * finger look is paused while any joystick is being moved, so the two inputs don't fight.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Assertions;
using UnityEngine.UI;

/// <summary>
/// Look controller.
/// 
/// </summary>
public class LookController : MonoBehaviour {
	public enum ControlType
	{
		ByJoyStick,
		ByFinger,
		BySensor
	}
	//控制方式
	public ControlType ctrlType = ControlType.ByJoyStick;

	//移动遥感
	public ETCJoystick moveJoy;
	//视向遥感
	public ETCJoystick viewJoyLook;
	//手指控制
	public MouseLook4Joy fingerLook;
	//陀螺仪
	public GyroController gyroLook;

	//自适应缩放
	private float scale;
	private int btnWidth;

	//按钮图标
	public Texture icoJoyStick;
	public Texture icoFinger;
	public Texture icoSensor;

	// Use this for initialization
	void Start () {
		// Scale is measured against a 750-pixel short side: a 1080x1920 screen gives 1.44 and a
		// 144-pixel button.
		int minSize = Mathf.Min (Screen.width, Screen.height);
		scale = minSize / 750.0f;
		btnWidth = (int)(100 * scale);

		Rigidbody rb = GetComponent<Rigidbody> ();
		if (rb) {
			// Keeps physics from tipping the body, so only the look components turn it.
			rb.freezeRotation = true;
		}

		// Listeners are added only when finger look exists, which lets onMoveStart and onMoveEnd
		// use it without a null check.
		if (fingerLook != null) {
			if (moveJoy != null) {
				moveJoy.onMoveStart.AddListener (onMoveStart);
				moveJoy.onMoveEnd.AddListener (onMoveEnd);
			}

			if (viewJoyLook != null) {
				viewJoyLook.onMoveStart.AddListener (onMoveStart);
				viewJoyLook.onMoveEnd.AddListener (onMoveEnd);
			}
		}

		reSetContorlType ();
	}
	
	void OnGUI()
	{
		Texture iconTex = null;
		if (ctrlType == ControlType.ByJoyStick) {
			iconTex = icoJoyStick;
		}

		if (ctrlType == ControlType.ByFinger) {
			iconTex = icoFinger;
		}

		if (ctrlType == ControlType.BySensor) {
			iconTex = icoSensor;
		}

		// Each press steps joystick to finger, finger to sensor, and sensor back to joystick, then
		// reapplies the mode.
		if (GUI.Button (new Rect (Screen.width - 120 * scale, 20 * scale, btnWidth, btnWidth), iconTex)) {
			if (ctrlType == ControlType.ByJoyStick) {
				ctrlType = ControlType.ByFinger;
			} else if (ctrlType == ControlType.ByFinger) {
				ctrlType = ControlType.BySensor;
			} else if (ctrlType == ControlType.BySensor) {
				ctrlType = ControlType.ByJoyStick;
			}
			reSetContorlType ();
		}

	} 

	/// <summary>
	/// 修正X轴的偏差
	/// </summary>
	private void resetRotation()
	{
		Vector3 rot = transform.localEulerAngles;
		transform.localEulerAngles = new Vector3 (0, rot.y, 0);
	}

	private void reSetContorlType()
	{
		if (ctrlType == ControlType.ByJoyStick) {
			if (viewJoyLook != null) {
				if (fingerLook != null) {
					fingerLook.enabled = false;
				}

				if (gyroLook != null) {
					gyroLook.enabled = false;
				}

				resetRotation ();

				viewJoyLook.gameObject.SetActive (true);
			} else {
				// With no view joystick, joystick mode falls through to finger mode by recursion;
				// this stops because finger mode never recurses.
				ctrlType = ControlType.ByFinger;
				reSetContorlType ();
			}
		} else if (ctrlType == ControlType.ByFinger) {
			if (viewJoyLook != null) {
				viewJoyLook.gameObject.SetActive (false);
			}

			if (gyroLook != null) {
				gyroLook.enabled = false;
			}

			if (fingerLook != null) {
				resetRotation ();

				fingerLook.enabled = true;
			}
		} else if (ctrlType == ControlType.BySensor) {
			if (fingerLook != null) {
				fingerLook.enabled = false;
			}

			if (viewJoyLook != null) {
				viewJoyLook.gameObject.SetActive (false);
			}

			if (gyroLook != null) {
				resetRotation ();

				gyroLook.enabled = true;
			}
		}
	}

	void onMoveStart()
	{
		if (ctrlType == ControlType.ByFinger) {
			fingerLook.enabled = false;
		}
	}
	
	void onMoveEnd()
	{
		if (ctrlType == ControlType.ByFinger) {
			fingerLook.enabled = true;
		}
	}
}
