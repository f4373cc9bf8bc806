/*
 * One slot icon. Init stores the menu controller and slot record, sets the picture and shows the
 * lock while the slot is unopened. Pressing the icon reports the slot back through
 * MenuController.OnSlotClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreviewImageScript : MonoBehaviour
{
    [HideInInspector]
    public MenuControllerScript MenuController;
    public Image IconImage;
    public GameObject LockObject;

    private SlotStoreFileRec m_SlotInfo;

    public void Init(MenuControllerScript Delegate, SlotStoreFileRec SlotInfo, Sprite Icon)
    {
        MenuController = Delegate;
        m_SlotInfo = SlotInfo;
        IconImage.sprite = Icon;

        SetVisibleControls();
    }

    public void SetVisibleControls()
    {
        LockObject.SetActive(!m_SlotInfo.IsOpenedSlot);
    }

    public void IconButtonPressed()
    {
        MenuController.OnSlotClick(this, m_SlotInfo);
    }
}
