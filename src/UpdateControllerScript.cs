/*
 * Compares Application.version with the minimum versions held by UserManager. Being below the
 * required one always shows the required text. Otherwise, being below the recommended one shows
 * the recommended text once, recorded in UpdateMessageShowed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UpdateControllerScript : MonoBehaviour
{
    [HideInInspector]
    public MenuControllerScript MenuController;
    public GameObject UpdatePanel;
    public Text UpdateText;

    public void InitUpdateController(MenuControllerScript Delegate)
    {
        MenuController = Delegate;
    }

    public void CheckVersion()
    {
        // An empty version on the server means no requirement.
        if (IsBelow(UserManager.Instance.RequiredMinVersion))
        {
            ShowUpdatePanel(UserManager.Instance.UpdateRequiredText);
        }
        else if (IsBelow(UserManager.Instance.RecommendedMinVersion) && !UserManager.Instance.UpdateMessageShowed)
        {
            UserManager.Instance.UpdateMessageShowed = true;
            ShowUpdatePanel(UserManager.Instance.UpdateRecommendedText);
        }
    }

    private bool IsBelow(string _MinVersion)
    {
        // System.Version compares part by part: "1.0" is below "1.2", and "1.10" is above "1.9". A
        // string that is not a version throws.
        return !string.IsNullOrEmpty(_MinVersion) && new Version(Application.version).CompareTo(new Version(_MinVersion)) < 0;
    }

    private void ShowUpdatePanel(string _Text)
    {
        UpdateText.text = _Text;
        UpdatePanel.SetActive(true);
    }
}
