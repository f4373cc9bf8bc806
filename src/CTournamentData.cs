/*
 * A plain record of one tournament kind: type code, player count, prize pool amounts, name and
 * description. The prize pool list is kept as passed, not copied.
 */
using System.Collections.Generic;

public class CTournamentData
{
    public string m_Type;
    public int m_PlayersCount;
    public List<float> m_PrizePool;
    public string m_Name;
    public string m_Description;

    public CTournamentData(string _Type, int _PlayersCount, List<float> _PrizePool, string _Name, string _Description)
    {
        m_Type = _Type;
        m_PlayersCount = _PlayersCount;
        m_PrizePool = _PrizePool;
        m_Name = _Name;
        m_Description = _Description;
    }
}
