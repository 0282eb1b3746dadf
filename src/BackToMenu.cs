/*
 * Loads the scene named MainMenu, replacing the current scene, whenever LoadMenu is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackToMenu : MonoBehaviour
{
    public void LoadMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
