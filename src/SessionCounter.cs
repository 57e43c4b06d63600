/*
 * Counts sessions in PlayerPrefs and tracks consecutive play days through DataManager. A session
 * starts on Start and on each resume after a pause, and every session start raises
 * OnSessionCountChanged.
 */
using System.Globalization;
using UnityEngine;

public class SessionCounter : MonoBehaviour
{
    private const string DateFormat = "yyyy-MM-dd";

    public static event System.Action OnSessionCountChanged;

    private bool m_Paused;

    private static int SessionCount
    {
        get { return PlayerPrefs.GetInt("SessionCount", 0); }
        set { PlayerPrefs.SetInt("SessionCount", value); }
    }

    public static int ConsecutiveDayCount
    {
        get { return DataManager.ConsecutiveDailyPlay; }
    }

    private void Start()
    {
        StartSession();
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            // Only a resume that follows a recorded pause starts a session, so a false call with
            // no pause before it does not count twice.
            m_Paused = true;
        }
        else if (m_Paused)
        {
            m_Paused = false;
            StartSession();
        }
    }

    private void StartSession()
    {
        SessionCount++;
        UpdateConsecutiveDays();

        if (OnSessionCountChanged != null)
        {
            OnSessionCountChanged();
        }
    }

    private static void UpdateConsecutiveDays()
    {
        // Days are compared as UTC dates and stored in an invariant yyyy-MM-dd form, so locale and
        // time of day do not matter.
        System.DateTime today = System.DateTime.UtcNow.Date;
        System.DateTime lastDay;

        if (System.DateTime.TryParseExact(DataManager.LastDailyPlayDate, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastDay))
        {
            int days = (today - lastDay).Days;
            // A gap of exactly one day extends the streak, the same day leaves it unchanged, and
            // any other gap, including a negative one, resets it to 1.
            if (days == 1)
            {
                DataManager.ConsecutiveDailyPlay++;
            }
            else if (days != 0)
            {
                DataManager.ConsecutiveDailyPlay = 1;
            }
        }
        else
        {
            // An empty or unparseable stored date starts the streak at 1.
            DataManager.ConsecutiveDailyPlay = 1;
        }

        DataManager.LastDailyPlayDate = today.ToString(DateFormat, CultureInfo.InvariantCulture);
    }
}
