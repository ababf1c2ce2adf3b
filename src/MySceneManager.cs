using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// Handles a few key scene events
public class MySceneManager : MonoBehaviour
{
    // Coefficient of time when it is slowed down
    public static float timeSlowedFactor = 0.1f;

    // Some scenes have fixed indexes
    public static int splashBuildIndex = 0;
    public static int levelSelectorBuildIndex = 1;

    // Enumerate time states
    public enum State
    {
        NORMAL,
        PAUSED,
        SLOWED
    }

    // Current time state
    public static State currentState;

    // Speed multiplier of the game (1 is normal)
    public static float inGameTimeScale;

    void Awake()
    {
        ResetLogicalElements();
        inGameTimeScale = 1;
        ResumeGame();
    }

    void Start()
    {
        // Initialize to start-up state
        SetToStartState();
        
        // Disable directional light initially
        transform.Find("Sun").GetComponent<Light>().intensity = 0;

        SubscribeToEvents();
    }

    void Update()
    {
        // Reload scene if R key pressed
        if (Input.GetKeyDown("r"))
        {
            ReloadCurrentScene();
        }
    }

    // Gets all the LogicalElement objects in the scene and establishes the connections between them
    // Run this method whenever a new level starts
    public static void ResetLogicalElements()
    {
        // Reset all inputs and all outputs of the scene
        ClearLogicalElements();

        // Establish the connections between the elements
        foreach (LogicalOutputSingle tempOutputSingle in FindObjectsOfType<LogicalOutputSingle>())
        {
            tempOutputSingle.AddToGroup();
        }
        foreach (LogicalInput tempInput in FindObjectsOfType<LogicalInput>())
        {
            tempInput.AddToOutput();
        }
        foreach (Trajectory tempTrajectory in FindObjectsOfType<Trajectory>())
        {
            tempTrajectory.AddToOutput();
        }
        foreach (PhysicalSpotlight tempSpotlight in FindObjectsOfType<PhysicalSpotlight>())
        {
            tempSpotlight.AddToOutput();
        }
        foreach (Led tempLed in FindObjectsOfType<Led>())
        {
            tempLed.AddToOutput();
        }
    }

    // Clears all the inputs and outputs of the scene
    public static void ClearLogicalElements()
    {
        foreach (LogicalOutputGroup tempOutputGroup in FindObjectsOfType<LogicalOutputGroup>())
        {
            tempOutputGroup.ClearInputs();
            tempOutputGroup.ClearOutputs();
        }
        foreach (LogicalOutputGroupUncoordinated tempOutputGroup in FindObjectsOfType<LogicalOutputGroupUncoordinated>())
        {
            tempOutputGroup.ClearOutputs();
        }
        foreach (LogicalOutputSingle tempOutputSingle in FindObjectsOfType<LogicalOutputSingle>())
        {
            tempOutputSingle.ClearInputs();
            tempOutputSingle.ClearDependents();
            tempOutputSingle.ClearLeds();
        }
    }

    // Sets all the state machines of the scene to their respective start state
    public static void SetToStartState()
    {
        foreach (LogicalOutput logicalOutput in FindObjectsOfType<LogicalOutput>())
        {
            logicalOutput.SetToStartState();
        }
        foreach (MovementLogic movementLogic in FindObjectsOfType<MovementLogic>())
        {
            movementLogic.SetToInitialPosition();
        }
        foreach (OscillatorLogic oscillatorLogic in FindObjectsOfType<OscillatorLogic>())
        {
            oscillatorLogic.SetToInitialPosition();
        }
    }

    // Load a scene and start it from scratch
    public static void ReloadCurrentScene()
    {
        LoadFreshScene(GetActiveSceneBuildIndex());
    }

    // Load a scene and start it from scratch
    public static void LoadFreshScene(int buildIndex)
    {
        DestroyAllPlayers();
        DestroyAllFairies();
        DestroyAllCubes();
        SceneManager.LoadScene(buildIndex);
    }

    // Called by DeathManager on player death
    public static void ReloadSceneOnPlayerDeath()
    {
        LoadFreshScene(GetActiveSceneBuildIndex());
    }

    // Called when reaching level end
    public static void EndLevel()
    {
        PlayerPrefs.SetInt("MySceneManager" + GetActiveSceneBuildIndex(), 1);  // signals that the level was completed
        PlayerPrefs.Save();
        LoadFreshScene(levelSelectorBuildIndex);
    }

    // Get build index of the active scene
    public static int GetActiveSceneBuildIndex()
    {
        try
        {
            Scene currentScene = SceneManager.GetActiveScene();
            return currentScene.buildIndex;
        }
        catch (ArgumentOutOfRangeException)
        {
            return 0;
        }
    }

    // Check if the currently active scene is the level selector one
    public static bool ActiveSceneIsLevelSelector()
    {
        return (GetActiveSceneBuildIndex() == levelSelectorBuildIndex);
    }

    // Executed when game is quit - do it every time might cause problems
    void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("lastOpenedBuildIndex", GetActiveSceneBuildIndex());
        PlayerPrefs.Save();
    }

    // Destroy all active instances of the cube
    private static void DestroyAllCubes()
    {
        foreach (TheCube cube in FindObjectsOfType<TheCube>())
        {
            Destroy(cube.gameObject);
        }
    }

    // Destroy all active instances of the player
    private static void DestroyAllPlayers()
    {
        foreach (PlayerMovement player in FindObjectsOfType<PlayerMovement>())
        {
            Destroy(player.gameObject);
        }
    }

    // Destroy all active instances of the fairy
    private static void DestroyAllFairies()
    {
        foreach (Fairy fairy in FindObjectsOfType<Fairy>())
        {
            Destroy(fairy.gameObject);
        }
    }

    // Pause the game
    public static void PauseGame()
    {
        Time.timeScale = 0;
        currentState = State.PAUSED;
    }

    // Slow down the game
    public static void SlowDownGame()
    {
        Time.timeScale = timeSlowedFactor * inGameTimeScale;
        currentState = State.SLOWED;
    }

    // Resume the game at normal speed
    public static void ResumeGame()
    {
        Time.timeScale = inGameTimeScale;
        currentState = State.NORMAL;
    }

    // Closing the menu resumes the game, unless the top view keeps it paused
    private static void ResumeGameAfterMenu()
    {
        if (!CameraMovementTopView.TopViewIsShowing())
        {
            ResumeGame();
        }
    }

    // Subscribe to relevant events dispatched by other objects
    private void SubscribeToEvents()
    {
        CameraMovementTopView.OnTopViewEnter += PauseGame;
        CameraMovementTopView.OnGameViewEnter += ResumeGame;

        Menu.OnMenuEnter += PauseGame;
        Menu.OnMenuExit += ResumeGameAfterMenu;

        DeathManager.OnPlayerDeathSlow += PauseGame;
        DeathManager.OnPlayerDeathQuick += ReloadSceneOnPlayerDeath;

        PlayerMovement.OnLevelCompletion += EndLevel;
    }

    // Unsubscribe from relevant events dispatched by other objects
    private void UnsubscribeFromEvents()
    {
        CameraMovementTopView.OnTopViewEnter -= PauseGame;
        CameraMovementTopView.OnGameViewEnter -= ResumeGame;

        Menu.OnMenuEnter -= PauseGame;
        Menu.OnMenuExit -= ResumeGameAfterMenu;

        DeathManager.OnPlayerDeathSlow -= PauseGame;
        DeathManager.OnPlayerDeathQuick -= ReloadSceneOnPlayerDeath;

        PlayerMovement.OnLevelCompletion -= EndLevel;
    }

    // Get what the current frame's delta time is, taking into consideration real time and slow time
    public static float GetUnscaledAndSlowedDeltaTime()
    {
        return Time.unscaledDeltaTime * ((currentState == State.SLOWED) ? timeSlowedFactor : 1);
    }

    // If this returns true then the scene is currently paused
    public static bool IsPaused()
    {
        return currentState == State.PAUSED;
    }

    // If this returns true then the scene is currently paused or slowed
    public static bool IsPausedOrSlowed()
    {
        return currentState == State.PAUSED || currentState == State.SLOWED;
    }

    void OnDestroy()
    {
        UnsubscribeFromEvents();
    }
}
