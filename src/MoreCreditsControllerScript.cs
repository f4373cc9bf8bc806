/*
 * Only keeps the menu controller passed to InitMoreCreditsController.
 */
using UnityEngine;

public class MoreCreditsControllerScript : MonoBehaviour
{
    [HideInInspector]
    public MenuControllerScript MenuController;

    public void InitMoreCreditsController(MenuControllerScript Delegate)
    {
        MenuController = Delegate;
    }
}
