/*
 * A three-page text intro. Each page types its text out one character at a time, and any key hides
 * the current page and shows the next. After the third page, a key loads Credits when the scene is
 * WinEnd and the first level otherwise. The same script serves both the opening intro and the
 * ending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour
{
    /// <summary>
    /// Starts at 0 for page one; cases 0 and 1 move to the next page, and case 2 leaves the scene.
    /// </summary>
    int introStep;

    public GameObject Introduction1;
    public TextMeshProUGUI Introduction1Text;
    public GameObject Introduction2;
    public TextMeshProUGUI Introduction2Text;
    public GameObject Introduction3;
    public TextMeshProUGUI Introduction3Text;
    string store;

    public float textSpeed = 0.025f;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(TypeSentence(Introduction1Text));
    }

    // Update is called once per frame
    void Update()
    {
        // Keys are not ignored while a page is still typing, so a page can be skipped
        // mid-sentence.
        if(Input.anyKeyDown)
        {
            switch(introStep)
            {
                case 0:
                    Introduction1.SetActive(false);
                    Introduction2.SetActive(true);
                    StartCoroutine(TypeSentence(Introduction2Text));
                    introStep++;
                break;
                case 1:
                    Introduction2.SetActive(false);
                    Introduction3.SetActive(true);
                    StartCoroutine(TypeSentence(Introduction3Text));
                    introStep++;
                break;
                case 2:
                    if(SceneManager.GetActiveScene().name == "WinEnd")
                    {
                        SceneManager.LoadScene("Credits");
                    } else
                    {
                        SceneManager.LoadScene("A1L1");
                    }
                break;
            }
        }
    }
    IEnumerator TypeSentence(TextMeshProUGUI textBox)
    {
        // The box's full text is read before it is cleared, so each page types whatever its box
        // held when its step began.
        store = textBox.text;
        textBox.text = string.Empty;
        foreach(char letter in store.ToCharArray())
        {
            textBox.text += letter;
            // With textSpeed 0.025, a 40-character page takes about one second to appear.
            yield return new WaitForSeconds(textSpeed);
        }
    }
}
