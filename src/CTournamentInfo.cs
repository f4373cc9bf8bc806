/*
 * Fills the pre-match screen for the tournament type that UserManager reports as current. It shows
 * the user's name, the stored credit balance and the avatar, then the player count, match
 * duration, entry cost and one instantiated prize panel per prize-pool entry. Start reads
 * everything once and caches m_Credits and m_EntryCost, which the three play handlers then reuse,
 * so those handlers depend on Start having run. Each play handler sets a tournament-active flag
 * and saves the balance minus the entry cost. It then switches scene, either straight to Slot1 or
 * through LoadingAssetBundleScene after handing the chosen bundle and scene names to UserManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using GameSparks.Core;
using TMPro;
// -------------------------------------------------------------------- //
// -------------------------------------------------------------------- //
public class CTournamentInfo : MonoBehaviour
{
    /// <summary>
    /// Supplies the asset bundle store and the Slot1 and Slot2 bundle and scene names that the slot
    /// play handlers copy into UserManager.
    /// </summary>
    public LobbyControllerScript LobbyController;
    /// <summary>
    /// Fetched from this GameObject in Start; every button handler plays its sound through it.
    /// </summary>
    private AudioSource m_Audio;
    // -------------------------------------------------------------------- //
    public Image UserAvatarImage;

    public Text UserNameText;
    public Text UserNameTextBg;
    public TextMeshProUGUI UserCreditsText;

    public TextMeshProUGUI TournamentPlayerCountText;
    public TextMeshProUGUI TournamentDurationText;
    public TextMeshProUGUI TournamentEntryCostText;

    /// <summary>
    /// Template cloned once per prize place in Start; Init receives the place number, the payout,
    /// the Y offset and the scroll content to parent under.
    /// </summary>
    public CPrizePoolPanel PrizePoolPanelBase;
    public ScrollRect PrizePoolPage;
    // -------------------------------------------------------------------- //
    public GameObject NotEnoughCreditPanel;
    // -------------------------------------------------------------------- //
    // -------------------------------------------------------------------- //
    public AudioClip ButtonClick;
    public AudioClip BackClose;
    // -------------------------------------------------------------------- //
    private int m_EntryCost = 0;
    /// <summary>
    /// Balance read from ObscuredPrefs in Start; the play handlers compute the new balance from
    /// this cached value rather than reading the prefs again.
    /// </summary>
    private int m_Credits = 0;
    // -------------------------------------------------------------------- //
    public int PrizePoolPanelOffsetY = 80;
    // -------------------------------------------------------------------- //
    public float ExitTimeout = 1f;
    // -------------------------------------------------------------------- //
    // -------------------------------------------------------------------- //
    void Start()
    {
        // Forces the camera to the shared display aspect; Find looks it up by the object name
        // MainCamera, so the scene needs an object with that name and a Camera component.
        GameObject.Find("MainCamera").GetComponent<Camera>().aspect = CSlotMachineBase.DisplayAspect;

        m_Audio = GetComponent<AudioSource>();

        UserNameText.text       = UserManager.Instance.GetName();
        UserNameTextBg.text     = UserManager.Instance.GetName();
        m_Credits               = ObscuredPrefs.GetInt("Credits");
        UserCreditsText.text    = m_Credits.ToString();

        

        // Получаем id самого себя
        UserManager.Instance.GetFBAvatar(UserManager.Instance.GetFBId(), delegate (Sprite Avatar)
        {
            // The callback may deliver no sprite, in which case the avatar image already in the
            // scene is kept.
            if (Avatar)
            {
                UserAvatarImage.sprite = Avatar;
            }
        }, 210);

        // Данные по текущему турниру
        string Type             = UserManager.Instance.GetCurrentTournamentType();
        // Start relies on UserManager already holding data for this type, since Data is
        // dereferenced below without a check.
        CTournamentData Data    = UserManager.Instance.GetTournamentData(Type);

        m_EntryCost             = UserManager.Instance.GetCurrentTournamentEntryCost();

        // The time is in seconds; for example 125 gives minutes 02 and seconds 05, shown as 02:05
        // below.
        float Time              = UserManager.Instance.GetTournamentTime();
        string TimeMinutes      = Mathf.Floor(Time / 60).ToString("00");
        string TimeSeconds      = Mathf.Floor(Time % 60).ToString("00");

        int PlayersCount        = Data.m_PlayersCount;

        // Entry i belongs to place i + 1 and is multiplied by the whole pot, players times entry
        // cost, to get that place's payout.
        List<float> PrizePool   = Data.m_PrizePool;

        // Вручную задаем высоту скрол контента
        // Кол-во призовых мест * выстота панели
        PrizePoolPage.content.sizeDelta = new Vector2(PrizePoolPage.content.sizeDelta.x, PrizePool.Count * PrizePoolPanelOffsetY);

        // Создаем панели по списку призовых
        for (int i = 0; i < PrizePool.Count; ++i)
        {
            // Payout is rounded up: 7 players at cost 10 with a share of 0.25 give 17.5, shown as
            // 18. Each clone sits at PrizePoolPanelOffsetY * i, so with the default 80 the third
            // place is at 160.
            CPrizePoolPanel Panel = Instantiate(PrizePoolPanelBase);

            Panel.Init(
                i + 1,
                Mathf.CeilToInt(PlayersCount * m_EntryCost * PrizePool[i]),
                PrizePoolPanelOffsetY * i,
                PrizePoolPage.content);
        }

        TournamentPlayerCountText.text = PlayersCount.ToString();
        // Minutes and seconds are both zero-padded to two digits, so the text always has the form
        // mm:ss for times under 100 minutes.
        TournamentDurationText.text = TimeMinutes + ":" + TimeSeconds;
        TournamentEntryCostText.text = m_EntryCost.ToString();
    }
    // -------------------------------------------------------------------- //
    // --------------------------------------------------------------------  //
    // --------------------------------------------------------------------  //
    public void OnPlayButtonClick() {
        // Goes straight to the Slot1 scene, unlike the two slot handlers below, which route
        // through the asset bundle loader.
        m_Audio.PlayOneShot(ButtonClick);
        // --------------------------------------------------------------------  //
        int Credits = m_Credits - m_EntryCost;
        // The new balance is the cached balance minus the entry cost, for example 1000 credits and
        // a cost of 250 save 750; the flag and the balance are both written before LoadScene.
        ObscuredPrefs.SetBool("IsTournamentActive", true);
        ObscuredPrefs.Save();

        UserManager.Instance.SaveUserStates(Credits);
        // --------------------------------------------------------------------  //
        SceneManager.LoadScene("Slot1");
    }

    /// <summary>
    /// Applies the same entry-cost deduction and flag as OnPlayButtonClick. It then hands Slot1's
    /// bundle store, bundle name and scene name to UserManager before opening
    /// LoadingAssetBundleScene.
    /// </summary>
    public void OnSlot1PlayButtonClick()
    {
        m_Audio.PlayOneShot(ButtonClick);
        // --------------------------------------------------------------------  //
        int Credits = m_Credits - m_EntryCost;
        ObscuredPrefs.SetBool("IsTournamentActive", true);
        ObscuredPrefs.Save();

        UserManager.Instance.SaveUserStates(Credits);

        UserManager.Instance.AssetBundleStore       = LobbyController.AssetBundleStore;
        UserManager.Instance.LoadAssetBundleName    = LobbyController.Slot1_AssetBundleName;
        UserManager.Instance.LoadSceneName          = LobbyController.Slot1_SceneName;
        // --------------------------------------------------------------------  //
        SceneManager.LoadScene("LoadingAssetBundleScene");
    }

    /// <summary>
    /// Identical to OnSlot1PlayButtonClick except that the Slot2 bundle and scene names are handed
    /// over.
    /// </summary>
    public void OnSlot2PlayButtonClick()
    {
        m_Audio.PlayOneShot(ButtonClick);
        // --------------------------------------------------------------------  //
        int Credits = m_Credits - m_EntryCost;
        ObscuredPrefs.SetBool("IsTournamentActive", true);
        ObscuredPrefs.Save();

        UserManager.Instance.SaveUserStates(Credits);
        // --------------------------------------------------------------------  //
        UserManager.Instance.AssetBundleStore = LobbyController.AssetBundleStore;
        UserManager.Instance.LoadAssetBundleName = LobbyController.Slot2_AssetBundleName;
        UserManager.Instance.LoadSceneName = LobbyController.Slot2_SceneName;
        // --------------------------------------------------------------------  //
        SceneManager.LoadScene("LoadingAssetBundleScene");
    }

    /// <summary>
    /// Plays the close sound, then waits ExitTimeout seconds (1 by default) before loading
    /// TournamentsMenu, so the clip is not cut off by the scene change.
    /// </summary>
    public void OnExitButtonCkick()
    {
        m_Audio.PlayOneShot(BackClose);
        // --------------------------------------------------------------------  //
        StartCoroutine(DelayAction(ExitTimeout, delegate ()
        {
            SceneManager.LoadScene("TournamentsMenu");
        }));
        // --------------------------------------------------------------------  //
    }
    // --------------------------------------------------------------------  //
    private IEnumerator DelayAction(float _DeltaTime, Action _Callback)
    {
        // WaitForSeconds counts scaled time, so a lower Time.timeScale lengthens the delay; the
        // callback never runs if this object is destroyed or disabled before the wait ends.
        yield return new WaitForSeconds(_DeltaTime);
        _Callback();
    }
    // --------------------------------------------------------------------  //
}
