/*
 * Smoothly follows the assigned player after each frame's movement and offers a timed screen shake
 * that runs as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    private void LateUpdate()
    {
        // A factor of 0.1 moves the camera a tenth of the remaining distance each frame and keeps
        // its own z, so the 2D view depth never changes.
        transform.position = Vector3.Lerp(transform.position, new Vector3(player.transform.position.x, player.transform.position.y, transform.position.z), 0.1f);
    }

    public void ScreenShake(float strenth, float length)
    {
        StartCoroutine(Shake(strenth, length));
    }

    IEnumerator Shake(float strength, float length)
    {
        while (length > 0) 
        {
            length -= Time.deltaTime;
            // Maps Random.value (0..1) to -strength..strength; the same offset goes to x and y, so
            // the shake moves along a diagonal.
            float quakeAmt = Random.value * strength * 2 - strength;
            Vector3 pp = transform.position;
            pp.y += quakeAmt;
            pp.x += quakeAmt;
            transform.position = pp;
            yield return new WaitForEndOfFrame();
        }
    }
}
