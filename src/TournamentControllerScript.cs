/*
 * Builds the entry planks for the saved tournament group. BuildTournaments sends a GameSparks
 * GetPropertyRequest for "Tournaments". Its callback replaces TournamentPage's children with one
 * CTournamentButton per TM_EntryCosts entry, using the type and player count of the TM_List group
 * at UserManager's saved index. A response with errors leaves the page unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
// -------------------------------------------------------------------- //
// -------------------------------------------------------------------- //
public class TournamentControllerScript : MonoBehaviour
{
    [HideInInspector]
    public MenuControllerScript MenuController;
    public RectTransform TournamentPage;
    public CTournamentButton TournamentPlayPlankBase;
    // -------------------------------------------------------------------- //
    public int TournamentButtonOffsetY = 80;
    // -------------------------------------------------------------------- //
    public void BuildTournaments(MenuControllerScript Delegate)
    {
        MenuController = Delegate;

        new GetPropertyRequest()
            .SetPropertyShortCode("Tournaments")
            .Send((GetPropertyResponse PropertyResponse) =>
            {
                if (PropertyResponse.HasErrors)
                {
                    return;
                }

                GSData PropertyData     = PropertyResponse.Property;
                List<GSData> EntryCosts = PropertyData.GetGSDataList("TM_EntryCosts");
                // The group saved on the tournaments menu.
                GSData TournamentData   = PropertyData.GetGSDataList("TM_List")[UserManager.Instance.GetTournamentGroupID()];
                string Type             = TournamentData.GetString("ShortCode");
                int PlayersCount        = TournamentData.GetInt("PlayersCount").Value;
                // Credits are read once and given to every plank.
                int Credits             = ObscuredPrefs.GetInt("Credits");

                foreach (Transform child in TournamentPage)
                {
                    // Removes the previous planks so a rebuild does not stack them.
                    Destroy(child.gameObject);
                }

                for (int _JIndex = 0; _JIndex < EntryCosts.Count; ++_JIndex)
                {
                    GSData EntryCost    = EntryCosts[_JIndex];
                    int Cost            = EntryCost.GetInt("Cost").Value;

                    CTournamentButton Panel = Instantiate(TournamentPlayPlankBase);

                    // Each plank starts a new match: null ID, zero time, score and win sum, no
                    // bonus (type -1). Its prize pool is Cost × PlayersCount, for example 100 × 10
                    // = 1000. It sits 80·index units down.
                    Panel.Init(
                        MenuController,
                        null,
                        Type,
                        EntryCost.GetInt("Bet").Value,
                        EntryCost.GetBoolean("Active").Value,
                        UserManager.Instance.GetTournamentSpunCount(),
                        0f,
                        0,
                        0,
                        false,
                        -1,
                        0,
                        Cost,
                        Credits,
                        TournamentData.GetString("Name"),
                        TournamentData.GetString("Description"),
                        (Cost * PlayersCount),
                        TournamentButtonOffsetY * _JIndex,
                        TournamentPage);
                }
            });
    }
    // -------------------------------------------------------------------- //
}
