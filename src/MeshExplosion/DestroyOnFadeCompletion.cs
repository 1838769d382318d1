/*
 * Destroys its GameObject when a FadeCompleted message reaches this component.
 */
using UnityEngine;

namespace MeshExplosion
{
    public class DestroyOnFadeCompletion : MonoBehaviour
    {
        void FadeCompleted()
        {
            Destroy(gameObject);
        }
    }
}
