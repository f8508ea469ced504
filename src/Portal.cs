/*
 * Teleports a Player that enters the trigger to partnerPortal. The sound plays first, then after
 * 0.1 s the move happens only if lockPortal is set, and clearing it stops the partner portal from
 * sending the player straight back.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using System.Collections;

public class Portal : MonoBehaviour
{
    public GameObject partnerPortal;
    public AudioSource audioSource;

    public float sfxMultiplyer;
    public float defaultValueSFX0;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        sfxMultiplyer = PlayerPrefs.GetFloat("SoundMultiplayer");
        defaultValueSFX0 = audioSource.volume;
    }
    
    void Update()
    {
        audioSource.volume = sfxMultiplyer*defaultValueSFX0;
    }
    
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Fires for any collider, so the sound plays for non-players too.
        StartCoroutine(WaitTillTeleportation(other));
    }

    IEnumerator WaitTillTeleportation(Collider2D other)
    {
        audioSource.Play();
        yield return new WaitForSeconds(0.1f);
        
        Player player;
        if ((player = other.transform.GetComponent<Player>()))
        {
            if (partnerPortal == null)
            {
                yield break;
            }
            if (!player.lockPortal)
            {
                yield break;
            }
                
            player.transform.position = partnerPortal.transform.position;
            // The player must take another step before any portal works again.
            player.lockPortal = false;
        }
    }
}
