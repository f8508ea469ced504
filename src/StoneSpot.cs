/*
 * Obstacle tile with a random sprite. When a Player-tagged collider enters, it plays a sound and
 * shakes the camera. After 0.1 s it returns the player to lastStep and adds 2 to gameManager.time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoneSpot : MonoBehaviour
{
    public List<Sprite> stoneSprites = new List<Sprite>();
    private SpriteRenderer spriteRenderer;
    public GameManager gameManager;
    public AudioSource audioSource;

    public float sfxMultiplyer;
    public float defaultValueSFX0;

    private void Start()
    {
        Init();
    }

    void Update()
    {
        audioSource.volume = sfxMultiplyer*defaultValueSFX0;
    }

    private void Init()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // The integer Range excludes its maximum, giving an index from 0 to Count-1.
        int rand = Random.Range(0, stoneSprites.Count);
        spriteRenderer.sprite = stoneSprites[rand];
        audioSource = GetComponent<AudioSource>();
        sfxMultiplyer = PlayerPrefs.GetFloat("SoundMultiplayer");
        defaultValueSFX0 = audioSource.volume;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            StartCoroutine(Wait(other));
        }
    }

    IEnumerator Wait(Collider2D other)
    {
        audioSource.Play();
        gameManager.camera.ScreenShake(0.5f, 0.5f);
        yield return new WaitForSeconds(.1f);
        // lastStep is the position before the step, so the player lands back on the tile it came
        // from.
        other.transform.GetComponent<Player>().transform.position = other.transform.GetComponent<Player>().lastStep;
        gameManager.time += 2;
    }
}
