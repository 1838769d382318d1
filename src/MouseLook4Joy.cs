/*
 * Each frame, drag input is accumulated into _spinX and _spinY. The player then turns around its
 * up axis and the camera tilts around its right axis, with the tilt held within ±60 degrees. Both
 * spin values then decay toward zero, so a drag coasts briefly and stops. With two touches, the
 * first touch outside the joystick area drives the rotation. With one touch, the mouse position,
 * button and axes are used.
 */
using UnityEngine;

/// <summary>
	/// Rotates the player and camera with touch or mouse drags.
	/// Touches inside the move joystick area are ignored.
	/// </summary>
	public class MouseLook4Joy : MonoBehaviour
	{
		private float rotationY;
		public Camera camera;
		public Transform player;
		public float _spinX=0;
		public float _spinY=0;

		public float sensitivityX = 5.0f;
		public float sensitivityY = 5.0f;

		//-------------------
		static bool isInMoveJoystickArea(Vector2 p) {
			
			// Screen coordinates start at the bottom-left. In LandscapeLeft, a 1920x1080 screen
			// gives an area of x<480 and y<360. Any other orientation has no area and returns
			// false.
			if(Screen.orientation == ScreenOrientation.LandscapeLeft){
					if (p.x < Screen.width/4 && p.y < Screen.height/3) {
					return true;
				}
				}
			else if(Screen.orientation == ScreenOrientation.Portrait){
				if (p.x < Screen.width/2 && p.y < Screen.height/4) {
					return true;
				}
			}

			return false;
		}
		void Update()
		{
			if(Input.touchCount==2){
				Touch touch = Input.GetTouch(0);
				Vector2 pos  = touch.position; 
				// If both touches are in the joystick area, the method returns before rotating, so
				// any leftover spin neither applies nor decays this frame.
				if (isInMoveJoystickArea(pos)){
					touch = Input.GetTouch(1);
					pos  = touch.position; 
					if (isInMoveJoystickArea(pos)){
						return;
					}
				}
				

				// For example, a drag of 100 px at deltaTime 0.016 with sensitivity 5 gives
				// 5*-100*0.016*0.1 = -0.8, which is clamped to -0.5.
				float rotationX = sensitivityX * -touch.deltaPosition.x * touch.deltaTime*0.1f;
				float rotationY = sensitivityY * touch.deltaPosition.y * touch.deltaTime*0.1f;
				
				rotationX = Mathf.Clamp(rotationX, -0.5f, 0.5f);
				rotationY = Mathf.Clamp(rotationY, -0.5f, 0.5f);

				_spinX += rotationX;
				_spinY += rotationY;
			}else if(Input.touchCount==1){
				// Ignore the touch if it is inside the move joystick area.
				var mouse = Input.mousePosition;
				if (isInMoveJoystickArea(mouse)){
					return;
				}
				if (Input.GetMouseButton(0))
				{
						

					// Get mouse changes (like moving around a 2D space).
					var rotationX = sensitivityX * -Input.GetAxis("Mouse X") * Time.deltaTime;
					var rotationY = sensitivityY * Input.GetAxis("Mouse Y") * Time.deltaTime;
					
					// Sanity check the raw movement to make sure the player can't do crazy things.
					rotationX = Mathf.Clamp(rotationX, -0.5f, 0.5f);
					rotationY = Mathf.Clamp(rotationY, -0.5f, 0.5f);

					_spinX += rotationX;
					_spinY += rotationY;
			}
			}
			
			// Rotate the player and camera by the values we got.

			if (!Mathf.Approximately(_spinX, 0) || !Mathf.Approximately(_spinY, 0)) {
				player.transform.Rotate(Vector3.up, _spinX);
				camera.transform.Rotate(Vector3.right, _spinY);
				Vector3 v3=camera.transform.localEulerAngles;
				// localEulerAngles.x is reported as 0–360, so 350 becomes -10 here and the ±60
				// test works for upward tilt.
				if(v3.x>180)
				{
					v3.x=v3.x-360;
				}
				if(v3.x>60)
				{
					// Writing the angles back also zeroes z, which drops any roll.
					camera.transform.localEulerAngles=new Vector3(60,v3.y,0);
				}
				else if(v3.x<-60)
				{
					camera.transform.localEulerAngles=new Vector3(-60,v3.y,0);
				}
				

				// Move the rotation vector back towards zero to prevent drifing
				_spinX = Mathf.MoveTowards(_spinX, 0, 5f * Time.deltaTime);
				_spinY = Mathf.MoveTowards(_spinY, 0, 5f * Time.deltaTime);

			}
		}

		// Use this for initialization
		void Start()
		{

		}
	}
