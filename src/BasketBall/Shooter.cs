/*
 * While the game is not over, holds a ball made from ballPrefab in front of the camera, charges
 * power while the button is held and throws the ball on release. After waitTime it goes back to
 * Charging with a new ball.
 */
using System.Collections;
using UnityEngine;

namespace BasketBall
{
    public class Shooter : MonoBehaviour
    {
        public enum ShotState { Charging, Shot }

        //ShotBallとRigidbodyを持つボールのプレハブ
        public GameObject ballPrefab;
        //カメラから見たボールの位置
        public Vector3 holdPosition = new Vector3(0, -0.3f, 1f);
        public float chargeSpeed = 6f;
        public float maxPower = 8f;
        //次のボールまでの時間
        public float waitTime = 1f;

        public GameObject objBall;
        public ShotState state = ShotState.Charging;
        float power;
        GameObject held;

        void Update()
        {
            if (GameManger.gameOverAlready || state != ShotState.Charging)
            {
                return;
            }
            Transform cam = Camera.main.transform;
            if (objBall == null)
            {
                Destroy(held);
                objBall = held = Instantiate(ballPrefab);
                objBall.GetComponent<Rigidbody>().isKinematic = true;
                power = 0;
            }
            objBall.transform.position = cam.TransformPoint(holdPosition);

            if (Input.GetMouseButtonUp(0))
            {
                Rigidbody rb = objBall.GetComponent<Rigidbody>();
                rb.isKinematic = false;
                rb.AddForce((cam.forward + cam.up).normalized * power, ForceMode.Impulse);
                objBall.GetComponent<ShotBall>().ChangeActive();
                objBall = held = null;
                state = ShotState.Shot;
                StartCoroutine(Reload());
            }
            else if (Input.GetMouseButton(0))
            {
                power = Mathf.Min(power + chargeSpeed * Time.deltaTime, maxPower);
            }
        }

        IEnumerator Reload()
        {
            yield return new WaitForSeconds(waitTime);
            state = ShotState.Charging;
        }
    }
}
