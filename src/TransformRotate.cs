/*
 * Spins the object about its local axes and orbits aroundobj about axis, each switched on by its
 * own flag; for example, rotvect (0,1,0) with rotspeed 90 turns 90 degrees per second.
 */
using UnityEngine;


public class TransformRotate : MonoBehaviour {
	public float rotspeed;
	public float rotaroundspeed;
	public Vector3 rotvect;
	public Vector3 axis;
	public Transform aroundobj;
	public bool rot = false;
	public bool rotaround = false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(rot)
		{		
			transform.Rotate(rotvect*Time.deltaTime*rotspeed);
		}
		if(rotaround)
		{
			transform.RotateAround(aroundobj.position,axis,rotaroundspeed*Time.deltaTime);		
		}
	}
}
