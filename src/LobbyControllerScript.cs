/*
 * Holds inspector-set bundle and scene names for two fixed slots and starts loading either of
 * them. Each button handler clears the tournament flag, copies the store URL and the chosen names
 * into UserManager.Instance, and switches to LoadingAssetBundleScene, whose loader reads those
 * values. It also exposes the LoginManager and an ads flag that MenuControllerScript turns off and
 * on.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class LobbyControllerScript : MonoBehaviour
{
	public string AssetBundleStore;

	public string Slot1_AssetBundleName;
	public string Slot1_SceneName;

	public string Slot2_AssetBundleName;
	public string Slot2_SceneName;

	/// <summary>
	/// Set to false and back to true by MenuControllerScript around the avatar fetch and the
	/// Facebook login.
	/// </summary>
	public bool m_CanShowStartAppAds;
	public LoginManager m_LoginManager;

	public void LoadSlot1ButtonPressed()
		{
        ObscuredPrefs.SetBool("IsTournamentActive", false);
        ObscuredPrefs.Save();

			UserManager.Instance.AssetBundleStore = AssetBundleStore;

		UserManager.Instance.LoadAssetBundleName = Slot1_AssetBundleName;
		UserManager.Instance.LoadSceneName = Slot1_SceneName;

		// The UserManager fields must be filled before this switch, because the loader's Start
		// reads them.
		SceneManager.LoadScene("LoadingAssetBundleScene");
   		}


	public void LoadSlot2ButtonPressed()
		{
        ObscuredPrefs.SetBool("IsTournamentActive", false);
        ObscuredPrefs.Save();

        UserManager.Instance.AssetBundleStore = AssetBundleStore;

		UserManager.Instance.LoadAssetBundleName = Slot2_AssetBundleName;
		UserManager.Instance.LoadSceneName = Slot2_SceneName;

		SceneManager.LoadScene("LoadingAssetBundleScene");
   		}
}
