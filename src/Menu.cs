/*
 * A single in-scene menu that either pauses play with an overlay or, in the level selector scene,
 * switches between the main menu and the level map. Escape drives both modes from Update. GoToGame
 * and GoToMenu raise the static exit and enter events for listeners. The options panel sits under
 * the main menu, so it is visible only when the main menu is.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    /// <summary>
    /// Starting with an empty delegate lets Invoke run safely even with no subscribers.
    /// </summary>
    public static event System.Action OnMenuEnter = delegate { };
    public static event System.Action OnMenuExit = delegate { };

    public static Menu instance;
    public static KeyCode menuKey = KeyCode.Escape;
    public enum State
    {
        IN_GAME,
        IN_MENU,
        IN_WELCOME_MENU
    }
    State currentState;
    public Transform mainMenu;
    public Transform levelsMenu;
    public Transform optionsMenu;
    public Transform esc;
    private bool activeSceneIsLevelSelector = false;

    void Awake()
    {
        // A second copy destroys itself and returns before it can overwrite the existing instance.
        if (instance != null)
        {
            Debug.LogError("Too many instances of Menu. Destroyed last created instance.");
            Destroy(gameObject);
            return;
        }
        instance = this;
        mainMenu = transform.Find("MainMenu");
        levelsMenu = transform.Find("LevelSelector");
        // This is searched under mainMenu, which is why ToggleOptionsMenu also activates mainMenu.
        optionsMenu = mainMenu.Find("OptionsMenu");
    }

    void Start()
    {
        activeSceneIsLevelSelector = MySceneManager.ActiveSceneIsLevelSelector();
        if (activeSceneIsLevelSelector)
        {
            esc.gameObject.SetActive(true);
            levelsMenu.gameObject.SetActive(true);
            optionsMenu.gameObject.SetActive(false);
            mainMenu.gameObject.SetActive(false);
            return;
        }
        // Outside the selector scene, the menu starts hidden in the IN_GAME state.
        GoToGame();
    }

    private void Update()
    {
        if (Input.GetKeyDown(menuKey) && !activeSceneIsLevelSelector)
        {
            if (currentState == State.IN_MENU)
            {
                GoToGame();
            }
            else if (currentState == State.IN_GAME)
            {
                GoToMenu();
            }
            return;
        }
        else if (Input.GetKeyDown(menuKey) && activeSceneIsLevelSelector)
        {
            // The level map's state is read before it is flipped, so the two panels swap: an open
            // map closes and the main menu opens, and the reverse.
            mainMenu.gameObject.SetActive(levelsMenu.gameObject.activeSelf);
            levelsMenu.gameObject.SetActive(!levelsMenu.gameObject.activeSelf);
            levelsMenu.Find("GoBackToMenu").gameObject.SetActive(false);
        }
    }

    public void GoToGame()
    {
        currentState = State.IN_GAME;
        OnMenuExit.Invoke();
        HideMainMenu();
    }

    private void GoToMenu()
    {
        currentState = State.IN_MENU;
        OnMenuEnter.Invoke();
        mainMenu.gameObject.SetActive(true);
        esc.gameObject.SetActive(true);
    }

    void HideMainMenu()
    {
        esc.gameObject.SetActive(false);
        levelsMenu.gameObject.SetActive(false);
        optionsMenu.gameObject.SetActive(false);
        mainMenu.gameObject.SetActive(false);
    }

    public void ToggleOptionsMenu()
    {
        levelsMenu.gameObject.SetActive(false);
        mainMenu.gameObject.SetActive(true);
        optionsMenu.gameObject.SetActive(!optionsMenu.gameObject.activeSelf);
    }

    public void Restart()
    {
        MySceneManager.ReloadCurrentScene();
    }

    public void Quit()
    {
        Application.Quit();
    }
}
