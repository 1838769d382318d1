/*
 * Each time the object is enabled, it is placed at the screen centre, z world units in front of
 * the camera, and optionally given the camera's rotation.
 */
using UnityEngine;

public class InterPose : MonoBehaviour
{

    public bool rot;
    public float z = 10f;
    void OnEnable()
    {
        // Integer division gives the centre pixel, e.g. 1920x1080 gives (960, 540, z).
        var screenCenter = new Vector3(Screen.width/2, Screen.height / 2, z);
        if (Camera.main != null) {
            transform.position = Camera.main.ScreenToWorldPoint(screenCenter);

            if (rot)
            {
                transform.rotation = Camera.main.transform.rotation;
            }
        }
        else
        { 
            // Without a main camera, it uses the first Camera under the object tagged CymeRio.
            transform.position = GameObject.FindGameObjectWithTag("CymeRio").GetComponentInChildren<Camera>().ScreenToWorldPoint(screenCenter);
            if (rot)
            {
                transform.rotation = GameObject.FindGameObjectWithTag("CymeRio").GetComponentInChildren<Camera>().transform.rotation;
            }
        }
    }

    private void Update()
    {
    }
}
