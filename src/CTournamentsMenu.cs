/*
 * Builds the tournaments menu: a user header, up to four tournament-type toggles and, per type, a
 * page of play buttons with one per entry-cost tier. Start fills the header and, only for a
 * Facebook-logged-in user, wires the toggles and requests the GameSparks property Tournaments.
 * That response supplies the spin count, match time, connect time, cost tiers and tournament list,
 * which are stored in UserManager, m_EntryCosts and m_TournamentsData. Turning a toggle on calls
 * SelectTournamentGroupByIndex, which records the group, asks the server for the user's running
 * matches in that type and rebuilds that page. The toggle matching the stored group id is switched
 * on when the property arrives, so the first page build is triggered by that response rather than
 * by a click.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using AppSerenity;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine.UI;
using Facebook.Unity;
using TMPro;
// -------------------------------------------------------------------- //
// -------------------------------------------------------------------- //
public class CTournamentsMenu : MonoBehaviour
{
    private AudioSource m_Audio;
    // -------------------------------------------------------------------- //
    public Image UserAvatarImage;
    // -------------------------------------------------------------------- //
    public Text UserNameText;
    public Text UserNameTextBg;
    public TextMeshProUGUI UserCreditsText;

    public TextMeshProUGUI TournamentDescriptionText;

    /// <summary>
    /// Indexed in step with the TM_List entries and TournamentPages, so toggle i selects tournament
    /// i and shows page i; Start wires listeners to the first four toggles.
    /// </summary>
    public List<Toggle> TournamentTypeButtons;
    /// <summary>
    /// One content parent per tournament type; after a page build only the selected one is left
    /// active.
    /// </summary>
    public List<RectTransform> TournamentPages;
    /// <summary>
    /// Template cloned once per entry-cost tier into the selected page.
    /// </summary>
    public CTournamentButton TournamentPlayPlankBase;
    // -------------------------------------------------------------------- //
    private int m_Credits = 0;
    // -------------------------------------------------------------------- //
    private List<GSData> m_EntryCosts;
    /// <summary>
    /// m_EntryCosts and m_TournamentsData stay null until the Tournaments response is handled, and
    /// SelectTournamentGroupByIndex indexes both, so it depends on that response.
    /// </summary>
    private List<GSData> m_TournamentsData;
    // -------------------------------------------------------------------- //
    public int TournamentButtonOffsetY = 80;
    // -------------------------------------------------------------------- //
    public AudioClip SelectMenu;
    public AudioClip ButtonClick;
    public AudioClip BackClose;
    /// <summary>
    /// Stays false until the first page build finishes, so the toggle switched on from the property
    /// response makes no selection sound; later toggle changes play SelectMenu.
    /// </summary>
    private bool canPlaySound;
    // -------------------------------------------------------------------- //
    public float ExitTimeout = 1f;
    // -------------------------------------------------------------------- //
    // -------------------------------------------------------------------- //
    void Start()
    {
        canPlaySound = false;

        // Same camera aspect setup as the other menu screens; it requires an object named
        // MainCamera with a Camera component.
        GameObject.Find("MainCamera").GetComponent<Camera>().aspect = CSlotMachineBase.DisplayAspect;

        m_Audio = GetComponent<AudioSource>();

        UserNameText.text       = UserManager.Instance.GetName();
        UserNameTextBg.text     = UserManager.Instance.GetName();
        m_Credits               = ObscuredPrefs.GetInt("Credits");
        UserCreditsText.text    = m_Credits.ToString();

        // Without a Facebook login Start ends here: the toggles get no listeners and the
        // tournament list is not requested, so only the name and credit header are filled.
        if (!UserManager.Instance.IsFBLoggedIn())
        {
            return;
        }

        // Получаем id самого себя
        UserManager.Instance.GetFBAvatar(UserManager.Instance.GetFBId(), delegate (Sprite Avatar)
        {
            if (Avatar)
            {
                UserAvatarImage.sprite = Avatar;
            }
        }, 210);

        // --------------------------------------------------------------------  //
        for (int _Index = 0; _Index < 4; ++_Index)
        {
            // Copies the loop variable so each listener captures its own index; the listener fires
            // on both on and off changes and passes the new state along.
            int ButtonIndex = _Index;

            TournamentTypeButtons[ButtonIndex].onValueChanged.AddListener((bool value) =>
            {
                if (canPlaySound)
                {
                    m_Audio.PlayOneShot(SelectMenu);
                }
                
                OnTournamentButtonClick(ButtonIndex, value);
            });
        }

        // --------------------------------------------------------------------  //
        new GetPropertyRequest()
            .SetPropertyShortCode("Tournaments")
            .Send((GetPropertyResponse PropertyResponse) =>
            {
                // On an error response nothing is stored and the toggles keep their scene state.
                if (PropertyResponse.HasErrors)
                {
                    return;
                }

                GSData PropertyData = PropertyResponse.Property;

                // These GetInt calls return nullable ints and .Value is read directly, so the
                // property must contain each of these keys.
                UserManager.Instance.SetTournamentSpunCount(PropertyData.GetInt("TM_SpinCount").Value);
                UserManager.Instance.SetTournamentTime(PropertyData.GetInt("TM_Time").Value);
                UserManager.Instance.SetTournamentConnectTime(PropertyData.GetInt("TM_ConnectTime").Value);

                m_EntryCosts        = PropertyData.GetGSDataList("TM_EntryCosts");
                m_TournamentsData   = PropertyData.GetGSDataList("TM_List");
                
                // Clears the stored tournament data before re-adding every TM_List entry, so a
                // repeat visit does not keep types from an earlier response.
                UserManager.Instance.ClearTournamentData();

                for (int _Index = 0; _Index < m_TournamentsData.Count; ++_Index)
                {
                    GSData TournamentData   = m_TournamentsData[_Index];
                    // Inactive tournaments are still stored and their toggle shown, but the toggle
                    // is made non-interactable.
                    bool Active             = m_TournamentsData[_Index].GetBoolean("Active").Value;
                    string Type             = TournamentData.GetString("ShortCode");
                    int PlayersCount        = TournamentData.GetInt("PlayersCount").Value;
                    string Name             = TournamentData.GetString("Name");
                    string Description      = TournamentData.GetString("Description");
                    // The ShortCode serves as the type key; CTournamentData keeps the player
                    // count, prize pool shares, name and description that the info screen later
                    // reads by this key.
                    CTournamentData Data    = new CTournamentData(Type, PlayersCount, TournamentData.GetFloatList("PrizePoolPercent"), Name, Description);
                    
                    UserManager.Instance.AddTournamentData(Type, Data);

                    // TM_List entry i drives toggle i, so the list must not hold more entries than
                    // TournamentTypeButtons.
                    TournamentTypeButtons[_Index].gameObject.SetActive(true);
                    TournamentTypeButtons[_Index].interactable = Active;

                    // Setting isOn to true raises onValueChanged, which runs the listener wired
                    // above and builds that page; for example a stored group id of 2 turns on the
                    // third toggle.
                    TournamentTypeButtons[_Index].isOn = (_Index == UserManager.Instance.GetTournamentGroupID());
                }
            });
        // --------------------------------------------------------------------  //
    }
    // -------------------------------------------------------------------- //
    public void OnTournamentButtonClick(int _Index, bool _IsActive)
    {
        // Off events are ignored, so only the toggle that turns on selects a group.
        if(_IsActive)
        {
            SelectTournamentGroupByIndex(_Index);
        }
    }

    public void OnHistoryButtonClick()
    {
        m_Audio.PlayOneShot(ButtonClick);
        // --------------------------------------------------------------------  //
        SceneManager.LoadScene("TournamentsHistory");
    }
    // -------------------------------------------------------------------- //
    public void OnExitButtonClick()
    {
        // The exit mirrors the info screen: close sound first, then Lobby after ExitTimeout
        // seconds.
        m_Audio.PlayOneShot(BackClose);
        // --------------------------------------------------------------------  //
        StartCoroutine(DelayAction(ExitTimeout, delegate ()
        {
            SceneManager.LoadScene("Lobby");
        }));
        // --------------------------------------------------------------------  //
    }
    // --------------------------------------------------------------------  //
    private IEnumerator DelayAction(float _DeltaTime, Action _Callback)
    {
        yield return new WaitForSeconds(_DeltaTime);
        _Callback();
    }
    // --------------------------------------------------------------------  //
    private void SelectTournamentGroupByIndex(int _Index)
    {
        // Запоминаем текущий тип турнира
        UserManager.Instance.SetTournamentGroupID(_Index);

        // The group id is stored before the Active check, so even an inactive choice is remembered
        // and restored as the selected toggle on the next property response.
        GSData TournamentData   = m_TournamentsData[_Index];
        bool Active             = TournamentData.GetBoolean("Active").Value;

        // Choosing an inactive tournament leaves the page and description that are already shown
        // unchanged.
        if(!Active)
        {
            return;
        }

        string Type             = TournamentData.GetString("ShortCode");
        int PlayersCount        = TournamentData.GetInt("PlayersCount").Value;
        string Name             = TournamentData.GetString("Name");
        string Description      = TournamentData.GetString("Description");

        // --------------------------------------------------------------------  //
        // Узнаем сколько времени осталось на матч
        // --------------------------------------------------------------------  //
        new LogEventRequest()
            .SetEventKey("USER_MATCH_GET_LOST_TIME")
            .SetEventAttribute("Type", Type)
            .Send((LogEventResponse LostTimeResponse) =>
            {
                // On error the old page stays as it was.
                if (LostTimeResponse.HasErrors)
                {
                    return;
                }

                // One entry per match the user already has in this type, each tagged with the
                // EntryCost it was joined at.
                List<GSData> MatchesData = LostTimeResponse.ScriptData.GetGSDataList("MatchesLostTime");

                // --------------------------------------------------------------------  //
                // Стираем старый контент
                // --------------------------------------------------------------------  //
                foreach (Transform child in TournamentPages[_Index])
                {
                    // Destroy is deferred to the end of the frame, so the old children are removed
                    // only after the new buttons below have been added.
                    if (child != null)
                        Destroy(child.gameObject);
                }

                // --------------------------------------------------------------------  //
                // Создаем новый список турниров
                // --------------------------------------------------------------------  //
                for (int _JIndex = 0; _JIndex < m_EntryCosts.Count; ++_JIndex)
                {
                    // Each tier becomes one button. Tiers with no running match keep the defaults
                    // below: no match ID, the configured spin count, zero time, score and
                    // winnings, and no bonus.
                    GSData EntryCost    = m_EntryCosts[_JIndex];

                    string ID           = null;
                    int Cost            = EntryCost.GetInt("Cost").Value;
                    int Bet             = EntryCost.GetInt("Bet").Value;
                    bool CostActive     = EntryCost.GetBoolean("Active").Value;
                    int SpinCount       = UserManager.Instance.GetTournamentSpunCount();

                    float TimeLeft      = 0f;
                    int Score           = 0;
                    int WinSum          = 0;
                    bool BonusActive    = false;
                    int BonusType       = -1;
                    int BonusSpinCount  = 0;

                    // The first match whose EntryCost equals this tier's Cost supplies the state;
                    // a match joined at cost 500 fills the 500 tier and leaves the other tiers at
                    // their defaults.
                    foreach (GSData MatchData in MatchesData)
                    {
                        if (MatchData.GetInt("EntryCost").Value == Cost)
                        {
                            ID              = MatchData.GetString("ID");
                            SpinCount       = MatchData.GetInt("SpinCount").Value;
                            TimeLeft        = MatchData.GetInt("TimeLeft").Value;
                            Score           = MatchData.GetInt("Score").Value;
                            WinSum          = MatchData.GetInt("WinSum").Value;
                            // Bonus state arrives as an integer flag, where 1 means active and any
                            // other value means inactive.
                            BonusActive     = MatchData.GetInt("IsBonusGameActive").Value == 1;
                            BonusType       = MatchData.GetInt("BonusIconType").Value;
                            BonusSpinCount  = MatchData.GetInt("BonusSpinCount").Value;
                            break;
                        }
                    }

                    // Each button sits at TournamentButtonOffsetY * _JIndex, so with the default
                    // 80 the fourth tier is at 240. The pot passed as Cost * PlayersCount is, for
                    // example, 100 * 10 = 1000.
                    CTournamentButton Panel = Instantiate(TournamentPlayPlankBase);

                    Panel.Init(
                        null,
                        ID,
                        Type,
                        Bet,
                        CostActive,
                        SpinCount,
                        TimeLeft,
                        Score,
                        WinSum,
                        BonusActive,
                        BonusType,
                        BonusSpinCount,
                        Cost,
                        m_Credits,
                        Name,
                        Description,
                        (Cost * PlayersCount),
                        TournamentButtonOffsetY * _JIndex,
                        TournamentPages[_Index]);
                }
                // --------------------------------------------------------------------  //
                TournamentDescriptionText.text = Description;
                // --------------------------------------------------------------------  //
                for (int _TournamentPageIndex = 0; _TournamentPageIndex < TournamentPages.Count; ++_TournamentPageIndex)
                {
                    // Shows only the selected page and hides every other page.
                    TournamentPages[_TournamentPageIndex].gameObject.SetActive(_TournamentPageIndex == _Index);
                }
                
                // From here on, toggle changes play the selection sound.
                canPlaySound = true;
            });
        // --------------------------------------------------------------------  //
    }
    // --------------------------------------------------------------------  //
}
