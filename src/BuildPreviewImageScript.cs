/*
 * Holds the slot catalogue and builds its icons. LoadLocalGameData parses the SlotStore resource
 * into StoreSlotList and marks slots opened from the comma list of pack names kept under
 * "OpenedSlotList"; it must run before BuildIcon or CanOpenLockObjectInSlot. MenuController, set
 * through InitBuildPreviewImage, supplies the favorites list. Favorites are stored as one bool per
 * pack name, and unlocks are appended to the opened list and saved through UserManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class BuildPreviewImageScript : MonoBehaviour
{
    /// <summary>
    /// Hidden from the inspector, so Scenes.Fill leaves it null; InitBuildPreviewImage sets it.
    /// </summary>
    [HideInInspector]
    public MenuControllerScript MenuController;
    public string AssetBundleStore;
    public GameObject ContentParent;
    public PreviewImageScript PreviewImageBase;
    public List<Sprite> PreviewImageList;
    public List<SlotStoreFileRec> StoreSlotList;

    public Button FavoritesOffButton;
    public Button FavoritesOnButton;
    public Button FavoritesOffFavoriteButton;
    public Button FavoritesOnFavoriteButton;

    /// <summary>
    /// Horizontal step between icons: icon i sits at x = 300·i.
    /// </summary>
    public int IconOffsetX = 300;

    public void InitBuildPreviewImage(MenuControllerScript Delegate)
    {
        MenuController = Delegate;
    }

    public void LoadLocalGameData()
    {
        UserManager.Instance.OpenedSlotList = ObscuredPrefs.GetString("OpenedSlotList");
        List<string> OpenedSlots = new List<string>(UserManager.Instance.OpenedSlotList.Split(','));

        StoreSlotList = new List<SlotStoreFileRec>();
        TextAsset SlotStore = Resources.Load<TextAsset>("SlotStore");

        // One slot a line: Name;Caption;PackName;SceneName;OpenSlotCredits;SpinRandMin;SpinRandMax;MaxLines;ChanceScatterInBonus
        foreach (string Line in SlotStore.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
            // A line with fewer than nine fields, or a count that is not a number, throws and
            // stops the load.
            string[] Fields = Line.Split(';');
            SlotStoreFileRec Slot = new SlotStoreFileRec();
            Slot.Name = Fields[0];
            Slot.Caption = Fields[1];
            Slot.PackName = Fields[2];
            Slot.SceneName = Fields[3];
            Slot.OpenSlotCredits = int.Parse(Fields[4]);
            Slot.SpinRandMin = int.Parse(Fields[5]);
            Slot.SpinRandMax = int.Parse(Fields[6]);
            Slot.MaxLines = int.Parse(Fields[7]);
            Slot.ChanceScatterInBonus = int.Parse(Fields[8]);
            // A slot with OpenSlotCredits 0 is open without purchase.
            Slot.IsOpenedSlot = Slot.OpenSlotCredits == 0 || OpenedSlots.Contains(Slot.PackName);

            StoreSlotList.Add(Slot);
        }
    }

    public void BuildIcon(GameObject _Parent, bool IsFavorites)
    {
        foreach (Transform child in _Parent.transform)
        {
            // Clears the previous icons so rebuilding does not stack copies.
            Destroy(child.gameObject);
        }

        int IconIndex = 0;
        foreach (SlotStoreFileRec Slot in StoreSlotList)
        {
            // IconIndex counts only the icons built, so skipped slots leave no gaps.
            if (IsFavorites && !MenuController.FavoritesController.FindedSlotInFavoritesList(Slot.PackName))
            {
                continue;
            }

            PreviewImageScript Icon = Instantiate(PreviewImageBase);
            Icon.transform.SetParent(_Parent.transform);
            Icon.transform.localPosition = new Vector3(IconOffsetX * IconIndex, 0f, 0f);
            // The sprite is matched by Name and is null when none matches.
            Icon.Init(MenuController, Slot, FindIconImageInPreviewImageList(Slot.Name));
            ++IconIndex;
        }
    }

    public Sprite FindIconImageInPreviewImageList(string Name)
    {
        foreach (Sprite Icon in PreviewImageList)
        {
            if (Icon.name == Name)
            {
                return Icon;
            }
        }

        return null;
    }

    public bool CanOpenLockObjectInSlot(SlotStoreFileRec SlotInfo)
    {
        // With slots A (opened), B and C, B can be opened but C cannot until B is.
        // AllowOpenAnySlot lifts the order.
        int Index = StoreSlotList.IndexOf(SlotInfo);

        // Slots open in store order: the first one, or one after an opened slot.
        return UserManager.Instance.AllowOpenAnySlot || Index == 0 || StoreSlotList[Index - 1].IsOpenedSlot;
    }

    public void SaveStoreListToServer(string PackName, Action<bool> _Callback)
    {
        // Builds the comma list: "slot1", then "slot1,slot2". IsOpenedSlot itself is not changed
        // here.
        if (string.IsNullOrEmpty(UserManager.Instance.OpenedSlotList))
            UserManager.Instance.OpenedSlotList = PackName;
        else
            UserManager.Instance.OpenedSlotList += "," + PackName;

        UserManager.Instance.SaveStoreListToGameSpark(_Callback);
    }

    public void FavoritesButtonPressed(bool IsFavorites)
    {
        // The favorite is saved under the selected slot's pack name. The on/off buttons of both
        // panels then swap visibility.
        ObscuredPrefs.SetBool(MenuController.SelectedSlotInfo.PackName, IsFavorites);
        ObscuredPrefs.Save();

        MenuController.FavoritesController.BuildIcon();

        FavoritesOffButton.gameObject.SetActive(!IsFavorites);
        FavoritesOnButton.gameObject.SetActive(IsFavorites);
        FavoritesOffFavoriteButton.gameObject.SetActive(!IsFavorites);
        FavoritesOnFavoriteButton.gameObject.SetActive(IsFavorites);
    }
}
