/*
 * Every half second a new random x Euler angle becomes the target. Each frame, SmoothDamp eases
 * the local Euler angles toward it over about smoothTime seconds.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    public float speed= 0.1f;
    public float smoothTime= 0.3f;
    public Quaternion rots;
    public Vector3 ea;
    public Vector3 from, to;
    private Vector3 _currentVelocity;
    void Start()
    {
        getQ();
        InvokeRepeating("ram", .5f, .5f);
    }

    void ram()
    {
        // The integer Range gives 0 to 99. y and z keep the starting angles read in getQ.
        ea.x = Random.Range(0, 100);
        to = ea;
    }


    void getQ()
    {
        rots = transform.rotation;
        ea = transform.localEulerAngles;
    }

    void Update()
    {

    }

    void LateUpdate()
    {
        from = transform.localEulerAngles;
        transform.localEulerAngles= Vector3.SmoothDamp(from,to,ref _currentVelocity,smoothTime);
    }
}
