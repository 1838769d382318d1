/*
 * Adds a point, plays the star particles and the goal sound each time a collider carrying a
 * ShotBall enters this trigger. ResetGame sets score back to zero for a new round.
 */
using UnityEngine;

namespace BasketBall
{
    public class GoalArea : MonoBehaviour
    {
        //得点
        public int score { get; set; }

        //スターのパーティクル
        public ParticleSystem psStar;
        //音出力のコンポーネント
        public AudioSource aud;

        //初期化
        void Start()
        {
            //得点を0で初期化
            score = 0;
        }

        //衝突判定のメソッド
        void OnTriggerEnter(Collider other)
        {
            //ボールにアタッチされているShotBallコンポーネントを取りに行く
            ShotBall sb = other.GetComponent<ShotBall>();

            // Only colliders with a ShotBall component score; anything else passing through the
            // trigger is ignored.
            if (sb != null)
            {
                //スコアを1点上げる
                score++;
                //スターのパーティクルを再生
                psStar.Play();
                //ゴール時の音声を再生
                aud.Play();

                //ボールを2秒後に消去する
                Destroy(other.gameObject, 2.0f);
            }
        }
    }
}
