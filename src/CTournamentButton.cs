using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
// -------------------------------------------------------------------- //
// -------------------------------------------------------------------- //
public class CTournamentButton : MonoBehaviour
{
    public TextMeshProUGUI EntryCostText;
    public TextMeshProUGUI PrizePoolText;
    public Button PlayButton;
    // -------------------------------------------------------------------- //
    private MenuControllerScript m_MenuController;
    private string m_ID;
    private string m_Type;
    private int m_Bet;
    private bool m_Active;
    private int m_SpinCount;
    private float m_TimeLeft;
    private int m_Score;
    private int m_WinSum;
    private bool m_BonusActive;
    private int m_BonusType;
    private int m_BonusSpinCount;
    private int m_EntryCost;
    private int m_Credits;
    private string m_Name;
    private string m_Description;
    private int m_PrizePool;
    // -------------------------------------------------------------------- //
    public void Init(MenuControllerScript _MenuController, string _ID, string _Type, int _Bet, bool _Active, int _SpinCount, float _TimeLeft, int _Score, int _WinSum,
        bool _BonusActive, int _BonusType, int _BonusSpinCount, int _EntryCost, int _Credits, string _Name, string _Description, int _PrizePool, int _OffsetY, Transform _Parent)
    {
        m_MenuController    = _MenuController;
        m_ID                = _ID;
        m_Type              = _Type;
        m_Bet               = _Bet;
        m_Active            = _Active;
        m_SpinCount         = _SpinCount;
        m_TimeLeft          = _TimeLeft;
        m_Score             = _Score;
        m_WinSum            = _WinSum;
        m_BonusActive       = _BonusActive;
        m_BonusType         = _BonusType;
        m_BonusSpinCount    = _BonusSpinCount;
        m_EntryCost         = _EntryCost;
        m_Credits           = _Credits;
        m_Name              = _Name;
        m_Description       = _Description;
        m_PrizePool         = _PrizePool;

        transform.SetParent(_Parent);
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -_OffsetY);

        EntryCostText.text          = m_EntryCost.ToString();
        PrizePoolText.text          = m_PrizePool.ToString();
        PlayButton.interactable     = m_Active;
    }
    // -------------------------------------------------------------------- //
    public void OnPlayButtonClick()
    {
        UserManager.Instance.SetCurrentTournamentType(m_Type);
        UserManager.Instance.SetCurrentTournamentEntryCost(m_EntryCost);
        UserManager.Instance.SetCurrentTournamentBet(m_Bet);
        UserManager.Instance.SetCurrentTournament(new CCurrentTournamentData(m_ID, m_SpinCount, m_TimeLeft, m_Score, m_WinSum, m_BonusActive, m_BonusType, m_BonusSpinCount));

        // A running match (ID set) is replayed without paying again.
        if (m_MenuController == null)
        {
            SceneManager.LoadScene("TournamentInfo");
        }
        else
        {
            m_MenuController.RunSlotInTournament(m_ID != null);
        }
    }
    // -------------------------------------------------------------------- //
}
