/*
 * Keeps one persistent game controller that sets layer collisions, maps SceneType values to scene
 * names, and handles pausing and the game over screen. Awake stops the NPC layer from colliding
 * with the Player, Enemy, NPC and NPC Projectile layers, and keeps this object across scene loads.
 * After each load, OnSceneLoaded resets the time scale and takes the pause and game over menus
 * from the scene's UIManager, which Update, Pause and GameOver then use.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public Vector2 NPCMin;
    public Vector2 NPCMax;

    public static GameManager gm;
    
    public string IntroLevel;
    public string FirstLevel;
    public string MainMenu;
    public string FrozeLevel;
    public string ArrestedLevel;
    
    public string GoodEndingLevel;
    public string BadEndingLevel;

    public UIManager UIManager;
    public GameObject UIManagerObject;
    public GameObject UIGamePaused;
    public GameObject UIGameOver;

    public bool paused = false;

    private void Awake()
    {
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("NPC"), LayerMask.NameToLayer("Player"),true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("NPC"), LayerMask.NameToLayer("Enemy"),true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("NPC"), LayerMask.NameToLayer("NPC"),true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("NPC"), LayerMask.NameToLayer("NPC Projectile"),true);

        // gm is set by the first instance to wake and is left unchanged by later ones.
        if (gm == null)
            gm = GetComponent<GameManager>();
        DontDestroyOnLoad(gameObject);
        
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        // An instance is kept only if it is the object returned by the GameController tag search.
        // Any other instance destroys itself.
        if (gameObject != gameController)
        {
            Destroy(gameObject);
        }

        GameObject wwiseGlobal = GameObject.Find("WwiseGlobal");
        
    }

    private void Start()
    {
        // Only these three names are checked, so the other scene names may stay empty with no
        // message.
        if (IntroLevel.Equals(string.Empty) || FirstLevel.Equals(string.Empty) || MainMenu.Equals(string.Empty))
        {
            print("You forgot to specify a scene");
        }
    }

    

    private void OnEnable()
    {
        Debug.Log("OnEnable called");
        // Unsubscribing in OnDisable pairs with this, so a disabled manager stops reacting to
        // scene loads.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }


    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("OnSceneLoaded: " + scene.name);
        Debug.Log(mode);
        // An arrest or a pause froze time in the scene before; it runs again in this one.
        Time.timeScale = 1f;
        // pause menu and game over screen should no longer be assigned due ti UI Manager script
        UIManagerObject = GameObject.FindGameObjectWithTag("UIManager");
        // In a scene without a UIManager, the earlier menus stay assigned. Once they are
        // destroyed, Unity's null comparison in Update treats them as null.
        if (UIManagerObject != null)
        {
            this.UIManager = UIManagerObject.GetComponent<UIManager>();
            UIGamePaused = UIManager.pauseMenu;
            UIGameOver = UIManager.gameOverMenu;

        }
        
    }

    // Update is called once per frame
    void Update()
    {
        // Pause needs UIGamePaused, which is only assigned once a scene with a UIManager has
        // loaded; elsewhere Escape does nothing.
        if (Input.GetKeyDown(KeyCode.Escape) && UIGamePaused != null)
        {
            Pause(!paused);
        }
    }

    // I want to pause the game controller-wise so I made a boolean and I toggle the boolean everytime esc is pressed.
    public void Pause(bool pauseGame)
    {
        if (pauseGame)
        {
            UIGamePaused.SetActive(true);
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
            UIGamePaused.SetActive(false);
        }
        // Storing the requested state lets Update toggle by passing !paused.
        paused = pauseGame;
    }

  
    public void ResetLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void LoadLevel(SceneType sceneType)
    {
        // Each SceneType maps to one scene name field on this object. An unlisted value throws
        // ArgumentOutOfRangeException.
        switch (sceneType)
        {
            case SceneType.MainMenu:
                SceneManager.LoadScene(MainMenu);
                break;
            case SceneType.IntroScene:
                SceneManager.LoadScene(IntroLevel);
                break;
            case SceneType.GameLevel:
                SceneManager.LoadScene(FirstLevel);
                break;
            case SceneType.Froze:
                SceneManager.LoadScene(FrozeLevel);
                break;
            case SceneType.Arrested:
                SceneManager.LoadScene(ArrestedLevel);
                break;
            case SceneType.GoodEnding:
                SceneManager.LoadScene(GoodEndingLevel);
                break;
            case SceneType.BadEnding:
                SceneManager.LoadScene(BadEndingLevel);
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    public void GameOver()
    {
        UIGameOver.SetActive(true);
        Time.timeScale = 0f;
    }

    public void LoadMainMenu()
    {
        // Loads by build index 0, the first scene in the build list, not by the MainMenu name.
        SceneManager.LoadScene(0);
    }

    public void QuitGame()
    {
        print("QUIT");
        Application.Quit();
    }
}
