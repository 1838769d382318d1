/*
 * Each frame, on a fresh left press, casts a ray from the main camera through the pointer. If the
 * first collider hit has exactly the name clickObjectName, it spends one click, sends
 * clickHandleMethodName to clickHandle, and optionally vibrates the device.
 */
using UnityEngine;

public class ClickObject : MonoBehaviour
{

    public string clickObjectName;
    public GameObject clickHandle;
    public string clickHandleMethodName;
    private Vector3 goldballrotate;
    public bool vibrate = true;
    /// <summary>
    /// Remaining allowed clicks. Once this reaches zero, checkclick ignores all input.
    /// </summary>
    public int clickLimit = 1;

	// Use this for initialization
	void Start ()
	{
	    goldballrotate = transform.localEulerAngles;
	}
	
	// Update is called once per frame
	void Update ()
	{
        checkclick();
    }


    public void checkclick()
    {
        if (clickObjectName != null && clickLimit > 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit = new RaycastHit();
                if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.name == clickObjectName)
                {
                    // The count drops before the message is sent, so a handler already sees the
                    // reduced value.
                    clickLimit--;
                   
                    if (clickHandle && !string.IsNullOrEmpty(clickHandleMethodName))
                    {
                        clickHandle.SendMessage(clickHandleMethodName);
                    }
                    if (vibrate) Handheld.Vibrate();
                  
                }
            }
        }

    }

}
