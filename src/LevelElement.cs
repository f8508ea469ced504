/*
 * A level-select entry filled in by LevelList. Update pushes its title, act and level label and
 * thumbnail into the UI whenever the shown title differs, and the button loads sceneName.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelElement : MonoBehaviour
{
    public string sceneName;
    public string levelText;
    public Sprite thumbnail;
    public Text actText;
    public Image UIthumbnail;
    public Text LevelTitle;

    // Start is called before the first frame update
    void Start() 
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(LevelTitle.text != levelText)
        {
            LevelTitle.text = levelText;
            char[] letters = sceneName.ToCharArray();
            // Reads characters 1 and 3 of names like "A2L4", which gives "ACT 2 LEVEL 4".
            actText.text =  "ACT " + letters[1] + " LEVEL " + letters[3];
            UIthumbnail.sprite = thumbnail;
        }
    }

    public void LoadLevel()
    {
        SceneManager.LoadScene(sceneName);
    }
}
