/*
 * Hides its object and broadcasts Explode to it and its children. This happens once in Start and
 * again whenever a new touch's ray from the main camera first hits this object's collider.
 */
using UnityEngine;

namespace MeshExplosion
{
    [RequireComponent(typeof(Collider))]
    public class ClickOrTapToExplode : MonoBehaviour
    {
        /// <summary>
        /// Start explodes at once, so Update only runs if the object is later reactivated.
        /// </summary>
        void Start()
        {
            StartExplosion();
        }

        void Update()
        {
            foreach (Touch touch in Input.touches)
            {
                // see if one of the touches began
                if (touch.phase == TouchPhase.Began)
                {
                    // create a ray from the finger's current position and see if it
                    // cuts out object's collider
                    RaycastHit hit;
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit))
                    {
                        // make sure that this is the specific object we're looking for
                        // also, in case we decide to use this script on multiple colliders at once
                        if (hit.collider == GetComponent<Collider>())
                        {
                            StartExplosion();
                            // Stops at the first matching touch, so one frame triggers a single
                            // explosion.
                            break;
                        }
                    }
                }
            }            
        }

        public void StartExplosion()
        {
            // Sent before deactivation, while receivers on this object and its children are still
            // active.
            BroadcastMessage("Explode");
            this.gameObject.SetActive(false);
        }
    }
}
