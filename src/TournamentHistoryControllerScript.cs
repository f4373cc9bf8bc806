/*
 * Only stores the menu controller handed to TournamentHistoryControllerInit.
 */
using UnityEngine;

public class TournamentHistoryControllerScript : MonoBehaviour
{
    [HideInInspector]
    public MenuControllerScript MenuController;

    public void TournamentHistoryControllerInit(MenuControllerScript Delegate)
    {
        MenuController = Delegate;
    }
}
