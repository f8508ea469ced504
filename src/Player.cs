/*
 * Moves the player in grid steps. While canMove holds, WASD moves one unit if a one-unit raycast
 * finds nothing, with each axis rate-limited by moveDelayTimer. Every step records lastStep, sets
 * lockPortal and raises the move animation flag for half a second. Portal reads and clears
 * lockPortal, and StoneSpot sends the player back to lastStep. Both audio sources follow the
 * stored sound multiplier.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[RequireComponent(typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(Animator))]
public class Player : MonoBehaviour
{
    private Rigidbody2D rb2d;
    private GameManager gameManager;
    private Animator animator;
    private SpriteRenderer spriteRenderer;
    
    /// <summary>
    /// Position before the latest key press, recorded even when the raycast blocked the step.
    /// </summary>
    [HideInInspector] public Vector3 lastStep;

    public AudioSource[] AudioSources;

    /// <summary>
    /// Seconds between steps on one axis; at 0.15 a held key steps about six or seven times a
    /// second.
    /// </summary>
    public float moveDelayTimer = 0.15f;
    /// <summary>
    /// moveDelayX gates the vertical keys (W/S) and moveDelayY the horizontal ones (A/D).
    /// </summary>
    private float moveDelayX;
    private float moveDelayY;

    public bool canMove = true;
    /// <summary>
    /// Set by every step; Portal teleports only while it is true, then clears it.
    /// </summary>
    public bool lockPortal;

    public float sfxMultiplyer;
    public float defaultValueSFX0;
    public float defaultValueSFX1;
    
    private void Start()
    {
        Init();
    }

    private void Update()
    {
        // Volumes also stop updating while movement is disabled.
        if (!canMove)
        {
            return;
        }
        Move();
        AudioSources[0].volume = defaultValueSFX0*sfxMultiplyer;
        AudioSources[1].volume = defaultValueSFX1*sfxMultiplyer;
    }

    private void Init()
    {
        rb2d = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Update indexes sources 0 and 1, so the object needs at least two AudioSource components.
        AudioSources = GetComponents<AudioSource>();
        

        GameObject gameManagerObject = GameObject.Find("GameManager");
        // Assignment inside the condition; Unity's bool conversion is false for a missing
        // component.
        if (gameManagerObject != null && (gameManager = gameManagerObject.GetComponent<GameManager>()))
        {
		}
        else
        {
            Debug.LogError("FUCK YOU ES GIBT KEINEN GAME MANAGER");
        }

        moveDelayX = moveDelayY = 0.0f;
        canMove = true;

        sfxMultiplyer = PlayerPrefs.GetFloat("SoundMultiplayer");
        defaultValueSFX0 = AudioSources[0].volume;
        defaultValueSFX1 = AudioSources[1].volume;
    }

    private void Move()
    {
        /* vertical movement (W & S) */
        if (Input.GetKey(KeyCode.W) && moveDelayX <= 0.0f)
        {
			StartCoroutine(PlayMoveAnimaion());
            lastStep = transform.position;
            if (!Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), Vector2.up, 1.0f))
            {
                transform.position += Vector3.up;
            }
            if (!lockPortal)
            {
                lockPortal = true;
            }
            // If W and S are held together, W steps and resets the delay, so the S check fails in
            // the same frame.
            moveDelayX = moveDelayTimer;
        }
        if (Input.GetKey(KeyCode.S) && moveDelayX <= 0.0f)
        {

			StartCoroutine(PlayMoveAnimaion());
			lastStep = transform.position;

			if (!Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), Vector2.down, 1.0f))
            {
                transform.position += Vector3.down;
            }

            if (!lockPortal)
            {
                lockPortal = true;
            }

            moveDelayX = moveDelayTimer;
        }
        // Decrements every frame, going below zero while idle, which still satisfies the <= 0
        // test.
        moveDelayX -= Time.deltaTime;

        /* horizontal movement (A & D) */
        if (Input.GetKey(KeyCode.A) && moveDelayY <= 0.0f)
        {

			StartCoroutine(PlayMoveAnimaion());
			lastStep = transform.position;

			if (!Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), Vector2.left, 1.0f))
            {
                transform.position += Vector3.left;
            }

            if (!lockPortal)
            {
                lockPortal = true;
            }

            moveDelayY = moveDelayTimer;
            // Facing follows horizontal input only.
            spriteRenderer.flipX = true;
        }
        if (Input.GetKey(KeyCode.D) && moveDelayY <= 0.0f)
        {
			StartCoroutine(PlayMoveAnimaion());
			lastStep = transform.position;

			if (!Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), Vector2.right, 1.0f))
            {
                transform.position += Vector3.right;
            }

            if (!lockPortal)
            {
                lockPortal = true;
            }

            moveDelayY = moveDelayTimer;
            spriteRenderer.flipX = false;
        }
        moveDelayY -= Time.deltaTime;
    }

    /// <summary>
    /// Each step starts its own run, and whichever run finishes first sets the flag false.
    /// </summary>
    IEnumerator PlayMoveAnimaion()
    {
        animator.SetBool("isMoveing", true);
        yield return new WaitForSeconds(0.5f);
        animator.SetBool("isMoveing", false);
    }
}
