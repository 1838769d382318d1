/*
 * Picks whether a caller wins and which prize tier, then tells the ReUserController on the
 * "UserController" object through userAction. Tier 1 is top, and mode E goes up to 5. GetWin
 * checks the mode flags in the order C, B, D, E, A. A winning branch decrements that tier's stock
 * and returns, while a losing draw falls through to the later mode blocks in the same call. SetWin
 * runs every frame from Update: it copies the clock into the date fields that GetWin reads and, in
 * mode A, resets the A stocks at fixed times. Until the first Update the date fields are 0, so the
 * date number GetWin builds is 0.
 */
using UnityEngine;
public class Winners : MonoBehaviour {
    /// <summary>
    /// Written only by SetWin from the local clock; GetWin combines year, month and day into an
    /// eight-digit year-month-day number.
    /// </summary>
    private int year;
    private int month;
    private int day;
    private int hour;

    /// <summary>
    /// Mode A stocks start at 0 and are only set by SetWin at 08:00:00 and 09:00:00, so mode A
    /// awards nothing until one of those times passes while the scene is running.
    /// </summary>
    private int Afirst;
    private int Asecond;
    private int Athird;
    /// <summary>
    /// Compared with the eight-digit year-month-day number, both ends inclusive.
    /// </summary>
    public int AStTime;
    public int AEnTime;

    /// <summary>
    /// Mode B stocks; the defaults sum to 3150, more than the 1000 values mode B draws from.
    /// </summary>
    public int Bfirst = 10;
    public int B1second = 10;
    public int B2second = 30;
    public int B1third = 100;
    public int B2third = 3000;

    /// <summary>
    /// Mode C stocks; the defaults sum to 6700 out of a 50000-value draw.
    /// </summary>
    public int Cfirst = 200;
    public int C1second = 200;
    public int C2second = 300;
    public int C1third = 1000;
    public int C2third = 5000;

    private static Winners _instance;
    private static System.Random random = new System.Random();
    private GameObject user;
    private int win;
    public bool A;
    public bool B;
    public bool C;
    public bool D;
    public bool E;

    /// <summary>
    /// Attempt counters, incremented before each draw, so losses count too; B and C use theirs to
    /// pick a phase, and all four cap the number of draws.
    /// </summary>
    public int Bindex;
    public int Cindex;
    public int Dindex;
    public int Eindex;
    /// <summary>
    /// Mode D running total; 44 to 48 count how often each mode E outcome came up.
    /// </summary>
    public int Score;
    public int taidi;
    public int jinmao;
    public int alasijia;
    public int demu;
    public int shapi;

    /// <summary>
    /// Inside window 1 mode C turns B on. Inside window 2 it turns B off and runs its own draw.
    /// Both windows use the eight-digit date form.
    /// </summary>
    public int CStarttime1;
    public int CStarttime2;
    public int CEndtime1;
    public int CEndtime2;

    int Minute;
    int Sec;
    public static Winners Instance { get { return _instance; } }

    void Awake()
    {
        if (_instance != this)
        {
            Destroy(_instance);
            _instance = null;
        }
        if (_instance == null)
        {
            _instance = this;
        }

    }

    // Use this for initialization
    void Start()
    {
        // Looked up once by name; if it is not found, GetWin returns before any draw or counter
        // change.
        user = GameObject.Find("UserController");
    }

    public void GetWin()
    {
        if (user == null)
            return;
        if (C == true)
        {
            // Zero padding turns month 3 and day 7 into 03 and 07, so the integer sorts like the
            // calendar.
            int date = int.Parse(string.Format("{0:D4}{1:D2}{2:D2}", year, month, day));
            if (date >= CStarttime1 && date <= CEndtime1)
            {
                // B stays on after this call, so the B block below runs in this same call and in
                // later ones.
                B = true;
            }
            if (date >= CStarttime2 && date <= CEndtime2)
            {
                B = false;
                Cindex++;
                // Once Cindex reaches 50000 the call returns early, so at most 49999 window-2
                // attempts are drawn.
                if (Cindex >= 50000)
                {

                    return;
                }
                win = random.Next(0, 50000);
                // The first-prize band shrinks with stock: with Cfirst at 200, draws 0 to 200 hit
                // (201 values); at 10 left, only 0 to 10.
                if (win <= Cfirst && Cfirst > 0)
                {
                    --Cfirst;
                    user.gameObject.GetComponent<ReUserController>().userAction(1);

                    return;
                }
                else if (win < Cfirst + C1second + C2second + C1third + C2third)
                {
                    // Early phase: the bound is the remaining first and second stock, 700 at
                    // defaults, and it shrinks as those prizes go out.
                    if (Cindex < Cfirst + C1second + C2second)
                    {

                        if (C1second > 0)
                        {
                            --C1second;
                            user.gameObject.GetComponent<ReUserController>().userAction(2);

                            return;
                        }
                        else if (Cfirst > (Cfirst / 3) * 2)
                        {
                            --Cfirst;
                            user.gameObject.GetComponent<ReUserController>().userAction(1);

                            return;
                        }
                    }
                    // Middle phase. A Cindex of exactly 5000 or 25000 fits no phase, so that draw
                    // awards nothing here.
                    if (Cindex > 5000 && Cindex < 25000)
                    {
                        if (C1third > 0)
                        {
                            --C1third;
                            user.gameObject.GetComponent<ReUserController>().userAction(3);

                            return;
                        }
                        else if (C2second > (C2second / 3) * 2)
                        {
                            --C2second;
                            user.gameObject.GetComponent<ReUserController>().userAction(2);

                            return;
                        }
                        else if (Cfirst > Cfirst / 2)
                        {
                            --Cfirst;
                            user.gameObject.GetComponent<ReUserController>().userAction(1);

                            return;
                        }
                    }
                    // Late phase: it empties C2third first, then C2second, then Cfirst.
                    if (Cindex > 25000 && Cindex < 50000)
                    {
                        if (C2third > 0)
                        {
                            --C2third;
                            user.gameObject.GetComponent<ReUserController>().userAction(3);

                            return;
                        }
                        else if (C2second > 0)
                        {
                            --C2second;
                            user.gameObject.GetComponent<ReUserController>().userAction(2);

                            return;
                        }
                        else if (Cfirst > 0)
                        {
                            --Cfirst;
                            user.gameObject.GetComponent<ReUserController>().userAction(1);

                            return;
                        }
                    }
                }
            }
        }
        if (B == true)
        {

            Bindex++;
            // Returns once Bindex reaches 10000, so at most 9999 B attempts are drawn.
            if (Bindex >= 10000)
            {

                return;
            }
            win = random.Next(0, 1000);
            // The draw is never negative, so only a draw of 0 (1 in 1000) can give first prize.
            if (win <= 0 && Bfirst > 0)
            {
                --Bfirst;
                user.gameObject.GetComponent<ReUserController>().userAction(1);

                return;
            }
            else if (win < Bfirst + B1second + B2second + B1third + B2third)
            {
                // The phases by Bindex are below 1000, 1000 to 1999, 2000 to 4999, and 5000 or
                // more, with no gaps. If the current phase's options are all empty, the call
                // awards nothing and goes on to the next mode.
                if (Bindex < 1000)
                {

                    if (B1second > 0)
                    {
                        --B1second;
                        user.gameObject.GetComponent<ReUserController>().userAction(2);

                        return;
                    }
                    else if (Bfirst > (Bfirst / 3) * 2)
                    {
                        --Bfirst;
                        user.gameObject.GetComponent<ReUserController>().userAction(1);

                        return;
                    }
                }
                else if (Bindex > 999 && Bindex < 2000)
                {
                    // This is true whenever B2second is positive, so it empties B2second before
                    // touching Bfirst.
                    if (B2second > (B2second / 3) * 2)
                    {
                        --B2second;
                        user.gameObject.GetComponent<ReUserController>().userAction(2);

                        return;
                    }
                    else if (Bfirst > Bfirst / 2)
                    {
                        --Bfirst;
                        user.gameObject.GetComponent<ReUserController>().userAction(1);

                        return;
                    }
                }
                else if (Bindex > 1999 && Bindex < 5000)
                {
                    if (B1third > 0)
                    {
                        --B1third;
                        user.gameObject.GetComponent<ReUserController>().userAction(3);

                        return;
                    }
                    else if (B2second > 0)
                    {
                        --B2second;
                        user.gameObject.GetComponent<ReUserController>().userAction(2);

                        return;
                    }
                    else if (Bfirst > 0)
                    {
                        --Bfirst;
                        user.gameObject.GetComponent<ReUserController>().userAction(1);

                        return;
                    }
                }
                else if (Bindex > 4999)
                {
                    if (B2third > 0)
                    {
                        --B2third;
                        user.gameObject.GetComponent<ReUserController>().userAction(3);

                        return;
                    }
                    else if (B2second > 0)
                    {
                        --B2second;
                        user.gameObject.GetComponent<ReUserController>().userAction(2);

                        return;
                    }
                    else if (Bfirst > 0)
                    {
                        --Bfirst;
                        user.gameObject.GetComponent<ReUserController>().userAction(1);

                        return;
                    }
                }
            }
        }

        if (D == true)
        {
            Dindex++;
            // Only attempts 1 to 10 are drawn; later calls return here.
            if (Dindex > 10)
            {

                return;
            }
            // Mode D has no stock, so every draw gives a tier. Draw 0 (1 in 10) adds 10, draws 1
            // to 5 (5 in 10) add 1, and draws 6 to 9 (4 in 10) give tier 3 and add nothing.
            win = random.Next(0, 10);
            if (win == 0)
            {

                Score += 10;
                user.gameObject.GetComponent<ReUserController>().userAction(1);

                return;
            }
            else if (win > 0 && win < 6)
            {

                Score += 1;
                user.gameObject.GetComponent<ReUserController>().userAction(2);

                return;
            }
            else if (win > 5 && win < 10)
            {

                Score = Score;
                user.gameObject.GetComponent<ReUserController>().userAction(3);

                return;
            }
        }
        if (E == true)
        {
            Eindex++;
            // Mode E draws only on its first three attempts.
            if (Eindex > 3)
            {

                return;
            }
            // The odds are 1% for tier 1 and 19% for tier 2. Tiers 3 and 4 get 20% each, and tier
            // 5 gets 40%. Each outcome also increments its own counter.
            win = random.Next(0, 100);
            if (win == 0)
            {

                ++taidi;
                user.gameObject.GetComponent<ReUserController>().userAction(1);

                return;
            }
            else if (win > 0 && win < 20)
            {

                ++demu;
                user.gameObject.GetComponent<ReUserController>().userAction(2);

                return;
            }
            else if (win > 19 && win < 40)
            {

                ++alasijia;
                user.gameObject.GetComponent<ReUserController>().userAction(3);

                return;
            }
            else if (win > 39 && win < 60)
            {

                ++jinmao;
                user.gameObject.GetComponent<ReUserController>().userAction(4);

                return;
            }
            else if (win > 59 && win < 100)
            {

                ++shapi;
                user.gameObject.GetComponent<ReUserController>().userAction(5);

                return;
            }
        }
        if (A == true)
        {
            int date = int.Parse(string.Format("{0:D4}{1:D2}{2:D2}", year, month, day));

            // Outside the date window mode A awards nothing. Hours before 8 and from 18 on match
            // neither band below.
            if (AStTime <= date && AEnTime >= date)
            {

                if (hour >= 8 && hour < 9)
                {
                    // From 08:00 the draw is 0 to 9999. Draw 0 gives first prize, 1 to 10 give
                    // second, and 5000 to 9999 give third. Draws 11 to 4999 lose. A draw of 5 with
                    // Asecond at 0 wins nothing.
                    win = random.Next(0, 10000);

                    if (win == 0 && Afirst > 0)
                    {
                        user.gameObject.GetComponent<ReUserController>().userAction(1);
                        Afirst--;
                        return;
                    }
                    else if (win > 0 && win < 11 && Asecond > 0)
                    {
                        user.gameObject.GetComponent<ReUserController>().userAction(2);
                        Asecond--;
                        return;
                    }
                    else if (win >= 5000 && win < 10000 && Athird > 0)
                    {
                        user.gameObject.GetComponent<ReUserController>().userAction(3);
                        Athird--;
                        return;
                    }

                }

                if (hour >= 9 && hour < 18)
                {
                    // From 09:00 to 17:59 the draw is 0 to 999. A draw of 1 to 10 with Asecond
                    // empty still meets the next test, so it becomes a third prize. In this band
                    // every nonzero draw wins while third stock lasts.
                    win = random.Next(0, 1000);

                    if (win == 0 && Afirst > 0)
                    {
                        user.gameObject.GetComponent<ReUserController>().userAction(1);
                        Afirst--;
                        return;
                    }
                    else if (win > 0 && win < 11 && Asecond > 0)
                    {
                        user.gameObject.GetComponent<ReUserController>().userAction(2);
                        Asecond--;
                        return;
                    }
                    else if (win > 0 && win < 1000 && Athird > 0)
                    {
                        user.gameObject.GetComponent<ReUserController>().userAction(3);
                        Athird--;
                        return;
                    }

                }
            }

        }
    }

    /// <summary>
    /// Refreshes the clock fields that GetWin depends on; GetWin never reads the clock itself.
    /// </summary>
    public void SetWin()
    {

        System.DateTime now = System.DateTime.Now;
        Minute = now.Minute;
        Sec = now.Second;
        year = now.Year;
        month = now.Month;
        day = now.Day;
        hour = now.Hour;
        if (A == true)
        {
            // Sec == 0 is true on every frame within that second, so the reset repeats each frame
            // with the same values.
            if (hour == 8 && Minute == 0 && Sec == 0)
            {

                Afirst = 1;
                Asecond = 10;
                Athird = 9000;
            }
            if (hour == 9 && Minute == 0 && Sec == 0)
            {


                Afirst = 5;
                Asecond = 200;
                Athird = 10000;
            }
            // From 18:00 to midnight the stocks are zeroed on every frame. Before 08:00 they keep
            // whatever value they last had.
            if (hour >= 18 && hour < 24)
            {

                Afirst = 0;
                Asecond = 0;
                Athird = 0;
            }
        }

    }
    // Update is called once per frame
    void Update()
    {
        // The clock fields and mode A resets advance only while frames run.
        SetWin();
    }
}
