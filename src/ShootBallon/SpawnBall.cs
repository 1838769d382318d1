/*
 * Spawns a random balloon prefab near this object every one to four seconds and tints one of its
 * mesh renderers a random colour.
 */
using UnityEngine;

namespace ShootBallon
{
    public class SpawnBall : MonoBehaviour
    {
        public GameObject[] ballPrefab;
        private float timer;
        private float timerSpqwn;
        // Use this for initialization
        void Start()
        {
            // The integer overload has an exclusive maximum, so the delay is a whole 1 to 4
            // seconds.
            timerSpqwn = UnityEngine.Random.Range(1, 5);
        }

        // Update is called once per frame
        void Update()
        {
            timer += Time.deltaTime;
            if (timer > timerSpqwn)
            {
                timerSpqwn = UnityEngine.Random.Range(1, 5);
                timer = 0;
                Vector3 tPos = transform.position;
                // Integer offsets again, from -3 to 2 on each axis.
                tPos.x += UnityEngine.Random.Range(-3, 3);
                tPos.y += UnityEngine.Random.Range(-3, 3);
                tPos.z += UnityEngine.Random.Range(-3, 3);
                GameObject o = Instantiate(ballPrefab[UnityEngine.Random.Range(0, ballPrefab.Length)], tPos, transform.rotation);
                // Index 1 needs at least two MeshRenderers on the spawned object or its children.
                o.GetComponentsInChildren<MeshRenderer>()[1].material.color = new Color(Random.Range(0, 255) / 255f, Random.Range(0, 255) / 255f, Random.Range(0, 255) / 255f);
            }
        }
    }
}
