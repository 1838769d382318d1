/*
 * Eases this object toward Pos while yes is true, and back toward a start point after yes turns
 * false. At Start, chushi chooses whether that start point is this object's own position or
 * target's position.
 */
using UnityEngine;

public class LerpGameObject : MonoBehaviour
{
    public GameObject target;
    public GameObject Pos;
    public float speed = 1;
    public bool yes;
    public bool chushi;
             

    private Vector3 startpos;
    private bool back;
    void Start()
    {
        if (chushi)
            startpos = transform.position;
        else
            startpos = target.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if(yes)
        {
            // A Lerp factor of speed*deltaTime closes that fraction of the remaining gap each
            // frame, so the motion slows near the goal. Example: speed 1 at 60 fps moves about
            // 1.7% of the gap per frame.
            transform.position = Vector3.Lerp(transform.position, Pos.transform.position, speed * Time.deltaTime);
            back = true;
        }
        if(yes == false && back)
        {
            transform.position = Vector3.Lerp(transform.position, startpos, speed * Time.deltaTime);
            // Easing alone only approaches startpos, so the return stops once it is within 0.1
            // units.
            if(Vector3.Distance(transform.position, startpos) < 0.1f)
            {
                back = false;
            }
        }
    }
}
