/*
 * Counts elapsed seconds. After t seconds it destroys the object when des is set, or deactivates
 * it when unact is set.
 */
using UnityEngine;
/// <summary>
/// 一定时间后物体消失
/// </summary>
public class Desoryobj : MonoBehaviour {
    public float t;   //设置消失的时间
    float time;
    public bool des;  //选择删除物体还是让物体消失
    public bool unact;  

	void Start () {
        
    }

    void Update () {
        if (des)
        {
            time += Time.deltaTime;
            if (time>t)
            {
                time = 0;
                Destroy(this.gameObject);
            }
        }

        // Both branches add to the same time, so with both flags on the timer grows twice per
        // frame.
        if (unact)
        {
            time += Time.deltaTime;
            if (time > t)
            {
                time = 0;
                this.gameObject.SetActive(false);
            }
        }

    }
}
