/*
 * Plays level music on one source and, each frame, scales it and a bird source by the stored
 * multipliers. When a non-looping clip ends, it falls back to musicLoop on repeat; the Change
 * methods swap in victory, lose or intense clips.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {

    public AudioClip musicLoop;
    public AudioClip victoryMusic;
    public AudioClip loseMusic;
    public AudioClip intenseClip;
    
    public AudioSource audioSource;
    public AudioSource birdSource;
    
    
    public float defaultValue;
    public float musicMultiplyer;
    public float defaultValueSFX;
    public float sfxMultiplyer;
    

    // Use this for initialization
    void Start () 
    {
        // Plays whatever clip the source was assigned beforehand; Update switches to musicLoop
        // once it ends.
        audioSource.Play();
        musicMultiplyer = PlayerPrefs.GetFloat("MusicMultiplyer");
        defaultValue = audioSource.volume;

        sfxMultiplyer = PlayerPrefs.GetFloat("SoundMultiplayer");
        defaultValueSFX = birdSource.volume;


    }
	
    // Update is called once per frame
    void Update () 
	{
		// Catches the end of any non-looping clip, such as the opening clip or intenseClip.
		if (!audioSource.isPlaying) 
		{
			audioSource.clip = musicLoop;
			audioSource.loop = true;
			audioSource.Play();
		}

		audioSource.volume = defaultValue*musicMultiplyer;
		birdSource.volume = defaultValueSFX*sfxMultiplyer;
	}

	public void ChangeToVictory()
	{
		audioSource.Stop();
		audioSource.clip = victoryMusic;
		audioSource.loop = true;
		audioSource.Play();
	}

	public void ChangeToLose()
	{
		// Prevents repeated calls from restarting the lose music.
		if (audioSource.clip != loseMusic)
		{
			audioSource.Stop();
			audioSource.clip = loseMusic;
			audioSource.loop = true;
			audioSource.Play();
		}
	}

	
	public void ChangeToIntense()
	{
		// Starts only from the base loop; intense plays once, then Update returns to musicLoop.
		if (audioSource.clip == musicLoop)
		{
			audioSource.Stop();
			audioSource.clip = intenseClip;
			audioSource.loop = false;
			audioSource.Play();
		}
	}

}
