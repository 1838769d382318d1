/*
 * trigger fires triggerName only while the Animator's base layer is in one of the listed states.
 * The first match fires it once and ends the loop.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AnimParamTriggerControl : MonoBehaviour
{
    public Animator anim;
    public string triggerName;
    public string[] triggerStateNames;
    void Start () {

    }

    void trigger()
    {
        AnimatorStateInfo cur = anim.GetCurrentAnimatorStateInfo(0);
        for (int i = 0; i < triggerStateNames.Length; i++)
        {
            if (cur.IsName(triggerStateNames[i]))
            {
                anim.SetTrigger(triggerName);
                break;
            }
        }
    }
}
