/*
 * Simulates one plant's growth as a progress value that drives a fill image and moves through a
 * six-stage state machine, with each stage showing its own model object. Nothing happens in Update
 * until both songtu and zhong have been called. After that, every frame adds to the weather time,
 * runs the stage logic, then runs the weather logic. From the foliage stage on, the stage logic
 * also rolls random worm, butterfly and bee events. The public action methods only raise flags;
 * Update consumes them inside the weather switch, and init clears all three at the end of the
 * frame, so repeated calls within one frame count once.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Flower
{
    public class FlowerCon : MonoBehaviour
    {
        /// <summary>
        /// Weather cycles from None to Sun or Rain and back to None; each spell's length in seconds
        /// is rerolled when that spell ends.
        /// </summary>
        public enum WeatherState
        {
            Sun,
            Rain,
            None
        }
        /// <summary>
        /// Stages only move forward, at most one per frame, each when developing reaches 20, 40,
        /// 60, 80 or 100; a later drop in developing never sends the plant back.
        /// </summary>
        public enum FlowerState
        {
            seed,
            burgeon,
            seeding,
            foliage,
            bud,
            bloom
        }
        public WeatherState Weather = WeatherState.None;
        public FlowerState Flower = FlowerState.seed;
        /// <summary>
        /// Update sets this image's fill to developing/100 every frame, even before planting; e.g.
        /// 35 gives 0.35.
        /// </summary>
        public Image Deve = null;
        /// <summary>
        /// Reassigned each frame to the object of the current stage.
        /// </summary>
        [Header("花朵预制体")]
        public GameObject flowerpre;
        /// <summary>
        /// Stage objects, one per FlowerState in order; each stage from burgeon on hides the
        /// previous stage's object and shows its own.
        /// </summary>
        public GameObject zhongzi;
        public GameObject faya;
        public GameObject youmiao;
        public GameObject yezi;
        public GameObject huaguduo;
        public GameObject kaihua;

        /// <summary>
        /// Growth progress, read against a 0–100 scale; actions, weather and worms change it in
        /// steps of 5 or 10 with no bound here, so it can pass 100 or drop below 0 (watering in
        /// rain at 0 gives -5).
        /// </summary>
        public float developing = 0;
        /// <summary>
        /// Seconds the current Sun, Rain and None spells must exceed; the first spells use these
        /// starting values, later ones are rerolled (Sun and Rain 7–14, None 7–9).
        /// </summary>
        private int Sundaytime = 5;
        private int Raindaytime = 20;
        private int nonetime = 5;

        public GameObject sunprefab;
        public GameObject rainprefab;
        /// <summary>
        /// While true, Update shows wormprefab each frame; new worms are rolled only in the foliage
        /// and bud stages.
        /// </summary>
        public bool worm = false;
        public GameObject wormprefab;
        private bool butterfly = false;
        public GameObject butterflyprefab;
        private bool bee = false;
        public GameObject beeprefab;

        /// <summary>
        /// Set by chuchong and cleared by init at the end of the next simulated frame, so it only
        /// removes a worm that is present in that frame.
        /// </summary>
        private bool disinsection = false;
        public bool fertilization = false;
        public bool watering = false;
        /// <summary>
        /// Seconds a worm has fed since the last 5-point loss; it is not reset when the worm
        /// leaves, so the time carries over to the next worm.
        /// </summary>
        private float wormtime = 0;
        /// <summary>
        /// Event timer shared by foliage, bud and bloom and never reset on a stage change; starting
        /// at 5 makes the first roll happen on the first frame of foliage.
        /// </summary>
        float t = 5f;


        /// <summary>
        /// Both must be true before any growth runs; songtu and zhong set them, and nothing here
        /// clears them.
        /// </summary>
        private bool soil = false;
        private bool grow = false;
        /// <summary>
        /// Seconds spent in the current weather spell, compared with that spell's limit and zeroed
        /// when the weather changes.
        /// </summary>
        private float weathertime = 0f;
        public GameObject sc;
        public SphereCollider zh;
        void Start()
        {

        }
        /// <summary>
        /// Clears the three action flags; it is called last in each simulated frame, after both
        /// switches have read them.
        /// </summary>
        void init()
        {
            fertilization = false;
            watering = false;
            disinsection = false;
        }
        void Update()
        {

            Deve.fillAmount = developing/100;

            // Until both are set, flags raised by the action methods stay pending, because init is
            // not reached.
            if (soil == true && grow == true)
            {
                sc.SetActive(true);
                weathertime += Time.deltaTime;
                // These blocks only show the visitors; hiding happens only where their flags are
                // cleared.
                if (worm)
                {
                    wormprefab.SetActive(true);
                }
                if (bee)
                {
                    beeprefab.SetActive(true);
                }
                if (butterfly)
                {
                    butterflyprefab.SetActive(true);
                }
                switch (Flower)
                {
                    // This case leaves zhongzi's active state untouched.
                    case FlowerState.seed:
                        flowerpre = zhongzi;
                        if (developing >= 20)
                        {
                            Flower = FlowerState.burgeon;
                        }
                        break;
                    // A stage's object swap runs from the frame after the transition and repeats
                    // every frame while the plant is in that stage.
                    case FlowerState.burgeon:
                        flowerpre = faya;
                        zhongzi.SetActive(false);
                        faya.SetActive(true);
                        if (developing >= 40)
                        {
                            Flower = FlowerState.seeding;
                        }
                        break;
                    case FlowerState.seeding:
                        flowerpre = youmiao;
                        faya.SetActive(false);
                        youmiao.SetActive(true);
                        if (developing >= 60)
                        {
                            Flower = FlowerState.foliage;
                        }
                        break;
                    case FlowerState.foliage:
                        flowerpre = yezi;
                        youmiao.SetActive(false);
                        yezi.SetActive(true);
                        if (developing >= 80)
                        {
                            Flower = FlowerState.bud;
                        }
                        // Every 5 s a coin flip either brings a worm or removes it; the int form
                        // of Random.Range(0, 2) returns only 0 or 1.
                        t += Time.deltaTime;
                        if (t > 5f)
                        {
                            t = 0;
                            int s = Random.Range(0, 2);
                            if (s == 0)
                            {
                                worm = true;
                            }
                            if (s == 1)
                            {
                                worm = false;
                                wormprefab.SetActive(false);
                            }
                        }
                        // A present worm costs 5 points every 4 s; e.g. developing 70 with a worm
                        // for 8 s drops to 60 unless disinsection arrives first.
                        if (worm)
                        {
                            wormtime += Time.deltaTime;
                            if (wormtime >= 4f)
                            {
                                wormtime = 0;
                                developing -= 5;
                            }
                            // Pest removal also adds 10 points, but only if a worm is present in
                            // the same frame as the flag.
                            if (disinsection)
                            {
                                worm = false;
                                wormprefab.SetActive(false);
                                developing += 10;
                            }
                        }
                        break;
                    case FlowerState.bud:
                        flowerpre = huaguduo;
                        yezi.SetActive(false);
                        huaguduo.SetActive(true);
                        if (developing >= 100)
                        {
                            Flower = FlowerState.bloom;
                        }
                        t += Time.deltaTime;
                        if (t > 5f)
                        {
                            t = 0;
                            // Two independent rolls: s decides the worm as in foliage, and c
                            // decides the butterfly.
                            int s = Random.Range(0, 2);
                            int c = Random.Range(0, 2);
                            if (s == 0)
                            {
                                worm = true;
                            }
                            if (s == 1)
                            {
                                worm = false;
                                wormprefab.SetActive(false);
                            }
                            if (c == 0)
                            {
                                butterfly = false;
                                butterflyprefab.SetActive(false);
                            }
                            if (c == 1)
                            {
                                butterfly = true;
                            }
                        }
                        if (worm)
                        {
                            wormtime += Time.deltaTime;
                            if (wormtime >= 4f)
                            {
                                wormtime = 0;
                                developing -= 5f;
                            }
                            if (disinsection)
                            {
                                worm = false;
                                wormprefab.SetActive(false);
                                developing += 10;
                            }
                        }
                        break;
                    // In the final stage no new worms arrive and none drain progress, but a worm
                    // left over from bud stays until it is removed.
                    case FlowerState.bloom:
                        flowerpre = kaihua;
                        huaguduo.SetActive(false);
                        kaihua.SetActive(true);
                        t += Time.deltaTime;
                        if (t > 5f)
                        {
                            t = 0;
                            // Range(0, 3) gives 0, 1 or 2: clear both insects, add a butterfly, or
                            // add a bee; an added insect stays until a later 0 roll.
                            int s = Random.Range(0, 3);
                            if (s == 0)
                            {
                                butterfly = false;
                                bee = false;
                                butterflyprefab.SetActive(false);
                                beeprefab.SetActive(false);
                            }
                            if (s == 1)
                            {
                                butterfly = true;
                            }
                            if (s == 2)
                            {
                                bee = true;
                            }
                        }
                        if (worm && disinsection)
                        {
                            worm = false;
                            wormprefab.SetActive(false);
                            developing += 10;
                        }
                        break;
                    default:
                        break;
                }
                switch (Weather)
                {
                    // None turns into Sun or Rain, 50% each, after nonetime seconds; the length of
                    // the next None spell is rolled at that change.
                    case WeatherState.None:
                        rainprefab.SetActive(false);
                        sunprefab.SetActive(false);
                        if (weathertime > nonetime)
                        {
                            nonetime = Random.Range(7, 10);
                            weathertime = 0;
                            int x = Random.Range(0, 2);
                            if (x == 0)
                            {
                                Weather = WeatherState.Sun;
                            }
                            if (x == 1)
                            {
                                Weather = WeatherState.Rain;
                            }

                        }


                        // In None and Sun, watering and fertilizing each add 10.
                        if (watering)
                        {
                            watering = false;
                            developing += 10;
                        }
                        if (fertilization)
                        {
                            fertilization = false;
                            developing += 10;
                        }
                        break;
                    // Sun ends after Sundaytime seconds (5 the first time) and always returns to
                    // None.
                    case WeatherState.Sun:
                        rainprefab.SetActive(false);
                        sunprefab.SetActive(true);
                        if (weathertime > Sundaytime)
                        {
                            weathertime = 0;
                            Sundaytime = Random.Range(7, 15);
                            Weather = WeatherState.None;
                        }
                        if (watering)
                        {
                            watering = false;
                            developing += 10;
                        }
                        if (fertilization)
                        {
                            fertilization = false;
                            developing += 10;
                        }
                        break;
                    case WeatherState.Rain:
                        rainprefab.SetActive(true);
                        sunprefab.SetActive(false);
                        // The first rain spell lasts 20 s; later ones last 7–14 s.
                        if (weathertime > Raindaytime)
                        {
                            weathertime = 0;
                            Raindaytime = Random.Range(7, 15);
                            Weather = WeatherState.None;
                        }
                        // Watering in rain costs 5 instead of adding; e.g. 50 becomes 45.
                        // Fertilizing still adds 10.
                        if (watering)
                        {
                            watering = false;
                            developing -= 5;
                        }
                        if (fertilization)
                        {
                            fertilization = false;
                            developing += 10;
                        }
                        break;
                    default:
                        break;
                }
                // Must stay after both switches: it clears the flags they read, so calling it
                // earlier would discard every action.
                init();
            }
        }
        /// <summary>
        /// Marks the soil ready and enables the zh collider; growth also needs zhong.
        /// </summary>
        public void songtu()
        {
            soil = true;
            zh.enabled = true;
        }

        public void zhong()
        {
            grow = true;
        }
        /// <summary>
        /// These three only raise flags, which are consumed in the next simulated frame of Update.
        /// </summary>
        public void chuchong()
        {
            disinsection = true;
        }
        public void shifei()
        {
            fertilization = true;
        }
        public void sashui()
        {
            watering = true;
        }
    }
}
