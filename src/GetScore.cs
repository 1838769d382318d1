/*
 * Adds getsco to score on each Score call and shows score in text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetScore : MonoBehaviour
{
    public Text text;
    public float score;
    public float getsco = 1f;
    void Start()
    {
        
    }

    void Update()
    {
        text.text = score.ToString();
    }
    public void Score()
    {
        score+= getsco;
    }
}
