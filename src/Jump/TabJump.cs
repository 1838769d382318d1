/*
 * Runs a tap-to-jump game. Holding the mouse button charges DropForce each frame, and releasing it
 * pushes the Rigidbody up and toward nextPos. Landing on a new box (layer 9) relabels it to layer
 * 8, awards points (doubled on centre hits), spawns the next box 2 to 5 units along x or z, and
 * sets nextPos to it. The shared static GameManger.gameOverAlready stops input after touching
 * layer 10, and is cleared before the scene reloads. LateUpdate eases the main camera, or the
 * CymeRio-tagged object when show is set, toward the box just landed on.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Jump
{
	public class TabJump : MonoBehaviour
	{
		public GameObject[] cubes;
		public float DropForce;
		Rigidbody rigid;
		Animation anim;
		Vector3 pos = new Vector3(0f,0f,2f);
		public float Force = 250f;
		/// <summary>
		/// Starts at -1 so that the first counted landing, which adds getscore 1, shows 0.
		/// </summary>
		int score = -1;
		public Text scoretxt;
		//音频声音
		public AudioClip jump;
		public AudioClip down;
		public AudioClip center;
		AudioSource ad;
		Vector3 nextPos;
		public int getscore = 1;
		public TextMesh scoretext;
		[Header("X轴的偏移量")]public float _x = -0.5f;
		public GameObject target;
		public bool can;
		bool doubl;
		public GameObject nowcube;
		public ParticleSystem effect;
		private Vector3 came;
		public GameObject gameover;
		public bool show;

		void Start ()
		{
			rigid = GetComponent<Rigidbody> ();
			anim = GetComponent<Animation> ();
			ad = GetComponent<AudioSource> ();

			scoretxt.text = score.ToString ();
		}

		void Update ()
		{
			if (GameManger.gameOverAlready)
				return;
			Jump (nextPos);
		}

		private void OnCollisionStay (Collision col)
		{
			if (col.transform.gameObject.layer == 9) {
				can = true;
				print (col.transform);
				col.transform.gameObject.layer = 8;
				// Measures horizontal distance to the box centre. Within 0.1, getscore doubles, so
				// consecutive centre landings give 2, 4, 8.
				if (Vector2.Distance (new Vector2(transform.position.x, transform.position.z), new Vector2(col.transform.position.x, col.transform.position.z)) <= 0.1f) 
				{
					effect.Play ();
					ad.PlayOneShot (center);
					doubl = true;
					getscore += getscore;
				}
			}

			// Runs in the same call right after the layer 9 block relabels the box, because can is
			// now true. Setting can to false stops repeat scoring while the object rests there.
			if (col.transform.gameObject.layer == 8 && can) {


				target = col.transform.gameObject;

				int x = Random.Range (2, 6);
				int z = Random.Range (2, 6);
				int re = Random.Range (0, 2);

				if (re == 0) {
					came = new Vector3 (-3f, 4f, 0f);
					pos = new Vector3 (x, 0, 0);
				}

				if (re == 1) {
					came = new Vector3 (0f, 4f, -3f);
					pos = new Vector3 (0f, 0f, z);
				}

				creatbox (col.transform.position);

				can = false;
				ad.PlayOneShot (down);
				nextPos = col.transform.position + pos;
				if (!doubl)
				{
					getscore = 1;
				}
				score += getscore;
                scoretext.gameObject.transform.position = transform.position;
                scoretext.gameObject.SetActive(true);
				scoretext.text = "+" + getscore;
				scoretxt.text = score.ToString ();
			}
		}


        private void OnCollisionEnter(Collision col)
        {
            if (col.transform.gameObject.layer == 10)
            {
                gameover.SetActive(true);
				GameManger.gameOverAlready = true;
            }
        }

		public void GameReset()
		{
			GameManger.gameOverAlready = false;
			UnityEngine.SceneManagement.SceneManager.LoadScene("ti");
		}
		void Jump (Vector3 pos)
		{
			Vector3 forceDir = (pos - transform.position).normalized;

			if (Input.GetMouseButtonDown (0)) {
				ad.PlayOneShot (jump);
			}

			if (Input.GetMouseButton (0)) {
				anim.Play ("reset");
				// Grows by 0.05 for each frame the button is held, capped at 5.
				DropForce += 0.05f;
				if (DropForce >= 5) {
					DropForce = 5;
				}
			}
			if (Input.GetMouseButtonUp (0)) {
				CanCopy = true;
				doubl = false;
				// At full charge with Force 250, the up force is 250*5/1.5, about 833, and the
				// force toward nextPos is 250*5/2 = 625.
				rigid.AddForce (Vector3.up * Force * DropForce / 1.5f);
				rigid.AddForce (forceDir * Force * DropForce/ 2);
				anim.Play ("jump");
				DropForce = 0;
			}
		}
		bool CanCopy;



		void creatbox (Vector3 trans)
		{
			int box = Random.Range (0, cubes.Length);
			newcube = Instantiate (cubes [box], trans + pos, Quaternion.identity);
			newcube.name = "box";
			newcube.layer = 9;
		}

		GameObject newcube;
		void LateUpdate ()
		{
			if (target != null) {
				if (show) {
					GameObject player = GameObject.FindGameObjectWithTag ("CymeRio").gameObject;
					player.transform.LookAt (transform);
					// Moves 5% of the remaining distance per frame toward the box plus the offset
					// chosen with the next direction.
					player.transform.position = Vector3.Lerp (player.transform.position,target.transform.position + came,0.05f);
				} else {
					Camera.main.transform.LookAt (transform);
					Camera.main.transform.position = Vector3.Lerp (Camera.main.transform.position,target.transform.position + came,0.05f);
				}
			}
		}

	}
}
