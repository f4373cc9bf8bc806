// The match the player enters, read by the slot game.
public class CCurrentTournamentData
{
    /// <summary>
    /// Null for a match not yet started; CTournamentButton treats a set ID as a running match.
    /// </summary>
    public string m_ID;
    public int m_SpinCount;
    public float m_TimeLeft;
    public int m_Score;
    public int m_WinSum;
    public bool m_BonusActive;
    /// <summary>
    /// TournamentControllerScript passes -1 for a fresh match with no bonus.
    /// </summary>
    public int m_BonusType;
    public int m_BonusSpinCount;

    public CCurrentTournamentData(string _ID, int _SpinCount, float _TimeLeft, int _Score, int _WinSum, bool _BonusActive, int _BonusType, int _BonusSpinCount)
    {
        m_ID = _ID;
        m_SpinCount = _SpinCount;
        m_TimeLeft = _TimeLeft;
        m_Score = _Score;
        m_WinSum = _WinSum;
        m_BonusActive = _BonusActive;
        m_BonusType = _BonusType;
        m_BonusSpinCount = _BonusSpinCount;
    }
}
