/*
 * Sets the named Animator trigger every frame once GameManger.gameOverAlready is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverAni : MonoBehaviour
{
    public Animator ani;
    public string trigger;
    void Start()
    {
    }

    void Update()
    {
        if (GameManger.gameOverAlready)
        {
            ani.SetTrigger(trigger);
        }
    }
}
