/*
 * toggleBool flips each listed Animator's named bool parameter. Every entry needs a non-null
 * Animator.
 */
using UnityEngine;
using System;

public class AnimParamBoolControl : MonoBehaviour {

    [Serializable]
    public class AnimateParam {
        public Animator anim;
        public string paramName;
    }
    public AnimateParam[] anims;

    public void toggleBool()
    {
        foreach (AnimateParam animet in anims)
        {
            animet.anim.SetBool(animet.paramName, !animet.anim.GetBool(animet.paramName));
        }
    }
}
