/*
 * Treats any frame where device acceleration exceeds 2 g as a shake: it restores the starting
 * rotation, shows the effect, calls userAction on the controller and vibrates.
 */
using UnityEngine;

public class ShakeObject : MonoBehaviour
{
	public bool vibrate = true;
	Vector3 vecOldAccel;
	public GameObject effect;
	public UserController userctrler;

	Vector3 goldballrotate;
	void Start ()
	{
		goldballrotate = transform.localEulerAngles;
	}



	void Update ()
	{
		checkshake();
	}

	public void checkshake ()
	{
		vecOldAccel = Input.acceleration;
		if (vecOldAccel.magnitude > 2) {
			transform.localEulerAngles = goldballrotate;
			if (effect) {
				effect.gameObject.SetActive (true);
			}
			if (userctrler) {
				userctrler.userAction ();
			}
			if (vibrate) {
				Handheld.Vibrate ();
			}
		}
	}

}
