/*
 * One tournament entry plank. Init bundles a match's state into CCurrentTournamentData, keeps the
 * entry terms, places the plank under its parent and shows cost and prize pool. OnPlayButtonClick
 * hands type, cost, bet and match to UserManager. With a menu controller it runs the slot
 * directly; without one it opens the TournamentInfo scene.
 */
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
    private CCurrentTournamentData m_Match;
    private string m_Type;
    private int m_Bet;
    private bool m_Active;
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
        m_Match             = new CCurrentTournamentData(_ID, _SpinCount, _TimeLeft, _Score, _WinSum, _BonusActive, _BonusType, _BonusSpinCount);
        m_Type              = _Type;
        m_Bet               = _Bet;
        m_Active            = _Active;
        m_EntryCost         = _EntryCost;
        m_Credits           = _Credits;
        m_Name              = _Name;
        m_Description       = _Description;
        m_PrizePool         = _PrizePool;

        transform.SetParent(_Parent);
        // TournamentControllerScript passes 80·index, so planks stack at y = 0, -80, -160.
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -_OffsetY);

        EntryCostText.text          = m_EntryCost.ToString();
        PrizePoolText.text          = m_PrizePool.ToString();
        // An inactive entry is shown but cannot be played.
        PlayButton.interactable     = m_Active;
    }
    // -------------------------------------------------------------------- //
    public void OnPlayButtonClick()
    {
        // All four are set before the branch, so both paths continue with the same current
        // tournament in UserManager.
        UserManager.Instance.SetCurrentTournamentType(m_Type);
        UserManager.Instance.SetCurrentTournamentEntryCost(m_EntryCost);
        UserManager.Instance.SetCurrentTournamentBet(m_Bet);
        UserManager.Instance.SetCurrentTournament(m_Match);

        // A running match (ID set) is replayed without paying again.
        if (m_MenuController == null)
        {
            SceneManager.LoadScene("TournamentInfo");
        }
        else
        {
            // Planks built by TournamentControllerScript carry a null ID, so they pass false.
            m_MenuController.RunSlotInTournament(m_Match.m_ID != null);
        }
    }
    // -------------------------------------------------------------------- //
}
