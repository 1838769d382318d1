/*
 * Lets a subclass react to taps on its own object. While enabled, it casts a ray from each
 * LeanTouch tap that is not over the GUI. It calls the virtual OnTap only when the first collider
 * hit on LayerMask belongs to this GameObject.
 */
using Lean;
using UnityEngine;
namespace CymeRio
{
    public class TapAble : MonoBehaviour
    {
        /// <summary>
        /// -5 sets every layer bit except bit 2, Unity's Ignore Raycast layer.
        /// </summary>
        public LayerMask LayerMask = -5;
        void OnEnable()
        {
            LeanTouch.OnFingerTap += OnFingerTap;
        }

        void OnDisable()
        {
            LeanTouch.OnFingerTap -= OnFingerTap;
        }
        public void OnFingerTap(LeanFinger finger)
        {
            if(finger==null){
                return;
            }
            if (!finger.IsOverGui)
            {
                var ray = finger.GetRay();
                var hit= new RaycastHit();
                if(Physics.Raycast(ray,out hit,float.PositiveInfinity,LayerMask)){
                    if(hit.collider.gameObject==this.gameObject)
                    {
                        OnTap(finger);
                    }
                }
            }
        }

        public virtual void OnTap(LeanFinger finger)
        {
            
        }

    }
}
