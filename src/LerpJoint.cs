/*
 * At Start, moves this object away from its original position, then eases it back each frame until
 * t passes tim seconds. When world is off the offset is po scaled by L; when world is set the
 * position itself is scaled by L.
 */
using UnityEngine;

public class LerpJoint : MonoBehaviour
{
    private Vector3 startpot;
    private Quaternion startrot;
    public float L = 2f;
    public Vector3 po = new Vector3(-1,2,-1);
    // Use this for initialization
    void Start()
    {
        startpot = transform.position;
        if(!world)
        transform.position = startpot + po * L;
        else
            transform.position = startpot * L;
    }
    public bool re = true;
    public float tim = 3;
    public bool world;
    public float t;
    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime;
        // Once t passes tim, re stays false and any remaining gap to startpot is left as it is.
        if (t > tim)
            re = false;
        if (re)
        {
            transform.position = Vector3.Lerp(transform.position, startpot, Time.deltaTime *2);
        }
    }
}
