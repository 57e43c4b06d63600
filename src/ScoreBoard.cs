/*
 * Re-ranks GameManager's units every quarter second rather than every frame, writing 1-based ranks
 * back into each Unit. It also tracks which living unit holds first place and since when.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreBoard : MonoBehaviour
{
    private const float RankInterval = 0.25f;

    private List<Unit> m_RankedUnits = new List<Unit>();
    private float m_NextRankTime;
    private int m_FirstPlayerIndex = -1;
    private float m_FirstPlayerSince;

    public int FirstPlayerIndex
    {
        get { return m_FirstPlayerIndex; }
    }

    public float FirstPlayerDuration
    {
        get { return m_FirstPlayerIndex < 0 ? 0f : Time.time - m_FirstPlayerSince; }
    }

    private void Update()
    {
        // Waits until the interval has passed, and skips while GameManager or its unit list is
        // missing.
        if (Time.time < m_NextRankTime || GameManager.Instance == null || GameManager.Instance.Units == null)
        {
            return;
        }

        m_NextRankTime = Time.time + RankInterval;
        RankUnits();
    }

    private void RankUnits()
    {
        m_RankedUnits.Clear();
        m_RankedUnits.AddRange(GameManager.Instance.Units);
        m_RankedUnits.Sort(CompareUnits);

        for (int i = 0; i < m_RankedUnits.Count; i++)
        {
            m_RankedUnits[i].Rank = i + 1;
        }

        // A dead leader, or no units at all, gives -1, which makes FirstPlayerDuration 0; the
        // timer restarts only when the leader changes.
        int first = m_RankedUnits.Count > 0 && m_RankedUnits[0].IsAlive ? m_RankedUnits[0].Index : -1;
        if (first != m_FirstPlayerIndex)
        {
            m_FirstPlayerIndex = first;
            m_FirstPlayerSince = Time.time;
        }
    }

    /// <summary>
    /// Sorts alive before dead, then heavier first, then by lower Index, so equal masses always
    /// rank in the same order.
    /// </summary>
    private static int CompareUnits(Unit a, Unit b)
    {
        if (a.IsAlive != b.IsAlive)
        {
            return a.IsAlive ? -1 : 1;
        }
        if (a.Mass != b.Mass)
        {
            return b.Mass.CompareTo(a.Mass);
        }
        return a.Index.CompareTo(b.Index);
    }
}
