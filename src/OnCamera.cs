/*
 * After other updates each frame, parents this object to the main camera, copies its rotation and
 * places it pot units from the world origin along the camera's forward direction.
 */
using UnityEngine;

public class OnCamera : MonoBehaviour
{
    public int pot = 5;
    void Start()
    {
    }

    void LateUpdate()
    {
        if (Camera.main != null && Camera.main.gameObject.activeSelf == true)
        {
            transform.parent = Camera.main.transform;
            transform.position = Camera.main.transform.forward * pot;
            transform.rotation = Camera.main.transform.rotation;
        }
    }
}
