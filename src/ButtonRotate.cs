/*
 * Draws four arrow buttons in the lower-left of the screen and rotates this object while one is
 * held, at speed degrees per second. The button textures are taken from Util.mainar each time the
 * component is enabled.
 */
using UnityEngine;

//3Dモデルを矢印興行ボタンで回せるようにするスクリプト
//矢印ボタン専用スクリプトで他のボタンで回すにはまた別に作る必要があります
public class ButtonRotate : MonoBehaviour {

   //回すスピード
   public float speed = 30.0f;

   //左
   Texture zuo;
   //右
   Texture you;
   //上
   Texture up;
   //下
   Texture down;

   float scale;//按钮缩放比率
   int btnWidth;//按钮宽度

   void OnEnable(){
       
       //CymeRio.Util.mainarによって矢印ボタンの画像を引っ張てくる
       zuo = CymeRio.Util.mainar.zuo;
       you = CymeRio.Util.mainar.you;
       up = CymeRio.Util.mainar.up;
       down = CymeRio.Util.mainar.down;

       //以降は記念MVP画面から矢印ボタンの画像を持ってきてるだけだから気にしなくていいよ・・・・・・
       int max = Mathf.Min(Screen.width, Screen.height);
       // Scale is measured against a 750-pixel short side, so on a 1080x1920 screen scale is 1.44
       // and each button is 144 pixels wide.
       scale = max / 750.0f;//按钮缩放比率
       btnWidth = (int)(100 * scale);//按钮宽度
   }

   //ボタンを定義
   void OnGUI(){
       
       int pos_x = 200;//背景底部矩形左侧位置
       // The buttons form a cross: left, down and right share one row, 120*scale apart, and up
       // sits one step above down. The starting x is a fixed 200 pixels and is not scaled.
       int pos_y = (int)(Screen.height - 120 * scale);

       //左に回すボタン
       if (GUI.RepeatButton(new Rect(pos_x, pos_y, btnWidth, btnWidth), zuo))
       {
           //プレイヤーを左に回す
           this.transform.Rotate(Vector3.up, speed * Time.deltaTime);
       }
       //下に回すボタン
       if (GUI.RepeatButton(new Rect(pos_x + 120 * scale, pos_y, btnWidth, btnWidth), down))
       {
           //プレイヤーを下に回す
           this.transform.Rotate(Vector3.left, speed * Time.deltaTime);
       }
       //右に回すボタン
       if (GUI.RepeatButton(new Rect(pos_x + 240 * scale, pos_y, btnWidth, btnWidth), you))
       {
           //プレイヤーを右に回す
           this.transform.Rotate(Vector3.up, -speed * Time.deltaTime);
       }
       //上に回すボタン
       if (GUI.RepeatButton(new Rect(pos_x + 120 * scale, pos_y - 120 * scale, btnWidth, btnWidth), up))
       {
           //プレイヤーを上に回す
           this.transform.Rotate(Vector3.left, -speed * Time.deltaTime);
       }
    }
}
