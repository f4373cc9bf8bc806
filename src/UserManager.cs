/*
 * Holds the player's session state for a slot game in one persistent Unity object. This covers
 * account identity, version-update texts, the local credit balance, the reward day and the
 * tournament configuration. UpdateInformation chains four GameSparks calls in order: account
 * details, the "Slot" property, the entry-time event and the "Tournaments" property. It reports
 * the combined outcome once through its callback. Getters such as GetTournamentTime and
 * GetTournamentData then read what it stored. Credits and win sum live in ObscuredPrefs and are
 * mirrored to the server by SaveUserStates. Other helpers count pending notifications, cache
 * Facebook avatars and probe connectivity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Core;
using Facebook.Unity;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Net;
using System.IO;



/// <summary>
/// Fields that UpdateInformation fills (versions, update texts, tournament settings) keep their
/// previous or default values until its request chain reaches the step that sets them.
/// </summary>
public class UserManager : MonoBehaviour {
	public string SlotUpdateUrl = string.Empty;
	public string ImageUpdateRecommendedUrl = string.Empty;
	public string ImageUpdateRequiredUrl = string.Empty;
	public string AssetBundleStore;
	public string LoadAssetBundleName;
	public string LoadSceneName;
	public string RequiredMinVersion;
	public string RecommendedMinVersion;
	public string UpdateRecommendedText = string.Empty;
	public string UpdateRequiredText = string.Empty;
	public int AdsBonusVideoRewardCredits = 250;
	public bool UserIsLock;
	public bool InternetExists;
	public bool FailedLoadedAssets;
	public bool UpdateMessageShowed;

	private static UserManager _instance;
	private bool m_IsGSLoggedIn;
	private int m_CancelFBConnectCount;
	/// <summary>
	/// IsNeedFBConnect stays true until SetNeedFBConnect(false) has been called this many times
	/// without a reset.
	/// </summary>
	private int MaxCancelFBConnectCount = 2;
	private string m_UserID;
	private string m_UserName;
	private string m_UserFBId;
	/// <summary>
	/// Keyed by Facebook id and filled only by downloads that finished without a WWW error, so
	/// failed avatars are fetched again next time.
	/// </summary>
	private Dictionary<string, Sprite> m_CasheAvatars = new Dictionary<string, Sprite>();
	private string m_CurrentTournamentType;
	private CCurrentTournamentData m_CurrentTournament;
	private string m_PreviorsScene;
	private int m_TournamentGroupID;
	private int m_BetIndex;
	private int m_WinSum;

	public int SlotSpinRandMin = 5;
	public int SlotSpinRandMax = 15;
	public int SlotChanceGetScatterInBonusGame = 20;
	public int MaxLines = 15;

	/// <summary>
	/// Keyed by tournament short code and rebuilt from the "Tournaments" property on each
	/// successful UpdateInformation.
	/// </summary>
	private Dictionary<string, CTournamentData> m_TournamentsData = new Dictionary<string, CTournamentData>();
	private int m_TournamentSpinCount;
	/// <summary>
	/// Tournament and connect times are stored as received and multiplied by MsecInSec before being
	/// compared with server timestamps.
	/// </summary>
	private int m_TournamentTime;
	private int m_TournamentConnectTime;
	private int m_CurrentTournamentEntryCost = 100;
	private int m_CurrentTournamentBet = 10;
	private int m_RewardDay = 1;
	private int m_LinesCount = 15;

    public int m_InterstitialIndex = -1;
    public int m_BannerIndex = 0;
    public int m_VideoIndex = 0;


    [HideInInspector]
    public string OpenedSlotList;
    [HideInInspector]
    public bool AllowOpenAnySlot;
    [HideInInspector]
    public int UISettingsIndex = -1;
    [HideInInspector]
    public float LoadingAndroidProc;
    [HideInInspector]
    public float LoadingAssetProc;
    [HideInInspector]
    public float LoadingSceneProc;

	private int MsecInSec = 1000;

	public UnityEngine.UI.Text DebugText;


	/// <summary>
	/// Static, so once any UserManager is destroyed, Instance returns null for the rest of the run.
	/// </summary>
	static bool applicationIsQuitting = false;
	static System.Object _lock = new System.Object();
	/// <summary>
	/// Lazily resolves the instance under a lock. It reuses the first scene object found, logs an
	/// error and returns it if several exist, or creates a new DontDestroyOnLoad object if none
	/// exists.
	/// </summary>
	public static UserManager Instance
	{
		get
		{
			if (applicationIsQuitting)
			{
				Debug.LogWarning("[Singleton] Instance '" + typeof(UserManager) +
				               "' already destroyed on application quit." +
				               " Won't create again - returning null.");
				return null;
			}
			
			lock(_lock)
			{
				if (_instance == null)
				{
					_instance = (UserManager)FindObjectOfType(typeof(UserManager));
					
					if (FindObjectsOfType(typeof(UserManager)).Length > 1)
					{
						Debug.LogError("[Singleton] Something went really wrong " +
						               " - there should never be more than 1 singleton!" +
						               " Reopening the scene might fix it.");
						return _instance;
					}
					
					if (_instance == null)
					{
						GameObject singleton = new GameObject();
						_instance = singleton.AddComponent<UserManager>();
						singleton.name = "(singleton) " + typeof(UserManager).ToString();
						
						DontDestroyOnLoad(singleton);
						
						Debug.Log("[Singleton] An instance of " + typeof(UserManager) +
						          " is needed in the scene, so '" + singleton +
						          "' was created with DontDestroyOnLoad.");
					}
					else
					{
						Debug.Log("[Singleton] Using instance already created: " +
						          _instance.gameObject.name);
					}
				}
				
				return _instance;
			}
		}
	}
	/// <summary>
	/// Sets the quitting flag on any destruction, not only at application exit, which permanently
	/// disables Instance.
	/// </summary>
	public void OnDestroy() {
		applicationIsQuitting = true;
	}

	/// Singleton

	public void UpdateInformation(System.Action<bool> _Callback){
        // Cleared first so a lock from an earlier call does not persist. Only a matching server
        // state with IsLock true sets it again.
        UserIsLock=false;
		// Each nested request runs only after the previous one succeeds. Any error reports false
		// and stops the chain, so the callback fires exactly once per call.
		new AccountDetailsRequest().Send((response) => {
			if(response.HasErrors){
                _Callback.Invoke(false);
                return;
			}
			new GetPropertyRequest().SetPropertyShortCode("Slot").Send((PropertyResponse) => {
				if(PropertyResponse.HasErrors){
                    _Callback.Invoke(false);
                    return;
				}
				string BundleID = Application.bundleIdentifier;
				GSData GSFullProperty = PropertyResponse.Property;
				// Settings for this app's bundle identifier take priority, with the "Default"
				// block as fallback.
				GSData GSGeneralProperty = GSFullProperty.ContainsKey(BundleID)? GSFullProperty.GetGSData(BundleID):GSFullProperty.GetGSData("Default");
				
				RequiredMinVersion = GSGeneralProperty.GetString("RequiredMinVersion");
				RecommendedMinVersion = GSGeneralProperty.GetString("RecommendedMinVersion");
				UpdateRequiredText = GSGeneralProperty.GetString("UpdateRequiredText");
				UpdateRecommendedText = GSGeneralProperty.GetString("UpdateRecommendedText");

				m_UserID = response.UserId;
				m_UserName = response.DisplayName;
				if(FB.IsLoggedIn){
					m_UserFBId = response.ExternalIds.GetString("FB");
				}
				else{
					m_UserFBId = null;
				}
				// The key must be set before the ObscuredPrefs reads below so stored values
				// decrypt with it.
				ObscuredPrefs.CryptoKey = CSlotMachineBase.AntiCheatCryptoKey;


				m_BetIndex = 0;
                m_WinSum = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("WinSum")?CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("WinSum"):0;
				int Credits = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Credits");

				int NewCredits = 0;
                int NewBetIndex = 0;
                int NewWinSum = 0;


                // Only state entries whose AppID equals this bundle identifier are used. If
                // several match, the last one wins. A locked state forces its credits to 0.
                if (response.ScriptData!=null&&response.ScriptData.ContainsKey("States"))
                {
                    List<GSData> StatesLists = response.ScriptData.GetGSDataList("States");
                    for (int i=0;i<StatesLists.Count;i++)
                    {
                        GSData States = StatesLists[i];
                        string AppID = States.GetString("AppID");
                        if (AppID!=BundleID)
                        {
                            continue;
                        }    
                        NewCredits = States.GetInt("Credits").Value;
                        NewBetIndex = 0;
                        NewWinSum = States.GetInt("WinSum").Value;
                        if (States.GetBoolean("IsLock") == true)
                        {
                            NewCredits = 0;
                            UserIsLock = true;
                        }
                        Debug.Log("UserIsLock=" +UserIsLock);
                      
                    }             
                    
                }

                // Server values replace local ones only when local credits are exactly 1000 and
                // the server reports nonzero credits. For example, local 1000 and server 5400
                // stores 5400, while local 1200 keeps 1200. A locked account has server credits of
                // 0, so nothing is copied.
                if (Credits == 1000 && NewCredits!=0)
                {
                    Debug.Log("Set credits SERVER value:" + NewCredits);
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Credits", NewCredits);
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("BetIndex", NewBetIndex);
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("WinSum", NewWinSum);
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
                }


				new LogEventRequest().SetEventKey("USER_ENTRY_GET_TIME").Send((RewardDayResponse) => {
					if(RewardDayResponse.HasErrors){
                        _Callback.Invoke(false);
                        return;
					}
                    // When the key is missing, m_RewardDay keeps its earlier value (initially 1).
                    if (RewardDayResponse.ScriptData!=null && RewardDayResponse.ScriptData.ContainsKey("UserDayCount"))
                        m_RewardDay = RewardDayResponse.ScriptData.GetInt("UserDayCount").Value;

                    

					new GetPropertyRequest().SetPropertyShortCode("Tournaments").Send((TournamentsPropertyResponse) => {
						if(TournamentsPropertyResponse.HasErrors){
                            _Callback.Invoke(false);
                            return;
						}
						GSData TournamentsFullProperty = TournamentsPropertyResponse.Property;
						SetTournamentSpunCount(TournamentsFullProperty.GetInt("TM_SpinCount").Value);
						SetTournamentTime(TournamentsFullProperty.GetInt("TM_Time").Value);
						SetTournamentConnectTime(TournamentsFullProperty.GetInt("TM_ConnectTime").Value);
						List<GSData> TournamentsList = TournamentsFullProperty.GetGSDataList("TM_List");
                        // Cleared before refilling because AddTournamentData uses Dictionary.Add,
                        // which throws on a short code already present. A duplicate inside TM_List
                        // still throws.
                        ClearTournamentData();
						for(int i = 0; i < TournamentsList.Count; i++){
							GSData TournamentItem = TournamentsList[i];
							bool TMActive = TournamentsList[i].GetBoolean("Active").Value;
							string TMShortCode = TournamentItem.GetString("ShortCode");
							int TMPlayersCount = TournamentItem.GetInt("PlayersCount").Value;
							string TMName = TournamentItem.GetString("Name");
							string TMDescription = TournamentItem.GetString("Description");
							CTournamentData TournamentData = new CTournamentData(TMShortCode, TMPlayersCount, TournamentItem.GetFloatList("PrizePoolPercent"), TMName, TMDescription);
							AddTournamentData(TMShortCode, TournamentData);
						}
                       // Success is reported only after all four requests have been processed.
                       _Callback.Invoke(true);
					});
					
				});
                
			});

		});

	}
	/// <summary>
	/// Counts matches whose prize is not yet taken and whose play window has passed. With TM_Time
	/// 300 and TM_ConnectTime 60, the window is 360000. A match that started 400000 before SrvTime
	/// counts, while one 200000 before is skipped. Without a Facebook login the result is 0.
	/// </summary>
	public void GetTornamentNotificationsCount(System.Action<int> _Callback){
		if( ! IsFBLoggedIn()){
			_Callback.Invoke(0);
			return;
		}

		new LogEventRequest().SetEventKey("USER_MATCH_GET_DATA").Send((response) => {
			if(response.HasErrors){
				_Callback.Invoke(0);
				return;
			}
			GSData ScriptData = response.ScriptData;
			// A response lacking either key counts as no notifications rather than an error.
			if(!ScriptData.ContainsKey("Matches") || !ScriptData.ContainsKey("SrvTime")){
				_Callback.Invoke(0);
				return;
			}
			
			int NotificationCount = 0;
			// Reads the times through Instance, so they reflect the last successful
			// UpdateInformation.
			int TournamentTime = Instance.GetTournamentTime() * MsecInSec;
			int TournamentConnectTime = Instance.GetTournamentConnectTime() * MsecInSec;
			long TimeOnServer = ScriptData.GetLong("SrvTime").Value;
			List<GSData> TMMatchLogs = ScriptData.GetGSDataList("Matches");
			for(int i = 0; i < TMMatchLogs.Count; i++){
				GSData TMMatchLogItem = TMMatchLogs[i];
				long TMMatchDate = TMMatchLogItem.GetLong("StartTime").Value;
				bool IsPrizeGot = TMMatchLogItem.GetInt("IsPrizeGot").Value == 1;
				if(IsPrizeGot){
					continue;
				}
				long TMMatchTime = TimeOnServer - TMMatchDate;
				long PlayingTime = TournamentTime + TournamentConnectTime;
				if(TMMatchTime < PlayingTime){ //hasn't played
					continue;
				}
				NotificationCount++;
			}
			_Callback.Invoke(NotificationCount);
		});

	}
	/// <summary>
	/// Sends two events in sequence, each adding one when its elapsed delta exceeds its period, so
	/// the result ranges from 0 to 2. An error in the second request reports 0 even if the first
	/// one counted.
	/// </summary>
	public void GetFreeCreditsNotificationsCount(System.Action<int> _Callback){
		if( ! IsGSLoggedIn()){
			_Callback.Invoke(0);
			return;
		}
		// Captured by both callbacks, which is how the first request's count carries into the
		// second.
		int NotificationsCount = 0;
		new LogEventRequest().SetEventKey("USER_FREE_CREDITS_FORTUNE_GET_SPIN_TIME").Send((response) => {
			if(response.HasErrors){
				_Callback.Invoke(0);
				return;
			}
			GSData ScriptData = response.ScriptData;
			long FortunePeriod = ScriptData.GetLong("FortuneSpinPeriod").Value;
			long FortuneTime = ScriptData.GetLong("FortuneSpinDeltaTime").Value;
			if(FortuneTime > FortunePeriod){
				NotificationsCount++;
			}
			new LogEventRequest().SetEventKey("USER_FREE_CREDITS_EVERY_HOUR_GET_TIME").Send((EveryHourResponse) => {
				if(EveryHourResponse.HasErrors){
					_Callback.Invoke(0);
					return;
				}
				GSData EveryHourScriptData = EveryHourResponse.ScriptData;
				
				long EveryHourPeriod = EveryHourScriptData.GetLong("EveryHourPeriod").Value;
				long EveryHourTime = EveryHourScriptData.GetLong("EveryHourDeltaTime").Value;
				if(EveryHourTime > EveryHourPeriod){
					NotificationsCount++;
				}
				_Callback.Invoke(NotificationsCount);
			});
		});
	}
	/// <summary>
	/// Requires both the Facebook id stored by UpdateInformation and an active SDK login. Logging
	/// in after UpdateInformation still yields false until it runs again.
	/// </summary>
	public bool IsFBLoggedIn(){
		return m_UserFBId != null && FB.IsLoggedIn;
	}
	public bool IsGSLoggedIn(){
		return m_IsGSLoggedIn;
	}
	public bool IsNeedFBConnect(){
		return m_CancelFBConnectCount < MaxCancelFBConnectCount;
	}
	public string GetID(){
		return m_UserID;
	}
	public string GetName(){
		return m_UserName;
	}
	public string GetFBId(){
		return m_UserFBId;
	}

	/// <summary>
	/// A null id returns without ever invoking the callback. A cache hit invokes it synchronously.
	/// Otherwise the callback fires when the download coroutine finishes.
	/// </summary>
	public void GetFBAvatar(string _FBId, System.Action<Sprite> _Callback, int Size = 210){
		if(_FBId == null){
			return;
		}
        if(m_CasheAvatars.ContainsKey(_FBId)){
			_Callback.Invoke(m_CasheAvatars[_FBId]);
			return;
		}
        StartCoroutine(GetFBPicture(_FBId, _Callback, Size));
	}
	/// <summary>
	/// Same lookup as GetFBAvatar, but callers can yield on it to wait until the avatar is
	/// delivered.
	/// </summary>
	public IEnumerator GetFBAvatarCorotiune(string _FBId, System.Action<Sprite> _Callback, int Size = 210){
		if(_FBId == null){
			yield break;
		}
		if(m_CasheAvatars.ContainsKey(_FBId)){
			_Callback.Invoke(m_CasheAvatars[_FBId]);
			yield break;
		}
        yield return StartCoroutine(GetFBPicture(_FBId, _Callback, Size));
	}
	/// <summary>
	/// Unlike UpdateInformation, this assumes ScriptData contains UserDayCount and does not check
	/// for it first.
	/// </summary>
	public void UpdateRewardDay(){
		new LogEventRequest().SetEventKey("USER_ENTRY_GET_TIME").Send((response) => {
			if(response.HasErrors){
				return;
			}
			
			m_RewardDay = response.ScriptData.GetInt("UserDayCount").Value;
		});
	}
	public void SetLoggedIn(bool _IsLoggedIn){
		m_IsGSLoggedIn = _IsLoggedIn;
	}
	/// <summary>
	/// Passing true resets the cancel counter. Each false increments it, so after two falses
	/// IsNeedFBConnect returns false.
	/// </summary>
	public void SetNeedFBConnect(bool _IsNeedFBConnect){
		if(_IsNeedFBConnect){
			m_CancelFBConnectCount = 0;
		}
		else{
			m_CancelFBConnectCount++;
		}
	}
	public void SetCurrentTournamentType(string _Type){
		m_CurrentTournamentType = _Type;
	}
	public void SetCurrentTournamentEntryCost(int _CurrentTournamentEntryCost){
		m_CurrentTournamentEntryCost = _CurrentTournamentEntryCost;
	}
	public void SetCurrentTournamentBet(int _CurrentTournamentBet){
		m_CurrentTournamentBet = _CurrentTournamentBet;
	}
	public void SetTournamentSpunCount(int _SpinCount){
		m_TournamentSpinCount = _SpinCount;
	}
	public void SetTournamentTime(int _Time){
		m_TournamentTime = _Time;
	}
	public void SetTournamentConnectTime(int _Time){
		m_TournamentConnectTime = _Time;
	}
	public void AddTournamentData(string _Type, CTournamentData _TournamentData){
        m_TournamentsData.Add(_Type, _TournamentData);
	}
    public void ClearTournamentData()
    {
        m_TournamentsData.Clear();
    }
	public void SetCurrentTournament(CCurrentTournamentData _Tournament){
		m_CurrentTournament = _Tournament;
	}
	public void SetLinesCount(int _LinesCount){
		m_LinesCount = _LinesCount;
	}
	public void SetBetIndex(int _BetIndex){
		m_BetIndex = _BetIndex;
	}
	public void SetWinSum(int _WinSum){
		m_WinSum = _WinSum;
	}
	/// <summary>
	/// Writes credits locally, always with BetIndex 0, then mirrors them to the server only when
	/// logged in to GameSparks. A locked user sends 0 credits while the local value stays
	/// unchanged. The server response is ignored.
	/// </summary>
	public void SaveUserStates(int _Credits){
        Debug.Log("SaveUserStates=" + _Credits);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Credits", _Credits);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("BetIndex", 0);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("WinSum", m_WinSum);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();

		if(IsGSLoggedIn()){
            int SendCredits = _Credits;
            if(UserIsLock == true)
            {
                SendCredits = 0;
            }

			new LogEventRequest().SetEventKey("USER_STATES_SET").SetEventAttribute("Credits", SendCredits).SetEventAttribute("BetIndex", 0).SetEventAttribute("WinSum", m_WinSum).SetEventAttribute("AppID", Application.bundleIdentifier).Send((response) => {
			});
		}
	}
	public void SetPreviorsScene(string _PreviorsScene){
		m_PreviorsScene = _PreviorsScene;
	}
	public void SetTournamentGroupID(int _TournamentGroupID){
		m_TournamentGroupID = _TournamentGroupID;
	}
	public string GetCurrentTournamentType(){
		return m_CurrentTournamentType;
	}
	public int GetCurrentTournamentEntryCost(){
		return m_CurrentTournamentEntryCost;
	}
	public int GetCurrentTournamentBet(){
		return m_CurrentTournamentBet;
	}
	public int GetTournamentSpunCount(){
		return m_TournamentSpinCount;
	}
	public int GetTournamentTime(){
		return m_TournamentTime;
	}
	public int GetTournamentConnectTime(){
		return m_TournamentConnectTime;
	}
	/// <summary>
	/// A null type returns null, but an unknown type throws KeyNotFoundException from the
	/// dictionary indexer.
	/// </summary>
	public CTournamentData GetTournamentData(string _Type){
        if (_Type==null)
        {
            return null;
        }
		return m_TournamentsData[_Type];
	}
	public CCurrentTournamentData GetCurrentTournament(){
		return m_CurrentTournament;
	}
	public int GetRewardDay(){
		return m_RewardDay;
	}
	public string GetPreviorsScene(){
		return m_PreviorsScene;
	}
	public int GetTournamentGroupID(){
		return m_TournamentGroupID;
	}

	/// <summary>
	/// Downloads a square profile picture of the requested size. The callback always receives a
	/// sprite, even when the request failed, but only error-free results are cached.
	/// </summary>
	IEnumerator GetFBPicture(string _FBId, System.Action<Sprite> _Callback, int Size) {
		WWW www = new WWW("http://graph.facebook.com/" + _FBId + "/picture?width=" + Size + "&height=" + Size);
		yield return www;
		// The 25x25 size is a placeholder. LoadImageIntoTexture resizes the texture to the
		// downloaded image's dimensions.
		Texture2D tempPic = new Texture2D(25, 25);
		www.LoadImageIntoTexture(tempPic);
		Sprite Avatar = Sprite.Create(tempPic, new Rect(0, 0, tempPic.width, tempPic.height), new Vector2(.5f, .5f), 100);
		if(string.IsNullOrEmpty(www.error)){
			m_CasheAvatars[_FBId] = Avatar;
		}
		_Callback.Invoke(Avatar);
	}
	/// <summary>
	/// After the text passes 560 characters, it is replaced by the new line instead of appended to.
	/// </summary>
	void SetDebugText(string _Text){
		if(DebugText.text.Length>560){
			DebugText.text=_Text+"\n";
		}else{
			DebugText.text+=_Text+"\n";
		}
	}

	/// <summary>
	/// The "#,0" format groups thousands, so 1234567 becomes "1,234,567" with the current culture's
	/// separator.
	/// </summary>
	public string FormatCredits(int Value){
		return Value.ToString("#,0");
	}
    /// <summary>
    /// Performs a blocking request and returns at most the first 80 characters of a 2xx response
    /// body. Unread slots stay '\0' and are still appended. A non-2xx status or any exception
    /// yields an empty string.
    /// </summary>
    public string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                // Accepts status codes from 200 up to 298.
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess)
                {
                    using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                    {
                        //We are limiting the array to 80 so we don't have
                        //to parse the entire html document feel free to 
                        //adjust (probably stay under 300)
                        char[] cs = new char[80];
                        reader.Read(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                    }
                }
            }
        }
        catch
        { return string.Empty; }
        return html;
    }
    public void CheckInternetConnection()
    {
        // Blocks the calling thread for the whole request. It sets InternetExists to true only
        // when the first 80 characters contain the "schema.org/WebPage" marker.
        string HtmlText = GetHtmlFromUri("http://google.com");
        if (HtmlText == string.Empty)
        {
            InternetExists= false;
        }
        else if (!HtmlText.Contains("schema.org/WebPage"))
        {
            InternetExists = false;
        }
        else
        {
            InternetExists = true;
        }  
        
    }
    /// <summary>
    /// Relies on the last CheckInternetConnection result. When offline, it reports success without
    /// sending the slot list.
    /// </summary>
    public void SaveStoreListToGameSpark(System.Action<bool> _Callback)
    {
        if (InternetExists == true)
        {
            new LogEventRequest().SetEventKey("USER_SLOTLIST_SET").SetEventAttribute("SlotList", OpenedSlotList).SetEventAttribute("AppID", Application.bundleIdentifier).Send((response) => {
                if (response.HasErrors)
                {
                    _Callback.Invoke(false);
                    return;
                }
                _Callback.Invoke(true);
                return;
            });
        }
        else
            _Callback.Invoke(true);
    }
}
