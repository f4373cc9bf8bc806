/*
 * Runs the lobby menu: switching among the slots, leaderboard, tournament history, tournament
 * select, favorites and debug panels, the selected-slot display, credits, slot unlocking and slot
 * launching. Start calls MenuControllerStart, which passes this controller to each sub-controller,
 * opens panel 0 and clears the selection. Launching a slot copies its parameters into
 * UserManager.Instance and switches to LoadingAssetBundleScene, the same handoff
 * LobbyControllerScript uses. Credits are read from ObscuredPrefs under "Credits", saved through
 * UserManager.SaveUserStates and shown by AnimationCredits.
 */
using UnityEngine;
using UnityEngine.UI;

using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using CodeStage.AntiCheat.ObscuredTypes;
using CurvedUI;

using Fyber;


public class MenuControllerScript : MonoBehaviour
{
	public bool ShowDebugPanel;

    public LobbyControllerScript LobbyController;

	public Button SlotsButton;
	public Button LeaderboardButton;
	public Button TournamentsHistoryButton;
	public Button DebugButton;
    public Button FavoritesButton;

	public GameObject AvatarObject;
	public Button LoginFacebookButton;

	public Transform SlotsRootObject;
	public Transform LeaderboardRootObject;
	public Transform TournamentsHistoryRootObject;
	public Transform TournamentSelectRootObject;
	public Transform NeedLoginFacebookRootObject;
	public Transform NeedInternelConnectionPanel;
	public Transform DebugRootObject;
    public Transform FavoritesgRootObject;

    public BuildPreviewImageScript SlotsController;
	public LeaderboardScript LeaderboardController;
	public TournamentHistoryControllerScript TournamentHistoryController;
	public TournamentControllerScript TournamentSelectController;
    public MoreCreditsControllerScript MoreCreditsController;
    public FavoritesControllerScript FavoritesController;
    public AnimationScore AnimationCredits;
    public UpdateControllerScript UpdateController;
	
	public DebugControllerScript DebugController;

	public Text SelectedSlotText;
	public Image SelectedSlotImage;

    public Text SelectedSlotFavoritesText;
    public Image SelectedSlotFavoritesImage;

    public Text SelectedSlotInTournamentText;
    public Image SelectedSlotInTournamentImage;

    public Button PlayButton;
	public Button TournamentPlayButton;
	public Button UnlockButton;
	public Text UnlockText;
    public Button PlayFavoritesButton;
    public Button TournamentFavoritesPlayButton;

    public SlotStoreFileRec SelectedSlotInfo;
	PreviewImageScript SelectedPreviewImage;

	public Image AvatarImage;
	public Text AvatarText;

	public Image SlotsMarkImage;
	public Image LeaderboardMarkImage;
	public Image TournamentsHistoryMarkImage;
	public Image DebugMarkImage;
    public Image FavoritesMarkImage;

    public AudioClip SoundButtonClick;
    public AudioClip SoundMoney;

    public CurvedUISettings UISettings;
    public UnityEngine.Camera MainCamera;

    public GameObject DarkPanel;
    public GameObject NotEnoughCreditsPanel;
    public Image PanelMessage;

    /// <summary>
    /// Starts at -1 until the first SetActivePanel call, and afterwards holds 0 to 4 or 100.
    /// </summary>
    [HideInInspector]
    public int LastShowPanelIndex;

    void Start()
        {
        SetCurvedCanvas();

        MenuControllerStart();
        }

    /// <summary>
    /// Its visible effect is passing this menu to UpdateController, which must happen before
    /// MenuControllerStart ends with UpdateController.CheckVersion.
    /// </summary>
    private void SetCurvedCanvas()
        {
        bool IsTablet = false;
        if (ZalsaNia.Ads.Instance != null)
            {
            IsTablet = ZalsaNia.Ads.Instance.Banner.IsTablet();
            }
        
        UpdateController.InitUpdateController(this);
        }

    public void MenuControllerStart()
        {
        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = 10;

    	LastShowPanelIndex = -1;

		// A zero change with no animation and no save just puts the stored credit count on screen.
		AddCredits(0, false, false);

    	UserManager.Instance.CheckInternetConnection();
            

    	UserManager.Instance.SaveUserStates(ObscuredPrefs.GetInt("Credits"));
		SelectedPreviewImage = null;
        
		DebugButton.gameObject.SetActive(ShowDebugPanel);
        NotEnoughCreditsPanel.SetActive(false);

        // Offline, the login button is hidden and the avatar shown whatever the Facebook state.
        if (UserManager.Instance.InternetExists)
        	{
            LoginFacebookButton.gameObject.SetActive(!FB.IsLoggedIn);
    		AvatarObject.SetActive(FB.IsLoggedIn);
        	}
        else
        	{
			LoginFacebookButton.gameObject.SetActive(false);
			AvatarObject.SetActive(true);
			}

		// The local slot data has to load before SetActivePanel(0) below, which reads
		// StoreSlotList.Count.
		SlotsController.InitBuildPreviewImage(this);
		SlotsController.LoadLocalGameData();
		SlotsController.BuildIcon(SlotsController.ContentParent, false);        

        FavoritesController.InitBuildPreviewImage(this);
    
    	MoreCreditsController.InitMoreCreditsController(this);
    	LeaderboardController.InitLeaderboardController(this);
    		
		// The menu opens on the slots panel with no selection. A null slot skips the click sound
		// in OnSlotClick.
		SetActivePanel(0);
		OnSlotClick(null, null);

		RefreshFacebookAvatar();
		DebugController.DebugControllerInit(this);

        PanelMessage.gameObject.SetActive(false);

        // Each reward plays the money sound and adds its value with animation and a save. The cast
        // truncates, so 12.9 adds 12. OnDisable stops this detection.
        if (ZalsaNia.Ads.Instance != null)
            ZalsaNia.Ads.Instance.Rewards.StartRewardDetection((double Value)=> 
                {
                AudioSource.PlayClipAtPoint(SoundMoney, transform.position);

                AddCredits((int) Value, true, true);
                });

        UpdateController.CheckVersion();
		}

    void OnDisable()
        {
        if (ZalsaNia.Ads.Instance != null)
            ZalsaNia.Ads.Instance.Rewards.StopRewardDetection();
        }

    /// <summary>
    /// Panel indexes: 0 slots, 1 leaderboard, 2 tournament history, 3 tournament select, 4
    /// favorites, 100 debug.
    /// </summary>
    public void SlotsButtonPressed()
    	{
    	SetActivePanel(0);
    	}

	public void LeaderboardButtonPressed()
    	{
    	SetActivePanel(1);
    	}

	public void TournamentsHistoryButtonPressed()
    	{
    	SetActivePanel(2);
    	}

    public void TournamentSelectButtonPressed()
        {
        SetActivePanel(3);
        }

	public void DebugButtonPressed()
    	{
    	SetActivePanel(100);
    	}

    public void FavoritesButtonPressed()
        {
        // A selected slot that is not in the favorites list is cleared, so the favorites panel
        // never shows a slot that is not listed there.
        if (SelectedSlotInfo != null)
            {
            if (!FavoritesController.FindedSlotInFavoritesList(SelectedSlotInfo.PackName))
                {
                OnSlotClick(null, null);
                }
            }

        SetActivePanel(4);
        }

    /// <summary>
    /// Each root is shown only for its own index, with gates: the leaderboard needs internet, and
    /// history and select need a Facebook login. Example: index 2, offline and logged out shows
    /// only the connection panel; index 2, online and logged out shows the Facebook-login panel.
    /// Index 3 lights no mark image.
    /// </summary>
    private void SetActivePanel(int IndexPanel)
    	{
        LastShowPanelIndex = IndexPanel;

    	SlotsRootObject.gameObject.SetActive(IndexPanel == 0);
    	LeaderboardRootObject.gameObject.SetActive(IndexPanel == 1 && UserManager.Instance.InternetExists);
    	TournamentsHistoryRootObject.gameObject.SetActive(IndexPanel == 2 && FB.IsLoggedIn);
		TournamentSelectRootObject.gameObject.SetActive(IndexPanel == 3 && FB.IsLoggedIn);
        NeedLoginFacebookRootObject.gameObject.SetActive((IndexPanel == 2 || IndexPanel == 3) && !FB.IsLoggedIn && UserManager.Instance.InternetExists);
        NeedInternelConnectionPanel.gameObject.SetActive((IndexPanel == 1 || ((IndexPanel == 2 || IndexPanel == 3) && !FB.IsLoggedIn)) && !UserManager.Instance.InternetExists);
		DebugRootObject.gameObject.SetActive(IndexPanel == 100);
        FavoritesgRootObject.gameObject.SetActive(IndexPanel == 4);

    	SlotsMarkImage.gameObject.SetActive(IndexPanel == 0);
    	LeaderboardMarkImage.gameObject.SetActive(IndexPanel == 1);
		TournamentsHistoryMarkImage.gameObject.SetActive(IndexPanel == 2);
		DebugMarkImage.gameObject.SetActive(IndexPanel == 100);
        FavoritesMarkImage.gameObject.SetActive(IndexPanel == 4);

		// Runs after the assignment above, so this overrides it: an offline slots panel with no
		// store slots also shows the connection panel.
		if (IndexPanel == 0 && !UserManager.Instance.InternetExists && SlotsController.StoreSlotList.Count == 0)
			NeedInternelConnectionPanel.gameObject.SetActive(true);

		
		// Content is rebuilt on every switch to panels 1 to 4, after their visibility is set.
		if (IndexPanel == 1)
			LeaderboardController.LeaderboardBuild();
		
		if (IndexPanel == 2)
			TournamentHistoryController.TournamentHistoryControllerInit(this);

		if (IndexPanel == 3)
			TournamentSelectController.BuildTournaments(this);

        if (IndexPanel == 4)
            FavoritesController.BuildIcon();
    	}

	/// <summary>
	/// A null SlotInfo clears the selection. SelectedPreviewImage is kept for UnlockSlot, which
	/// refreshes that icon after unlocking.
	/// </summary>
	public void OnSlotClick(PreviewImageScript PreviewImage, SlotStoreFileRec SlotInfo)
		{
		SelectedPreviewImage = PreviewImage;
		SelectedSlotInfo = SlotInfo;

		SelectedSlotImage.gameObject.SetActive(SelectedSlotInfo != null);
        SelectedSlotFavoritesImage.gameObject.SetActive(SelectedSlotInfo != null);

		// One selection drives three displays: slots, favorites and tournament. The tournament
		// image reuses the slots sprite rather than doing a second lookup.
		if (SlotInfo != null)
			{
			SelectedSlotText.text = SlotInfo.Caption;
            SelectedSlotImage.sprite = SlotsController.FindIconImageInPreviewImageList(SlotInfo.Name);

            SelectedSlotFavoritesText.text = SlotInfo.Caption;
            SelectedSlotFavoritesImage.sprite = SlotsController.FindIconImageInPreviewImageList(SlotInfo.Name);

            SelectedSlotInTournamentText.text = SlotInfo.Caption;
            SelectedSlotInTournamentImage.sprite = SelectedSlotImage.sprite;

            // The caption sits at x 178 beside a visible icon, and at x 40 in the no-selection
            // branch where the icons are hidden.
            SelectedSlotText.GetComponent<RectTransform>().anchoredPosition = new Vector2(178, 0);
            SelectedSlotFavoritesText.GetComponent<RectTransform>().anchoredPosition = new Vector2(178, 0);
            SelectedSlotInTournamentText.GetComponent<RectTransform>().anchoredPosition = new Vector2(178, 0);

			// Play buttons appear only for opened slots. A locked slot shows UnlockButton when
			// CanOpenLockObjectInSlot allows it, and otherwise UnlockText.
			PlayButton.gameObject.SetActive(SlotInfo.IsOpenedSlot);
			TournamentPlayButton.gameObject.SetActive(SlotInfo.IsOpenedSlot);
            PlayFavoritesButton.gameObject.SetActive(SlotInfo.IsOpenedSlot);
            TournamentFavoritesPlayButton.gameObject.SetActive(SlotInfo.IsOpenedSlot);

            bool CanUnlock = SlotsController.CanOpenLockObjectInSlot(SlotInfo);
			UnlockButton.gameObject.SetActive(!SlotInfo.IsOpenedSlot && CanUnlock);
			UnlockText.gameObject.SetActive(!SlotInfo.IsOpenedSlot && !CanUnlock);

			PlaySoundButtonClick();

			// For an opened slot the "On" buttons show when it is already a favorite and the "Off"
			// buttons when it is not. A locked slot hides both pairs.
			if (SlotInfo.IsOpenedSlot)
				{
                bool NeedFavoritesOn = FavoritesController.FindedSlotInFavoritesList(SlotInfo.PackName);

				SlotsController.FavoritesOffButton.gameObject.SetActive(!NeedFavoritesOn);
				SlotsController.FavoritesOnButton.gameObject.SetActive(NeedFavoritesOn);

                SlotsController.FavoritesOffFavoriteButton.gameObject.SetActive(!NeedFavoritesOn);
                SlotsController.FavoritesOnFavoriteButton.gameObject.SetActive(NeedFavoritesOn);
                }
			else
				{
				SlotsController.FavoritesOffButton.gameObject.SetActive(false);
				SlotsController.FavoritesOnButton.gameObject.SetActive(false);

                SlotsController.FavoritesOffFavoriteButton.gameObject.SetActive(false);
                SlotsController.FavoritesOnFavoriteButton.gameObject.SetActive(false);
                }
			}
		else
			{
			SelectedPreviewImage = null;
			SelectedSlotText.text = "SELECT ONE SLOT";
			SelectedSlotImage.sprite = null;

            // The favorites placeholder text tells an empty favorites list apart from one with no
            // selection.
            if (FavoritesController.FavoritesSlotList.Count != 0)
                SelectedSlotFavoritesText.text = "SELECT ONE SLOT";
            else
                SelectedSlotFavoritesText.text = "FAVORITES EMPTY";

            SelectedSlotFavoritesImage.sprite = null;

            SelectedSlotInTournamentText.text = "SELECT ONE SLOT";
            SelectedSlotInTournamentImage.sprite = null;

            SelectedSlotText.GetComponent<RectTransform>().anchoredPosition = new Vector2(40, 0);
            SelectedSlotInTournamentText.GetComponent<RectTransform>().anchoredPosition = new Vector2(40, 0);
            SelectedSlotFavoritesText.GetComponent<RectTransform>().anchoredPosition = new Vector2(40, 0);

            PlayButton.gameObject.SetActive(false);
			TournamentPlayButton.gameObject.SetActive(false);
			UnlockButton.gameObject.SetActive(false);
			UnlockText.gameObject.SetActive(false);
            PlayFavoritesButton.gameObject.SetActive(false);
            TournamentFavoritesPlayButton.gameObject.SetActive(false);

            SlotsController.FavoritesOffButton.gameObject.SetActive(false);
            SlotsController.FavoritesOnButton.gameObject.SetActive(false);

            SlotsController.FavoritesOffFavoriteButton.gameObject.SetActive(false);
            SlotsController.FavoritesOnFavoriteButton.gameObject.SetActive(false);
			}
		}

    /// <summary>
    /// The ads flag stays off during the fetch and is restored in the callback. A null or destroyed
    /// sprite fails the Unity object test, so the old avatar stays.
    /// </summary>
    public void RefreshFacebookAvatar()
    	{
    	LobbyController.m_CanShowStartAppAds = false;
		AvatarText.text = UserManager.Instance.GetName();
		
    	UserManager.Instance.GetFBAvatar(UserManager.Instance.GetFBId(), (Avatar) =>
    		{
    		if (Avatar)
    			AvatarImage.sprite = Avatar;
    		
			LobbyController.m_CanShowStartAppAds = true;
    		}, 210);
   		}
	
	
    /// <summary>
    /// A negative Value spends credits. The new total is shown even when NeedSave is false.
    /// Example: 500 stored and AddCredits(-200, true, true) saves and animates 300.
    /// </summary>
    public void AddCredits(int Value, bool WithAnimation, bool NeedSave = true)
    	{
    	int Credits = ObscuredPrefs.GetInt("Credits");

    	Credits = Credits + Value;
    	if (NeedSave) UserManager.Instance.SaveUserStates(Credits);

        AnimationCredits.SetScore(Credits, WithAnimation);
   		}
	
    /// <summary>
    /// Needs a non-empty store URL and a selection. Zero or negative credits show
    /// NotEnoughCreditsPanel instead, so 0 is blocked and 1 launches.
    /// </summary>
    public void RunSlot()
    	{
        if (SlotsController.AssetBundleStore != string.Empty && SelectedSlotInfo != null)
            {
            int Credits = ObscuredPrefs.GetInt("Credits");
            if (Credits <= 0)
                {
                NotEnoughCreditsPanel.SetActive(true);
                return;
                }

			LobbyController.m_CanShowStartAppAds = false;

			ObscuredPrefs.SetBool("IsTournamentActive", false);
			ObscuredPrefs.Save();
            UserManager.Instance.AssetBundleStore = SlotsController.AssetBundleStore;

            // The slot's parameters go into UserManager before the scene switch, because the
            // loader and the slot scene read them from there.
            UserManager.Instance.LoadAssetBundleName = SelectedSlotInfo.PackName;
            UserManager.Instance.LoadSceneName = SelectedSlotInfo.SceneName;
            UserManager.Instance.SlotSpinRandMin = SelectedSlotInfo.SpinRandMin;
            UserManager.Instance.SlotSpinRandMax = SelectedSlotInfo.SpinRandMax;
            UserManager.Instance.MaxLines = SelectedSlotInfo.MaxLines;
            UserManager.Instance.SlotChanceGetScatterInBonusGame = SelectedSlotInfo.ChanceScatterInBonus;

            SceneManager.LoadScene("LoadingAssetBundleScene");
            }
        else
        	Debug.Log("AssetBundleStore is null OR SelectedSlotInfo is null");
   		}

    /// <summary>
    /// The entry-cost check and deduction are skipped on a replay. Example: 1000 credits with a
    /// cost of 250 saves 750, while a replay saves 1000 unchanged.
    /// </summary>
    public void RunSlotInTournament(bool IsReplay)
    	{
        if (SlotsController.AssetBundleStore != string.Empty && SelectedSlotInfo != null)
            {
            int Credits = ObscuredPrefs.GetInt("Credits");

            if (Credits < UserManager.Instance.GetCurrentTournamentEntryCost() && !IsReplay)
                {
                ShowPanelMessage();
                return;
                }

			LobbyController.m_CanShowStartAppAds = false;

            if (!IsReplay)
                {
                Credits = Credits - UserManager.Instance.GetCurrentTournamentEntryCost();
                if (Credits < 0)
                    {
                    Credits = 0;
                    }
                }

			// Credits are saved before IsTournamentActive is set and the scene changes, so the
			// entry fee is recorded first.
			UserManager.Instance.SaveUserStates(Credits);
			
			ObscuredPrefs.SetBool("IsTournamentActive", true);
			ObscuredPrefs.Save();
			UserManager.Instance.AssetBundleStore = SlotsController.AssetBundleStore;

            UserManager.Instance.LoadAssetBundleName = SelectedSlotInfo.PackName;
            UserManager.Instance.LoadSceneName = SelectedSlotInfo.SceneName;
            UserManager.Instance.SlotSpinRandMin = SelectedSlotInfo.SpinRandMin;
            UserManager.Instance.SlotSpinRandMax = SelectedSlotInfo.SpinRandMax;
            UserManager.Instance.MaxLines = SelectedSlotInfo.MaxLines;
            UserManager.Instance.SlotChanceGetScatterInBonusGame = SelectedSlotInfo.ChanceScatterInBonus;

            SceneManager.LoadScene("LoadingAssetBundleScene");
            }
        else
        	Debug.Log("AssetBundleStore is null OR SelectedSlotInfo is null");
   		}
	
	
	/// <summary>
	/// Needs a store URL and a selection. Credits below OpenSlotCredits show PanelMessage. Example:
	/// 1000 credits and a cost of 400 leave 600 once the save callback runs.
	/// </summary>
	public void UnlockSlot()
		{
        if (SlotsController.AssetBundleStore != string.Empty && SelectedSlotInfo != null)
            {
            int Credits = ObscuredPrefs.GetInt("Credits");

            if (Credits >= SelectedSlotInfo.OpenSlotCredits)
                {
                // The unlock runs in the server save callback; credits are deducted there whatever
                // IsSuccesSave holds.
                // The slot and its icon are kept from the press, as the selection may change
                // before the save answers.
                SlotStoreFileRec SlotInfo = SelectedSlotInfo;
                PreviewImageScript PreviewImage = SelectedPreviewImage;
                SlotsController.SaveStoreListToServer(SlotInfo.PackName, (bool IsSuccesSave)=>
                	{
                	SlotInfo.IsOpenedSlot = true;
    			
    				AddCredits(-SlotInfo.OpenSlotCredits, true, true);
    				PreviewImage.SetVisibleControls();
                
                	AudioSource.PlayClipAtPoint(SoundMoney, transform.position);
                
                	// Refreshes the display with whatever is selected when the save answers, not
                	// with the captured slot.
                	OnSlotClick(SelectedPreviewImage, SelectedSlotInfo);

					// Copies UserManager's OpenedSlotList string into ObscuredPrefs after the
					// unlock.
					ObscuredPrefs.SetString("OpenedSlotList", UserManager.Instance.OpenedSlotList);
					ObscuredPrefs.Save();
                    });
					
                }
            else
                {
                ShowPanelMessage();
                }
            }
		}

    public void PlaySoundButtonClick()
    	{
        AudioSource.PlayClipAtPoint(SoundButtonClick, transform.position);
   		}

    /// <summary>
    /// DarkPanel covers the menu until the login callback. Success reloads the Loading scene, and
    /// failure only restores the panel and the ads flag. Passing true lets CallFBInit initialise
    /// the SDK if needed.
    /// </summary>
    public void LoginToFacebookPressed()
    	{
    	LobbyController.m_CanShowStartAppAds = false;

        DarkPanel.SetActive(true);
        LobbyController.m_LoginManager.CallFBInit(
			(bool IsFBLoggedIn)=>
				{
				LobbyController.m_CanShowStartAppAds = true;

				DarkPanel.SetActive(false);
				
				if (IsFBLoggedIn)
					SceneManager.LoadScene("Loading");

				}, true);
   		}

	/// <summary>
	/// Reloading the Loading scene retries the whole startup, including the connection check.
	/// </summary>
	public void InetTryAgainButtonPressed()
    	{
		SceneManager.LoadScene("Loading");
   		}

    /// <summary>
    /// Shared by tournament entry and slot unlock when credits fall short. HidePanelButtonPressed
    /// closes it.
    /// </summary>
    public void ShowPanelMessage()
        {
        PanelMessage.gameObject.SetActive(true);
        }

    public void HidePanelButtonPressed()
        {
        PanelMessage.gameObject.SetActive(false);
        }

    public void NotEnoughCreditsPanelHide()
        {
        NotEnoughCreditsPanel.SetActive(false);
        }
	}
