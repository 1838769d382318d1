/*
 * When the player enters this trigger, the parent segment jumps 65 units along its own forward
 * axis.
 */
using UnityEngine;
public class RoadChangePostion : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			transform.parent.Translate(Vector3.forward*65, Space.Self);	
		}
	}
}
