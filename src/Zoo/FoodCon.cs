/*
 * Food that, on hitting an object tagged Pet, adds its Value to the muscle of the AnimalBase on
 * that object's parent, then destroys itself.
 */
using UnityEngine;

namespace Zoo
{
    /// <summary>
    /// 食物生长控制
    /// </summary>
    public class FoodCon : MonoBehaviour
    {
        private Animator ani;
        public int Value;
        // Use this for initialization
        void Start()
        {
            ani = GetComponent<Animator>();
        }

        // Update is called once per frame
        void Update()
        {

        }

        private void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.tag=="Pet")
            {
                // The Pet collider's parent must hold an AnimalBase; growth points are left
                // unchanged.
                collision.transform.parent.GetComponent<AnimalBase>().Properties.MuscleValues += Value;
                Destroy(this.gameObject);
            }
        }
    }
}
