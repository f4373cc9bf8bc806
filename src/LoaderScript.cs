/*
 * Shows a loading screen that downloads a scene from an asset bundle, then either hands control to
 * that scene or returns to the Lobby scene. Start zeroes the progress values shared through
 * UserManager.Instance and runs Initialize, which sets the bundle base URL and loads the manifest,
 * followed by InitializeLevelAsync, which loads the scene additively. ErrorLoaded starts true and
 * is cleared only when the scene request finishes, so Start can tell a completed load from one
 * that never got a request. Meanwhile Update redraws a percentage and a fill bar from the shared
 * progress values until StopUpdate is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AssetBundles;
using CodeStage.AntiCheat.ObscuredTypes;

public class LoaderScript : MonoBehaviour
{ 
	public GameObject RootObject;
	public Text MessageText;
	public Text LoadingProcText;
	public Image BackLoadingIndicatorImage;
	public Image LoadingIndicatorImage;

	/// <summary>
	/// Read by Start after the coroutine chain ends: true selects the generic failure message,
	/// false the success path.
	/// </summary>
	public bool ErrorLoaded = true;
		/// <summary>
		/// Copied from UserManager in Start before the coroutine chain runs, because Initialize
		/// hands it to AssetBundleManager as the base URL.
		/// </summary>
		string AssetBundleStore;

	/// <summary>
	/// Once set, Update leaves the progress text and fill alone, so a failure message or a
	/// destroyed root is not overwritten.
	/// </summary>
	bool StopUpdate;
  
   IEnumerator Start()
   	{
		ErrorLoaded = true;
		StopUpdate = false;

		UserManager.Instance.FailedLoadedAssets = false;
		if (UserManager.Instance != null)
			{
			// Zeroing all three stages makes GetLoadedCoef start from 0 % rather than from the
			// values of a previous load.
			UserManager.Instance.LoadingAndroidProc = 0;
			UserManager.Instance.LoadingAssetProc = 0;
			UserManager.Instance.LoadingSceneProc = 0;
			}
			
		AssetBundleStore = UserManager.Instance.AssetBundleStore;
		// Nested StartCoroutine means this resumes only after both Initialize and
		// InitializeLevelAsync have finished.
		yield return StartCoroutine(StartLoadAssetBundle(UserManager.Instance.LoadAssetBundleName, UserManager.Instance.LoadSceneName));
		// Still true here when LoadLevelAsync returned null. When FailedLoadedAssets is set,
		// InitializeLevelAsync has already shown its own message and left for the Lobby, so
		// neither branch below acts.
		if (ErrorLoaded)
			{
			LoadingProcText.gameObject.SetActive(false);
			BackLoadingIndicatorImage.gameObject.SetActive(false);
			LoadingIndicatorImage.gameObject.SetActive(false);
			MessageText.gameObject.SetActive(true);
			MessageText.text = "LOAD FAILED !";
			StopUpdate = true;

			yield return new WaitForSeconds(3f);
			SceneManager.LoadScene("Lobby");
			}
		else if (!UserManager.Instance.FailedLoadedAssets)
			{
			// The scene was added additively, so this loader's UI root is removed by hand and the
			// progress display is stopped first.
			StopUpdate = true;
			DestroyObject(RootObject);

			ZalsaNia.Ads.Instance.NeedShowInterstition = true;
			}
   		}


    /// <summary>
    /// Initialize finishes before the level request is made, so the base URL is already set when
    /// LoadLevelAsync runs.
    /// </summary>
    IEnumerator StartLoadAssetBundle(string AssetBundleName, string SceneName)
    {
        // Initialize AssetBundleManager with the AssetBundle base URL
        yield return StartCoroutine(Initialize());
   
        yield return StartCoroutine(InitializeLevelAsync(AssetBundleName, SceneName, true));
    }

    // Initialize the downloading url and AssetBundleManifest object.
    protected IEnumerator Initialize()
    {
        // Don't destroy this gameObject as we depend on it to run the loading script
        DontDestroyOnLoad(gameObject);
        AssetBundleManager.SetSourceAssetBundleURL(AssetBundleStore);

        // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
        var request = AssetBundleManager.Initialize();
        // When Initialize returns null there is nothing to wait for and the coroutine ends at
        // once.
        if (request != null)
            yield return StartCoroutine(request);
    }

    /// <summary>
    /// isAdditive is passed as true by StartLoadAssetBundle, which keeps this loader alive next to
    /// the loaded scene.
    /// </summary>
    protected IEnumerator InitializeLevelAsync(string AssetBundleName, string SceneName, bool isAdditive)
    {
        // This is simply to get the elapsed time for this phase of AssetLoading.
        float startTime = Time.realtimeSinceStartup;
        
            // Load level from the AssetBundle.
        var request = AssetBundleManager.LoadLevelAsync(AssetBundleName, SceneName, isAdditive);
        // Breaking here leaves ErrorLoaded true, which sends Start to its "LOAD FAILED !" branch.
        if (request == null)
            yield break;
        yield return StartCoroutine(request);

        // Calculate and display the elapsed time.
        float elapsedTime = Time.realtimeSinceStartup - startTime;
        Debug.Log("Finished loading scene " + SceneName + " in " + elapsedTime + " seconds");
		
		// Cleared even when asset loading failed, so Start skips its generic message and this
		// method's branch below shows the connection message instead.
		ErrorLoaded = false;
		if (!UserManager.Instance.FailedLoadedAssets)
			{
			// Marks this bundle as loaded once, under a key built from its name, e.g.
			// "LoadedSlot:" + "slotA" gives "LoadedSlot:slotA".
			ObscuredPrefs.SetBool("LoadedSlot:" + AssetBundleName, true);
			ObscuredPrefs.Save();
			}
		else
			{
			LoadingProcText.gameObject.SetActive(false);
			BackLoadingIndicatorImage.gameObject.SetActive(false);
			LoadingIndicatorImage.gameObject.SetActive(false);
			MessageText.gameObject.SetActive(true);
			MessageText.text = "LOAD FAILED !\n NEED INTERNET CONNECTION";
			StopUpdate = true;

			yield return new WaitForSeconds(3f);
			SceneManager.LoadScene("Lobby");
			}
    }

	private void Update()
		{
		if (StopUpdate)
			return;

		// Example: a coefficient of 0.456 gives (int)45.6 = 45, shown as "45 %", with the fill at
		// 0.456.
		float LoadedCoef = GetLoadedCoef();
		int ProcTextValue = (int) 
			(LoadedCoef * 100);

		LoadingProcText.text = ProcTextValue.ToString() + " %";
		LoadingIndicatorImage.fillAmount = LoadedCoef;
		}
		
		
	/// <summary>
	/// The three stage weights add up to 1, so the result runs from 0 to 1.
	/// </summary>
	private float GetLoadedCoef()
		{
		float CoefLoadedAndroid = 0.1f;
		float CoefLoadedAsset = 0.8f;
		float CoefLoadedScene = 0.1f;

		// A started later stage forces the earlier ones to complete in the shared values; the
		// scene check runs first so the cascade reaches the platform stage within one call.
		// Example: scene 0.5 gives 0.1 + 0.8 + 0.05 = 0.95, shown as "95 %".
		if (UserManager.Instance.LoadingSceneProc != 0f)
			UserManager.Instance.LoadingAssetProc = 1f;

		if (UserManager.Instance.LoadingAssetProc != 0f)
			UserManager.Instance.LoadingAndroidProc = 1f;

		return (UserManager.Instance.LoadingAndroidProc * CoefLoadedAndroid) + (UserManager.Instance.LoadingAssetProc * CoefLoadedAsset) + (UserManager.Instance.LoadingSceneProc * CoefLoadedScene);
		}
	}
