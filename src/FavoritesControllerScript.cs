/*
 * Collects the opened slot packs that the user has marked as favourites and asks the slots
 * controller to draw icons into ContentParent. BuildIcon rebuilds FavoritesSlotList from the store
 * list on every call, keeping a pack only when it is opened and its pack name is stored as true in
 * ObscuredPrefs. FindedSlotInFavoritesList answers membership by exact name match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class FavoritesControllerScript : MonoBehaviour
{
    [HideInInspector]
    public MenuControllerScript MenuController;
    public GameObject ContentParent;
    public List<string> FavoritesSlotList;

    void Start()
    {
        FavoritesSlotList = new List<string>();
    }

    public void InitBuildPreviewImage(MenuControllerScript Delegate)
    {
        MenuController = Delegate;
    }

    public void BuildIcon()
    {
        FavoritesSlotList.Clear();

        foreach (SlotStoreFileRec Item in MenuController.SlotsController.StoreSlotList)
        {
            if ((Item.IsOpenedSlot) && (ObscuredPrefs.GetBool(Item.PackName)))
            {
                FavoritesSlotList.Add(Item.PackName);
            }
        }

        MenuController.SlotsController.BuildIcon(ContentParent, true);
    }

    public bool FindedSlotInFavoritesList(string SlotName)
    {
        foreach (string SelectedSlotName in FavoritesSlotList)
        {
            if (SelectedSlotName == SlotName)
            {
                return true;
            }
        }

        return false;
    }
}
