using UnityEngine;

/// <summary>
/// Last values live only in memory for this run. Best values and TotalKillCount are kept in
/// PlayerPrefs and survive restarts.
/// </summary>
public static class ScoreManager
{
    private static int m_LastScore;
    private static int m_LastKill;
    private static int m_LastLevel;
    private static float m_LastSurviveTime;

    #region Last
    public static int LastScore
    {
        get { return m_LastScore; }
        // Setting a Last value also raises the matching Best when the new value is higher. With a
        // best of 100, setting 120 gives a best of 120, and a later 80 leaves it at 120.
        set
        {
            m_LastScore = value;
            if (value > BestScore)
            {
                BestScore = value;
            }
        }
    }

    public static int LastKill
    {
        get { return m_LastKill; }
        set
        {
            m_LastKill = value;
            if (value > BestKill)
            {
                BestKill = value;
            }
        }
    }

    public static int LastLevel
    {
        get { return m_LastLevel; }
        set
        {
            m_LastLevel = value;
            if (value > BestLevel)
            {
                BestLevel = value;
            }
        }
    }

    /// <summary>
    /// Has no Best counterpart, so it is never stored.
    /// </summary>
    public static int LastMass { get; set; }

    public static float LastSurviveTime
    {
        get { return m_LastSurviveTime; }
        set
        {
            m_LastSurviveTime = value;
            if (value > BestSurviveTime)
            {
                BestSurviveTime = value;
            }
        }
    }
    #endregion

    #region Best
    /// <summary>
    /// The private setter means Best values change only through the Last setters, so they never
    /// decrease. A missing key reads as 0.
    /// </summary>
    public static int BestScore
    {
        get { return PlayerPrefs.GetInt("BestScore", 0); }
        private set { PlayerPrefs.SetInt("BestScore", value); }
    }

    public static int BestKill
    {
        get { return PlayerPrefs.GetInt("BestKill", 0); }
        private set { PlayerPrefs.SetInt("BestKill", value); }
    }

    public static int BestLevel
    {
        get { return PlayerPrefs.GetInt("BestLevel", 0); }
        private set { PlayerPrefs.SetInt("BestLevel", value); }
    }

    public static float BestSurviveTime
    {
        get { return PlayerPrefs.GetFloat("BestSurviveTime", 0f); }
        private set { PlayerPrefs.SetFloat("BestSurviveTime", value); }
    }
    #endregion

    /// <summary>
    /// LastKill does not update this total; the caller adds each game's kills itself.
    /// </summary>
    public static int TotalKillCount
    {
        get { return PlayerPrefs.GetInt("TotalKillCount", 0); }
        set { PlayerPrefs.SetInt("TotalKillCount", value); }
    }
}
