/*
 * A grass tile with a random sprite that the player mows on contact. Mowing removes it from the
 * manager's grass list, runs the win check, hides the tile and plays the player's mowing sound if
 * it is idle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SpriteRenderer))]
public class GrasSpot : MonoBehaviour
{
    public List<Sprite> grasSprites = new List<Sprite>();

    SpriteRenderer spriteRenderer;
    bool hasBeenMown;

    public GameManager gameManager;

    void Start()
    {
        Init();
    }

    void Update()
    {
    }

    private void Init()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // The integer Range excludes its maximum, giving an index from 0 to Count-1; an empty
        // sprite list makes the indexing throw.
        int randomIndex = Random.Range(0, grasSprites.Count);
        spriteRenderer.sprite = grasSprites[randomIndex];
        hasBeenMown = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!hasBeenMown && other.tag == "Player")
        {
            gameManager.grasObjects.Remove(this.gameObject);
            hasBeenMown = true;
            // The removal comes before CheckState so that mowing the last tile brings the count to
            // zero and triggers the win.
            gameManager.CheckState();
            gameObject.SetActive(false);
            if(!other.GetComponent<Player>().AudioSources[1].isPlaying)
            {
                other.GetComponent<Player>().AudioSources[1].Play();
            }
        }
    }
}
