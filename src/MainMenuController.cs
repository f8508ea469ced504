/*
 * Runs the main menu. On Start it seeds the two volume preferences on first launch, then fills the
 * resolution dropdown from the screen's supported modes and selects the one matching the current
 * mode. Each frame it rescales the menu music by the stored music multiplier. Button handlers
 * animate the settings panel, copy preferences into the sliders on open and back out on save, load
 * other scenes, quit, and apply a chosen resolution at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class MainMenuController : MonoBehaviour
{

    public Animation settings;
    
    public Slider musicSlider;
    public Slider sfxSlider;

    public float musicMultiplyer;
    public float defaultValue;

    private AudioSource audioSource;

    public Dropdown resolutionDropdown;
    public Resolution[] resolutions;
    public Resolution currendResolution;
    public List<string> resolutionNames;

    private int currentResolutionIndex;
    private int newResolutionIndex;
    
    private GameObject DropbarScrollbar;
    // Start is called before the first frame update
    void Start()
    {
        
        // GetInt returns 0 for a missing key, so this runs only until InitStart is stored; it
        // gives both multipliers 1 instead of the 0 that GetFloat would return, which would mute
        // every scaled source.
        if (PlayerPrefs.GetInt("InitStart") == 0)
        {
            Debug.Log("First StartUp");
            PlayerPrefs.SetFloat("MusicMultiplyer", 1f);
            PlayerPrefs.SetFloat("SoundMultiplayer", 1f);
            PlayerPrefs.SetInt("InitStart", 1);
        }

        audioSource = GetComponent<AudioSource>();
        musicMultiplyer = PlayerPrefs.GetFloat("MusicMultiplyer");
        // Keeps the authored volume so Update scales from it each frame instead of compounding.
        defaultValue = audioSource.volume;

        resolutions = Screen.resolutions;
        currendResolution = Screen.currentResolution;
        
        resolutionNames = new List<string>();
        
        
        

        for (int i = 0; i < resolutions.Length; i++)
        {
            // Strips spaces and everything from "@" onward, so "1920 x 1080 @ 60Hz" becomes
            // "1920x1080".
            String temp = resolutions[i].ToString();
            temp = temp.Replace(" ", string.Empty);
            int index = temp.IndexOf("@");
            temp = temp.Remove(index, temp.Length - index);
            resolutionNames.Add(temp);
            // Compares the full strings including refresh rate; if nothing matches, the index
            // stays 0.
            if (resolutions[i].ToString() == currendResolution.ToString())
            {
                currentResolutionIndex = i;
            }
            
        }
        resolutionDropdown.AddOptions(resolutionNames);
        // Option indices line up with the resolutions array because the names were added in the
        // same order.
        resolutionDropdown.value = currentResolutionIndex;



    }

    // Update is called once per frame
    void Update()
    {
        
        audioSource.volume = defaultValue*musicMultiplyer;
        DropbarScrollbar = GameObject.Find("Scrollbar");

        if (DropbarScrollbar != null)
        {
            // Keeps y and forces local x to 275; Find returns null while no object named Scrollbar
            // exists.
            DropbarScrollbar.GetComponent<RectTransform>().localPosition = new Vector3(275f,DropbarScrollbar.GetComponent<RectTransform>().localPosition.y);
        }
    }

    public void OpenSettingsMenu()
    {
        settings.clip = settings.GetClip("SettingsPanelOpen");
        settings.Play();

        // The sliders show stored values, so unsaved edits from a previous opening are discarded.
        sfxSlider.value = PlayerPrefs.GetFloat("SoundMultiplayer");
        musicSlider.value = PlayerPrefs.GetFloat("MusicMultiplyer");
    }

    public void CloseSettingsMenu()
    {
        settings.clip = settings.GetClip("SettingsPanelClose");
        settings.Play();
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void GoToLevelSelection()
    {
        SceneManager.LoadScene("LevelSelect");
    }

    public void SaveSettings()
    {
        
        PlayerPrefs.SetFloat("MusicMultiplyer",musicSlider.value);
        PlayerPrefs.SetFloat("SoundMultiplayer",sfxSlider.value);
        musicMultiplyer = PlayerPrefs.GetFloat("MusicMultiplyer");
        
        currentResolutionIndex = GetComponent<Dropdown>().value;
        currendResolution = Screen.currentResolution;
        
    }

    public void ShowCredits()
    {
        SceneManager.LoadScene("Credits");
    }

    public void SetTempResolution()
    {
        Int32 resolutionIndex = resolutionDropdown.value;
        Resolution resolution = resolutions[resolutionIndex];
        // Applies immediately and keeps the current fullscreen state, without waiting for
        // SaveSettings.
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
        
    }


}
