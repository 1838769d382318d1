/*
 * Drives a physics jumper. Update calls Jump every frame: holding the left mouse button charges
 * DropForce, and releasing it pushes the Rigidbody upward and toward nextPos. Collisions walk
 * through the target array. Touching a layer-9 object turns it into layer 8, rotates it and
 * advances i, and the next target becomes nextPos and layer 9. Touching a layer-10 object puts the
 * jumper back at star's position.
 */
using UnityEngine;

namespace Jump
{
    public class TabJumplogo : MonoBehaviour
    {
        public Animator anima;
        public GameObject cubes;
        public float DropForce;
        private Rigidbody rigidbody;
        private Animation animation;
        public Transform star;
        private Vector3 nextPos;
        public bool can;
        public Transform[] target;

        public float Force = 500f;
        [Header("X轴的偏移量")]
        public float _x = -0.5f;

        private GameObject newcube;

        public int i = -1;

        private bool CanCopy;

        private bool canaddscore;

        private Vector3 pos = new Vector3(0, 0, 2);

        // Use this for initialization
        void Start()
        {
            // Start must run before the first mouse release, because Jump applies forces through
            // rigidbody.
            rigidbody = GetComponent<Rigidbody>();
            animation = GetComponent<Animation>();
        }

        // Update is called once per frame
        void Update()
        {
            Jump(nextPos);
        }

        /// <summary>
        /// OnCollisionStay fires on every physics step of contact. The first block sets can and
        /// changes the object to layer 8, so the second block runs in that same call. can then
        /// stays false until another layer-9 object is touched, so later steps on the same object
        /// do nothing. Example: i starts at -1, and the first layer-9 contact raises it to 0,
        /// making target[0] the next goal.
        /// </summary>
        private void OnCollisionStay(Collision col)
        {
            if (col.transform.gameObject.layer == 9)
            {
                can = true;
                col.transform.gameObject.layer = 8;
                // The object touched while i is 1 turns -90 degrees about Y, and every other one
                // turns about Z.
                if(i == 1)
                {
                    col.transform.gameObject.transform.Rotate(0,-90f,0);
                }
                else
                {
                    col.transform.gameObject.transform.Rotate(0, 0, -90f);
                }
                i++;
                // Once i passes the last index, the "get" flag is set and the method returns
                // before it reads target[i].
                if (i >= target.Length)
                {
                    anima.SetBool("get", true);
                    return;
                }
            }
            if (col.transform.gameObject.layer == 8 && can)
            {
                can = false;
                // "open" is triggered only from the second target on, once i is at least 1.
                if(i >= 1)
                {
                    anima.SetTrigger("open");
                }
                if (i >= target.Length)
                {
                    return;
                }
                target[i].gameObject.layer = 9;
                nextPos = target[i].position;
            }
        }

        private void OnCollisionEnter(Collision col)
        {
            if (col.transform.gameObject.layer == 10)
            {
               this.gameObject.transform.position = star.transform.position;
            }
        }

        private void Jump(Vector3 pos)
        {
            // dir is recomputed from the current position every frame. When nextPos coincides with
            // the position, normalized yields a zero vector and the release only pushes upward.
            Vector3 dir = (pos - transform.position).normalized;
            if (Input.GetMouseButton(0))
            {
                // The charge grows by 0.05 per frame, not per second. Starting from 0, it reaches
                // the cap of 7 after 140 frames.
                DropForce += 0.05f;
                if (DropForce >= 7)
                {
                    DropForce = 7;
                }
                if (DropForce >= 2)
                {
                    canaddscore = true;
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                CanCopy = true;
                // Example: with Force 500 and a full charge of 7, the upward push is 3500 and the
                // push toward the target is half of that, 1750.
                rigidbody.AddForce(Vector3.up * Force * DropForce);
                rigidbody.AddForce(dir * Force * DropForce /2 );
                DropForce = 0;
            }
            
        }

        private void creatbox(Vector3 trans)
        {
        }
    }

}
