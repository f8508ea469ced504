/*
 * Marks an animal as hit the first time a Player-tagged collider enters its trigger. The hit
 * removes it from the manager's animal list, costs one life and shows the hit sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimalSpot : MonoBehaviour
{
    public GameManager gameManager;
    public Sprite hitSprite;
    bool hasBeenKilled;

    void Start()
    {
        Init();
    }

    void Update()
    {
    }

    private void Init()
    {
        hasBeenKilled = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The flag makes later overlaps do nothing, so one animal takes at most one life.
        if (!hasBeenKilled && other.tag == "Player")
        {
            gameManager.animalObjects.Remove(this.gameObject);
            hasBeenKilled = true;
            gameManager.lives -= 1;
            ChangeSprite();
        }
    }

    private void ChangeSprite()
    {
        GetComponent<SpriteRenderer>().sprite = hitSprite;
    }
}
