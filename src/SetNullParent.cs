/*
 * Half a second after Start, detaches the object to the scene root and keeps its world position.
 */
using UnityEngine;


public class SetNullParent : MonoBehaviour
{
	void Start ()
	{
		StartCoroutine(nullparent());
	}

	System.Collections.IEnumerator nullparent()
	{
		yield return new WaitForSeconds(0.5f);
		gameObject.transform.parent = null;
	}

	// Update is called once per frame
	void Update ()
	{

	}
}
