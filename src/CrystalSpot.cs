/*
 * A one-time crystal pickup: Player contact flags the game manager, hides the sprite, plays the
 * sound and swaps the ring panels, and the object deactivates once the sound ends.
 */
using UnityEngine;

public class CrystalSpot : MonoBehaviour
{
    bool hasBeenCollected;
    public GameManager GameManager;

    SpriteRenderer spriteRenderer;
    AudioSource audioSource;

    public float sfxMultiplyer;
    public float defaultValueSFX0;

    void Start()
    {
        Init();
    }

    void Update()
    {
        // Deactivation waits for the clip to stop, because disabling the object at once would cut
        // the sound off.
        if (!audioSource.isPlaying && hasBeenCollected)
        {
            gameObject.SetActive(false);
        }

        audioSource.volume = sfxMultiplyer * defaultValueSFX0;
    }

    private void Init()
    {
        hasBeenCollected = false;
        spriteRenderer = GetComponent<SpriteRenderer>();
        audioSource = GetComponent<AudioSource>();

        // A missing key reads as 0 and mutes the pickup; the base volume captured next keeps
        // Update's per-frame scaling from compounding.
        sfxMultiplyer = PlayerPrefs.GetFloat("SoundMultiplayer");
        defaultValueSFX0 = audioSource.volume;

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!hasBeenCollected && other.tag == "Player")
        {   
            GameManager.crystalCollected = true;
            hasBeenCollected = true;
            spriteRenderer.enabled = false;
            audioSource.Play();
            
            GameManager.RingCollectedPannelOff.SetActive(false);
            GameManager.RingCollectedPannelOn.SetActive(true);
        }
    }
    
}
