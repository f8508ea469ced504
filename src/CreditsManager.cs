/*
 * Plays the credits music, scales its volume each frame by the saved music multiplier, and goes
 * back to the Menu scene on request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CreditsManager : MonoBehaviour
{
    public AudioSource audioSource;
    public float defaultValue;
    public float musicMultiplyer;
    // Start is called before the first frame update
    void Start()
    {
        audioSource.Play();

        musicMultiplyer = PlayerPrefs.GetFloat("MusicMultiplyer");
        // The base volume is captured once, so scaling it each frame never compounds; a missing
        // preference key reads as 0 and mutes the music.
        defaultValue = audioSource.volume;
    }

    void Update()
    {
        audioSource.volume = defaultValue * musicMultiplyer;
    }

    public void BackToMainMenu()
    {
        SceneManager.LoadScene("Menu");
    }
}
