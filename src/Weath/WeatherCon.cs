/*
 * Each frame writes the local date as year/month/day and the time as hours:minutes into the Date
 * and Clock texts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Weath
{
    public class WeatherCon : MonoBehaviour
    {
        public Text Clock;
        public Text Date;

        public GameObject[] weath;
        int year;
        int month;
        int day;
        int hour;
        int Minute;


        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            System.DateTime now = System.DateTime.Now;
            year = now.Year;
            month = now.Month;
            day = now.Day;
            hour = now.Hour;
            Minute = now.Minute;

            // D2 pads to two digits, so month 3 shows as "03".
            Date.text = string.Format("{0:D4}/{1:D2}/{2:D2}", year, month, day);
            Clock.text = string.Format("{0:D2}:{1:D2}", hour, Minute);
        }

    }
}
