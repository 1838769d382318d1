/*
 * Marks balls that GoalArea will score. ChangeActive sets isActive to true, and nothing here sets
 * it back.
 */
using UnityEngine;

namespace BasketBall
{
    //シュートボールの状態
    public class ShotBall : MonoBehaviour
    {
        //このプロパティにbool値が入っていたらシュートが撃てる
        public bool isActive { get; private set; }
        
        public void ChangeActive()
        {
            isActive = true;
        }
        
    }
}
