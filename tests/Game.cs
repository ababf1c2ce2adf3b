// Shared helper of the tests: starts the example's scenes and drives frames and input as a player.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    // A fresh world with the example's scenes, at the scene with this build index.
    public static void Load(int buildIndex)
    {
        Host.Reset();
        Scenes.Register();
        Host.LoadFirstScene();
        if (buildIndex == 0) return;
        SceneManager.LoadScene(buildIndex);
        Host.Frame();
    }

    public static void Run(float seconds) { Program.Wait(seconds); }

    public static void Press(KeyCode key)
    {
        Host.SetKey(key, true);
        Run(0.1f);
        Host.SetKey(key, false);
        Run(0.1f);
    }

    public static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
}
