// GyroController: the device gyro turns its transform.
using UnityEngine;

public class GyroController : MonoBehaviour
{
    void OnEnable()
    {
        Input.gyro.enabled = true;
    }

    void Update()
    {
        // the gyro is right-handed: flip z and w, then tilt so a device held upright looks ahead
        Quaternion q = Input.gyro.attitude;
        transform.localRotation = Quaternion.Euler(90, 0, 0) * new Quaternion(q.x, q.y, -q.z, -q.w);
    }
}
