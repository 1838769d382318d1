using UnityEngine;
using UnityEngine.UI;
using Flower;
public class GameManger : MonoBehaviour
{
    public static bool FenJiangLi = false;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
       
    }
    public static bool gameOverAlready = false;
}
