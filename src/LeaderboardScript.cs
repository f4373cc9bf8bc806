/*
 * Builds the global leaderboard from the GameSparks TOTAL_SCORE board. It fetches the top
 * LeaderboardPlayersCount entries, then the user's own entry, fills the own-row texts and lays out
 * one panel per entry. When UserIsLock is true, the user's server row is dropped, re-added with
 * the locally stored balance as its score, and every row is re-ranked by score; otherwise the
 * server ranks and order are kept. The second request is sent from inside the first one's
 * callback, so panels are built only after both succeed. After layout, avatars load one panel at a
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using GameSparks.Core;
using System.Linq;

public class LeaderboardScript : MonoBehaviour
{
    /// <summary>
    /// Set by InitLeaderboardController; LoadPhotoImages reads its LastShowPanelIndex.
    /// </summary>
    [HideInInspector]
    public MenuControllerScript MenuController;
    public CLeaderboardPanel LeaderboardPanelBase;
    public ScrollRect LeaderboardScrollRect;
    public Text YouPlaceText;
    public Text YouNameText;
    public Text YouCountryText;
    public Text YouCreditsText;
    // ------- Const ------- //
    public int LeaderboardPlayersCount = 100;
    /// <summary>
    /// Row height, used both to size the scroll content and to space the panels.
    /// </summary>
    public int PanelOffsetY = 80;
    // -------------------------------------------------------------------- //
    public class CLeaderboardData
    {
        /// <summary>
        /// Holds the entry's Facebook external id rather than the GameSparks user id.
        /// </summary>
        public string m_Id;
        /// <summary>
        /// Starts as the server rank and is replaced by the 1-based score order when the list is
        /// re-ranked.
        /// </summary>
        public int m_Rank;
        public string m_Name;
        public string m_Country;
        public int m_Score;

        public CLeaderboardData(int _Rank, string _Id, string _Name, string _Country, int _Score)
        {
            m_Rank = _Rank;
            m_Id = _Id;
            m_Name = _Name;
            m_Country = _Country;
            m_Score = _Score;
        }
    }

    public void InitLeaderboardController(MenuControllerScript Delegate)
    {
        MenuController = Delegate;
    }

    public void LeaderboardBuild()
    {
        // Read before any request, so the locked user's row can later use this local balance as
        // its score.
        int LocalCredits = ObscuredPrefs.GetInt("Credits");

        // The own-row texts are hidden whenever the user is locked, though the around-me callback
        // still writes them.
        YouPlaceText.gameObject.SetActive(!UserManager.Instance.UserIsLock);
        YouNameText.gameObject.SetActive(!UserManager.Instance.UserIsLock);
        YouCountryText.gameObject.SetActive(!UserManager.Instance.UserIsLock);
        YouCreditsText.gameObject.SetActive(!UserManager.Instance.UserIsLock);

        // Old panels are cleared at once, so the board stays empty until both requests succeed.
        ClearLeaderboardContent();

        // --------------------------------------------------------------------  //
        new GameSparks.Api.Requests.LeaderboardDataRequest()
            .SetLeaderboardShortCode("TOTAL_SCORE")
            .SetEntryCount(LeaderboardPlayersCount)
            .Send((response) =>
            {
                if (response.HasErrors)
                {
                    return;
                }

                List<CLeaderboardData> LeaderboardTypeData   = new List<CLeaderboardData>();
                List<CLeaderboardData> SortedLeaderboardTypeData = null;

                foreach (var entry in response.Data)
                {
                    bool IsMyID         = false;

                    // Only a locked user's own server row is skipped; it is re-added below from
                    // the around-me response.
                    if (entry.UserId == UserManager.Instance.GetID())
                    {
                        if(UserManager.Instance.UserIsLock)
                        {
                            IsMyID = true;
                        }
                    }

                    if(!IsMyID)
                    {
                        string FBId = entry.ExternalIds.GetString("FB");
                        int Rank = (int) entry.Rank;
                        string Name = entry.UserName;
                        string Country = entry.Country;
                        // The score is the entry's Score number value, cast to int.
                        int Score = (int) entry.GetNumberValue("Score").Value;

                        LeaderboardTypeData.Add(new CLeaderboardData(Rank, FBId, Name, Country, Score));
                    }
                }

                // -----------------  //
                new GameSparks.Api.Requests.AroundMeLeaderboardRequest()
                .SetLeaderboardShortCode("TOTAL_SCORE")
                .SetEntryCount(1)
                .Send((AroundMeResponse) =>
                {
                    // An error here leaves the board empty even though the top list arrived.
                    if (AroundMeResponse.HasErrors)
                    {
                        return;
                    }

                    foreach (var entry in AroundMeResponse.Data)
                    {
                        // The around-me response can hold other users too, and only the entry with
                        // this user's id is used.
                        if(entry.UserId != UserManager.Instance.GetID())
                        {
                            continue;
                        }

                        YouPlaceText.text = entry.Rank + "";
                        YouCountryText.text = entry.Country;
                        YouCreditsText.text = UserManager.Instance.FormatCredits((int)entry.GetNumberValue("Score").Value);

                        // -----------------  //
                        if(UserManager.Instance.UserIsLock)
                        {
                            // Rank 0 holds the place until the re-ranking below sets it; the score
                            // is the local balance, not the server value.
                            LeaderboardTypeData.Add(new CLeaderboardData(0, entry.ExternalIds.GetString("FB"), entry.UserName, entry.Country, LocalCredits));
                        }
                    }

                    // Расчет реального места, исходя из числа очков
                    if (UserManager.Instance.UserIsLock)
                    {
                        // Ranks become 1, 2, 3 by descending score; for example scores 500, 900
                        // and 700 end as 900 first, 700 second, 500 third. Equal scores get
                        // consecutive ranks in list order because OrderByDescending is stable.
                        int RealPlace = 1;
                        SortedLeaderboardTypeData = LeaderboardTypeData.OrderByDescending(x => x.m_Score).ToList();

                        foreach (CLeaderboardData Item in SortedLeaderboardTypeData)
                        {
                            Item.m_Rank = RealPlace;
                            ++RealPlace;
                        }
                    }
                    else
                    {
                        SortedLeaderboardTypeData = LeaderboardTypeData;
                    }

                    // Вручную задаем высоту скрол контента
                    LeaderboardScrollRect.content.sizeDelta = new Vector2(0, SortedLeaderboardTypeData.Count * PanelOffsetY);
                    LeaderboardScrollRect.content.anchoredPosition = new Vector2(0f, -7040.087f);

                    for (int _Index = 0; _Index < SortedLeaderboardTypeData.Count; ++_Index)
                    {
                        // Y is centred on the list: with 100 rows and offset 80, row 0 gets (0 -
                        // 50) * 80 = -4000 and row 99 gets 3920.
                        int Y               = (_Index - (SortedLeaderboardTypeData.Count / 2)) * PanelOffsetY;
                        CLeaderboardPanel LeaderboardPanel =
                            Instantiate(LeaderboardPanelBase);

                        LeaderboardPanel.Init(
                            (SortedLeaderboardTypeData[_Index].m_Rank),
                            SortedLeaderboardTypeData[_Index].m_Id,
                            SortedLeaderboardTypeData[_Index].m_Name,
                            SortedLeaderboardTypeData[_Index].m_Country,
                            SortedLeaderboardTypeData[_Index].m_Score,
                            Y,
                            LeaderboardScrollRect.content);
                    }

                    // Started only after every panel exists, so the coroutine walks the full set.
                    StartCoroutine(LoadPhotoImages());
                });
                // -----------------  //
            });
        // --------------------------------------------------------------------  //
    }

    private void ClearLeaderboardContent()
    {
        // Очищаем старый контент
        int ChildrenCount = LeaderboardScrollRect.content.transform.childCount;

        // Walks the children from last to first while destroying them.
        for (int _Index = (ChildrenCount - 1); _Index >= 0; --_Index)
        {
            DestroyObject(LeaderboardScrollRect.content.transform.GetChild(_Index).gameObject);
        }
    }

    private IEnumerator LoadPhotoImages()
    {
        for (int i = 0; i < LeaderboardScrollRect.content.transform.childCount; ++i)
        {
            // Panels are loaded only while menu panel 1 is shown; once another panel is shown, the
            // remaining children are passed over.
            if (MenuController.LastShowPanelIndex == 1)
            {
                CLeaderboardPanel panelScript = LeaderboardScrollRect.content.transform.GetChild(i).gameObject.GetComponent<CLeaderboardPanel>();

                if (panelScript != null)
                {
                    // Waits for one avatar to finish loading before starting the next.
                    yield return StartCoroutine(panelScript.LoadPhotoImage());
                }
            }
        }
    }
    // -------------------------------------------------------------------- //
}
