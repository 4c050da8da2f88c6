/*
 * Runs the main menu: it restarts the music on start, loads FirstLevel by name when the game
 * starts, and swaps the main panel for an info panel and back.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
    public Button PlayButton;

    public String FirstLevel;

    public CanvasGroup mainCanvasGroup;

    public GameObject infoGameObject;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayButton == null)
        {
            Debug.Log("SET THE PLAY BUTTON");
        }
        
        AkSoundEngine.PostEvent("Stop_Music",gameObject);
        AkSoundEngine.PostEvent("Play_Music",gameObject);
    }

    public void StartGame()
    {
        AkSoundEngine.PostEvent("Stop_Music",gameObject);

        SceneManager.LoadScene(FirstLevel);
    }

    public void EnableInfo()
    {
        // Alpha 0 hides the main menu. Setting interactable and blocksRaycasts to false stops its
        // controls from taking clicks, and DisableInfo restores all three.
        mainCanvasGroup.alpha = 0;
        mainCanvasGroup.interactable = false;
        mainCanvasGroup.blocksRaycasts = false;
        infoGameObject.SetActive(true);
    }
    public void DisableInfo()
    {
        mainCanvasGroup.alpha = 1;
        mainCanvasGroup.interactable = true;
        mainCanvasGroup.blocksRaycasts = true;
        infoGameObject.SetActive(false);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
