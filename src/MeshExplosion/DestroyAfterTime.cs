/*
 * Destroys its GameObject waitTime seconds after the component starts, using Start as a coroutine.
 */
using UnityEngine;
using System.Collections;

namespace MeshExplosion
{
    public class DestroyAfterTime : MonoBehaviour
    {
        public float waitTime;

        IEnumerator Start()
        {
            yield return new WaitForSeconds(waitTime);
            Destroy(gameObject);
        }
    }
}
