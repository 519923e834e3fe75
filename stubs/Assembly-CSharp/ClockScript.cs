// Stand-in for the game's clock: the time of day in minutes, running on unless stopped, and the
// text of it the screen shows.
using UnityEngine;

public class ClockScript : MonoBehaviour
{
    public bool StopTime;
    /// <summary>
    /// Minutes since midnight; the day starts at 7:00 AM.
    /// </summary>
    public float PresentTime = 7 * 60;
    /// <summary>
    /// Game minutes per second.
    /// </summary>
    public float TimeSpeed = 1;

    void Update()
    {
        if (!StopTime)
        {
            PresentTime += Time.deltaTime * TimeSpeed;
            if (PresentTime >= 24 * 60) PresentTime -= 24 * 60;
        }
    }

    /// <summary>
    /// The time the clock shows: for example 425.5 minutes gives "7:05 AM".
    /// </summary>
    public string TimeText
    {
        get
        {
            int minutes = (int)PresentTime;
            int hour = minutes / 60;
            int shownHour = hour % 12 == 0 ? 12 : hour % 12;
            return shownHour + ":" + (minutes % 60).ToString("00") + (hour < 12 ? " AM" : " PM");
        }
    }
}
