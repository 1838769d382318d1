/*
 * The object is moved each frame along move, scaled by movespeed and frame time. When istime is
 * set, it moves only until t reaches time seconds, and t is never reset.
 */
using UnityEngine;

public class MoveTranslate : MonoBehaviour {


	public Vector3 move;
	public float time;
	private float t;

	public bool istime;
	public float movespeed=1;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		t=t+Time.deltaTime;

		if(istime==true&&t<time)
		{
			transform.Translate(move*movespeed*Time.deltaTime);
		}else if(istime==false)
		{
			transform.Translate(move*movespeed*Time.deltaTime);
		}
	
	}
}
