/*
 * Applies stored volume and screen-mode preferences once, with full volume and full screen as
 * defaults when nothing is stored, then opens the level selector on any key press.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStart : MonoBehaviour
{
    void Start()
    {
        // Apply volume settings
        MyAudioMixer.instance.StoreSfxVolume(PlayerPrefs.GetFloat("sfxVolume", 1f));
        // The sfx volume is only stored, while music and main volume are set directly.
        MyAudioMixer.instance.SetMusicVolume(PlayerPrefs.GetFloat("musicVolume", 1f));
        MyAudioMixer.instance.SetMainVolume(PlayerPrefs.GetFloat("mainVolume", 1f));
        Destroy(MyAudioMixer.instance.gameObject);

        // Apply screen mode setting
        Screen.fullScreen = PlayerPrefs.GetInt("fullScreen", 1) == 1;
    }

    void Update()
    {
        if (Input.anyKeyDown)
        {
            SceneManager.LoadScene(MySceneManager.levelSelectorBuildIndex);
        }
    }
}
