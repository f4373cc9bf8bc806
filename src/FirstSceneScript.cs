/*
 * Applies the shared camera aspect, then immediately loads the Loading scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FirstSceneScript : MonoBehaviour
{
    void Start()
    {
        GameObject.Find("MainCamera").GetComponent<Camera>().aspect = CSlotMachineBase.DisplayAspect;

        SceneManager.LoadScene("Loading");
    }
}
