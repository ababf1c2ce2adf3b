/*
 * An options panel that loads saved volume and fullscreen settings into its controls on start.
 * Each change is written back to PlayerPrefs before it is applied through MyAudioMixer or Screen.
 * The panel can also wipe saved level progress and then load the scene at build index 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OptionsMenu : MonoBehaviour
{
    Slider mainVolumeSlider;
    Slider musicVolumeSlider;
    Slider sfxVolumeSlider;
    Toggle fullscreenToggle;

    void Awake()
    {
        // These paths are relative to this object, so it must sit above MainMenu/OptionsMenu in
        // the hierarchy.
        mainVolumeSlider = transform.Find("MainMenu/OptionsMenu/Volume").GetComponentInChildren<Slider>();
        musicVolumeSlider = transform.Find("MainMenu/OptionsMenu/Music").GetComponentInChildren<Slider>();
        sfxVolumeSlider = transform.Find("MainMenu/OptionsMenu/Sound").GetComponentInChildren<Slider>();
        fullscreenToggle = transform.Find("MainMenu/OptionsMenu/FullScreen").GetComponentInChildren<Toggle>();
    }

    void Start()
    {
        AdjustSlidersAndButtons();
        MyAudioMixer.instance.RestoreSfxVolume();
    }

    void AdjustSlidersAndButtons()
    {
        // Missing keys default to full volume and to fullscreen on.
        mainVolumeSlider.value = PlayerPrefs.GetFloat("mainVolume", 1);
        musicVolumeSlider.value = PlayerPrefs.GetFloat("musicVolume", 1);
        sfxVolumeSlider.value = PlayerPrefs.GetFloat("sfxVolume", 1);
        fullscreenToggle.isOn = PlayerPrefs.GetInt("fullScreen", 1) == 1 ? true : false;
    }

    public void SetSfxVolume(float volume)
    {
        PlayerPrefs.SetFloat("sfxVolume", volume);
        PlayerPrefs.Save();
        MyAudioMixer.instance.StoreSfxVolume(volume);
    }

    public void SetMusicVolume(float volume)
    {
        PlayerPrefs.SetFloat("musicVolume", volume);
        PlayerPrefs.Save();
        MyAudioMixer.instance.SetMusicVolume(volume);
    }

    public void SetMainVolume(float volume)
    {
        PlayerPrefs.SetFloat("mainVolume", volume);
        PlayerPrefs.Save();
        MyAudioMixer.instance.SetMainVolume(volume);
    }

    public void SetFullscreen(bool value)
    {
        // The value is stored as 1 or 0 to match the read in AdjustSlidersAndButtons, where only 1
        // means on.
        PlayerPrefs.SetInt("fullScreen", value ? 1 : 0);
        PlayerPrefs.Save();
        Screen.fullScreen = value;
    }

    public void ResetLevelProgress()
    {
        for (int sceneBuildIndex = 0; sceneBuildIndex < SceneManager.sceneCountInBuildSettings; sceneBuildIndex++)
        {
            // Clears one key for each PowerColor index from 0 to the enum's name count minus one,
            // for every scene in the build.
            for (int powerColorInt = 0; powerColorInt < System.Enum.GetNames(typeof(PowerColor)).Length; powerColorInt++)
            {
                PlayerPrefs.DeleteKey("LaserBeam" + sceneBuildIndex + "." + powerColorInt);
            }
            // This deletes the completion flag that LevelNodeStar.IsCompleted reads, so the map
            // locks again.
            PlayerPrefs.DeleteKey("MySceneManager" + sceneBuildIndex);
        }
        MySceneManager.LoadFreshScene(1);
    }
}
