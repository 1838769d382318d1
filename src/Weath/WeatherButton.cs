/*
 * Button handler that picks a weather: it copies its own Image sprite into Weaimage, leaves only
 * the weath element at index active, and hides plane.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Weath
{
    public class WeatherButton : MonoBehaviour
    {
        public Image Weaimage;
        public GameObject plane;
        public int index;
        public WeatherCon w;
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void ChooseWeatherBtn()
        {
            Weaimage.sprite = GetComponent<Image>().sprite;
            for (int i = 0; i < w.weath.Length; i++)
            {
                w.weath[i].SetActive(false);
                // If index is outside the array, every weather object ends up inactive.
                if (i == index)
                    w.weath[index].SetActive(true);
            }
            plane.SetActive(false);
        }

    }

}
