/*
 * At start, enables the main camera's GyroController when add is true, adding one if none exists
 * under the camera. When add is false, it disables any existing controller. Nothing happens after
 * Start.
 */
using UnityEngine;

public class AddGyro : MonoBehaviour
{
    public bool add=false;
    // Use this for initialization
    void Start()
    {
        if (add)
        {
            if (Camera.main.GetComponentInChildren<GyroController>() != null)
            {
                Camera.main.GetComponentInChildren<GyroController>().enabled = true;
            }
            else
            {
               Camera.main.gameObject.AddComponent<GyroController>();
            }
        }
        else
        {
            if (Camera.main.GetComponentInChildren<GyroController>() != null)
            {
                Camera.main.GetComponentInChildren<GyroController>().enabled = false;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
