/*
 * Two button handlers: reload the Lobby scene to try again, or quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InetNotAvaibleScript : MonoBehaviour
{
    public void ButtonTryAgainPressed()
    {
        SceneManager.LoadScene("Lobby");
    }

    public void ButtonQuitPressed()
    {
        Application.Quit();
    }
}
