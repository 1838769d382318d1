/*
 * Toggles the car between running and stopped, keyed on the static NavigationCar.runing flag.
 * Starting shows the roads, restores the car's starting rotation and sets isWheel; stopping hides
 * the roads and clears isWheel.
 */
using UnityEngine;

public class UIInteractive : MonoBehaviour
{

	public GameObject[] roads;
	Animator anim;
	Vector3 CarQuat;

	void Start ()
	{
		anim = GetComponent<Animator>();
		CarQuat = transform.localEulerAngles;
	}

	void Update ()
	{

	}

	//开启关闭现有两条
	public void LetCarRunOrStop ()
	{
		if (!NavigationCar.runing) {
			foreach (GameObject r in roads) {
				r.SetActive (true);
			}
			transform.localEulerAngles = CarQuat;
			anim.SetBool ("isWheel", true);
			NavigationCar.runing = true;
		} else {
			foreach (GameObject r in roads) {
				r.SetActive (false);
			}
			anim.SetBool ("isWheel", false);
			NavigationCar.runing = false;
		}
	}


}
