/*
 * An on-screen button invokes an event whose listener increments and logs a counter; Start
 * registers that listener twice.
 */
using UnityEngine;
using UnityEngine.Events;

public class mya : MonoBehaviour
{
	public class MyEvent: UnityEvent
	{
		UnityAction ab;
		public void AddListener(UnityAction a)
		{
			Debug.Log("AddListener "+a);
			// Delegates for the same method and target compare equal, so Start's second call adds
			// nothing.
			if(ab!=a)
			{
				base.AddListener(a);
				ab=a;
			}
		}
	}


	int i;
	public MyEvent mygo = new MyEvent();
	// Use this for initialization
	void Start ()
	{
		mygo.AddListener(gogo);
		mygo.AddListener(gogo);
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	void gogo()
	{
		i++;
		Debug.Log("gogo "+i);
	}
	void OnGUI()
	{
		if(GUI.Button(new Rect(10,10,100,30),"gogo"))
		{
			mygo.Invoke();
		}
	}
}
