/*
 * Holds the level's cover image, pause menu and game-over menu for other scripts to show.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public Image coverImage;
    public GameObject pauseMenu;
    public GameObject gameOverMenu;
}
