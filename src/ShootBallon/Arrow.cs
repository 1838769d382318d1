/*
 * A fired arrow lives for distime seconds. Touching an object whose name contains qiqiu replaces
 * that object with an explosion at the same pose and calls Winners.Instance.GetWin.
 */
using UnityEngine;

namespace ShootBallon
{
    public class Arrow : MonoBehaviour
    {
        public GameObject box;
        public GameObject explodePrefab;
        public float distime = 1;
        void Start()
        {
            Destroy(this.gameObject, distime);
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.name.Contains("qiqiu"))
            {
                GameObject s = Instantiate(explodePrefab, other.transform.position, other.transform.rotation);
                Destroy(other.gameObject);
                Winners.Instance.GetWin();
                print("开奖");

            }

        }
    }
}
