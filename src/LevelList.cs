/*
 * Builds the level-select screen by turning each Inspector LevelItem into an entry under
 * ListParent, with its title, thumbnail and scene name. Background music plays meanwhile, scaled
 * by the saved music multiplier.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class LevelItem
{
    public int actID;
    public int levelID;
    public string name;
    public Sprite thumbnail;
}

public class LevelList : MonoBehaviour
{

    public LevelItem[] levelList;
    public GameObject levelPrefab;
    public GameObject ListParent;
    public AudioSource audioSource;
    public float defaultValue;
    public float musicMultiplyer;

    // Start is called before the first frame update
    void Start()
    {
        foreach (LevelItem li in levelList)
        {
            GameObject temp = Instantiate(levelPrefab, ListParent.transform);
            temp.GetComponent<LevelElement>().levelText = li.name;
            // actID 2 and levelID 4 give "A2L4", the scene-name form GameManager loads and
            // LevelElement reads digits from.
            temp.GetComponent<LevelElement>().sceneName = "A"+li.actID+"L"+li.levelID;
            temp.GetComponent<LevelElement>().thumbnail = li.thumbnail;
        }

        audioSource.Play();

        musicMultiplyer = PlayerPrefs.GetFloat("MusicMultiplyer");
        // The base volume is captured once, so Update's scaling never compounds; a missing
        // preference key reads as 0 and mutes the music.
        defaultValue = audioSource.volume;
    }

    // Update is called once per frame
    void Update()
    {
        audioSource.volume = defaultValue * musicMultiplyer;
    }

    public void ChangeToMenu()
    {
        SceneManager.LoadScene("Menu");
    }
}
