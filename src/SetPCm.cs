/*
 * Reparents and positions the object once in Start, applying each enabled option in order: camera
 * parent, local position, assigned parent, then a parent found by name.
 */
using UnityEngine;
public class SetPCm : MonoBehaviour {
	public bool parentcamera = false;
	public bool setpos = false;
	public Vector3 start;
	public bool setparent = false;
	public bool setparentname = false;
	public GameObject parentObj;
	public string ParentName;
	// Use this for initialization
	
	void Start () {
		if(parentcamera)
		{
			gameObject.transform.SetParent(Camera.main.transform);	
		}
		if (setpos)
		{
			// Applied relative to the current parent; the later SetParent calls keep the resulting
			// world position.
			gameObject.transform.localPosition = start;
		}

		if (setparent)
		{
			gameObject.transform.SetParent(parentObj.transform);
		}

		if (setparentname)
		{
			GameObject obj = GameObject.Find(ParentName);
			gameObject.transform.SetParent(obj.transform);
		}


	}

	// Update is called once per frame
	void Update () {
	
	}
}
