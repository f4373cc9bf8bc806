/*
 * Runs when the Loading scene starts. It sets the camera aspect and the ObscuredPrefs key, seeds
 * 1000 credits on a first run, then logs in through LoginManager. Success loads Lobby; failure
 * loads InetNotAvaible.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class LoadingSceneScript : MonoBehaviour
{
    public LoginManager m_LoginManager;

    void Start()
    {
        GameObject.Find("MainCamera").GetComponent<Camera>().aspect = CSlotMachineBase.DisplayAspect;
        // Set before any ObscuredPrefs read or write below.
        ObscuredPrefs.CryptoKey = CSlotMachineBase.AntiCheatCryptoKey;

        // A first run starts from the balance UserManager treats as untouched.
        if (!ObscuredPrefs.HasKey("Credits"))
        {
            ObscuredPrefs.SetInt("Credits", 1000);
            ObscuredPrefs.Save();
        }

        // Facebook is tried only when it was used before and UserManager reports it is needed. A
        // failed Facebook login falls back to guest login.
        if (ObscuredPrefs.GetBool("FacebookLoged", false) && UserManager.Instance.IsNeedFBConnect())
        {
            m_LoginManager.CallFBInit((bool IsFBLoggedIn) =>
            {
                if (IsFBLoggedIn)
                    OnLoginComplete(true);
                else
                    m_LoginManager.GuestAutorization(OnLoginComplete);
            }, true);
        }
        else
        {
            m_LoginManager.GuestAutorization(OnLoginComplete);
        }
    }

    void OnLoginComplete(bool _IsLoggedIn)
    {
        UserManager.Instance.SetLoggedIn(_IsLoggedIn);

        SceneManager.LoadScene(_IsLoggedIn ? "Lobby" : "InetNotAvaible");
    }
}
