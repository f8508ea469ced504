/*
 * Runs one level. At start it spawns the player, gathers the tagged grass, stone and animal
 * objects into lists, and gives each spot a reference back to this manager; it then finds the
 * camera, music and UI panels by name. Spots report back through the shared lists and fields, and
 * mowing grass calls CheckState, which shows the win screen once no grass is left. Update counts
 * elapsed time against timeLimit, switches to intense music in the last 30 seconds and shows the
 * lose screen when time runs out. Both end states clear updateTime, which stops the timer checks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class GameManager : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject playerPrefab;
    public GameObject grasPrefab;
    public GameObject animalPrefab;
    public GameObject stonePrefab;

    /// <summary>
    /// AnimalSpot lowers this on each hit; InitGame resets it to 3.
    /// </summary>
    public int lives = 3;
    public List<GameObject> grasObjects = new List<GameObject>();
    public List<GameObject> animalObjects = new List<GameObject>();
    public List<GameObject> stoneObjects = new List<GameObject>();
    [Header("GameData")]
    public Vector3 spawnPoint;
    public int score;
    public GameObject crystalObject;
    public GameObject player;
    public bool crystalCollected = false;
    public MusicController music;

    public float time = 0.0f;

    public float timeLimit = 60.0f;
    bool updateTime = true;

    public CameraController camera;
    [Header("WinScreen")]
    public GameObject winScreen;
    public GameObject RingCollectedPannelOff;
    public GameObject RingCollectedPannelOn;
    public GameObject winScreenDiamon;
    public Text timeText;
    public Text timeTextWinscreen;
    int remainingTime;
    [Header("LoseSceen")]
    public GameObject loseScreen;

    [Header("LevelIndex")]
    public int act = 1;
    public int level = 1;

    // Start is called before the first frame update
    void Start()
    {
        InitGame();
    }

    void Update()
    {
        time += Time.deltaTime;
        // The cast truncates, so timeLimit 60 and time 12.7 give 47.
        remainingTime = (int)(timeLimit - time);
        // Once a win or loss clears updateTime, Update returns here, so the music switch and lose
        // checks below stop repeating every frame.
        if(updateTime)
            timeText.text = remainingTime.ToString();
        else 
            return;

        // This is true on every frame of the last 30 seconds, so ChangeToIntense is called again
        // on each of them.
        if(timeLimit - time <= 30)
        {
            music.ChangeToIntense();
        }
        if(time >= timeLimit)
        {
            ShowLoseScreen();
            player.GetComponent<Player>().canMove = false;
        }
    }

    private void InitGame()
    {
        // The player must exist before the camera is given it below.
        player = Instantiate<GameObject>(playerPrefab, spawnPoint, Quaternion.identity);
        lives = 3;
        GameObject[] objects;

        // get all grass objects
        objects = GameObject.FindGameObjectsWithTag("Grass");
        foreach (GameObject obj in objects) {
            grasObjects.Add(obj);
            // Each tagged object needs this component, or the null from GetComponent makes the
            // assignment throw.
            obj.GetComponent<GrasSpot>().gameManager = this;
        }
        // get all stone objects
        objects = GameObject.FindGameObjectsWithTag("Stone");
        foreach (GameObject obj in objects) {
            stoneObjects.Add(obj);
            obj.GetComponent<StoneSpot>().gameManager = this;
        }
        // get all animal objects
        objects = GameObject.FindGameObjectsWithTag("Animal");
        foreach (GameObject obj in objects) {
            animalObjects.Add(obj);
            obj.GetComponent<AnimalSpot>().gameManager = this;
        }
        
        // get crystal object
        crystalObject = GameObject.FindWithTag("Crystal");
        // A crystal is optional: a missing object converts to false, so levels without one skip
        // the hookup.
        if(crystalObject)
        {
            crystalObject.GetComponent<CrystalSpot>().GameManager = this;
        }
        crystalCollected = false;

        camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraController>();
        camera.player = player;

        music = GameObject.Find("AudioController").GetComponent<MusicController>();

        winScreen = GameObject.Find("WinPanel");
        timeTextWinscreen= GameObject.Find("SecondsRemained").GetComponent<Text>();
        RingCollectedPannelOff = GameObject.Find("RingCollectedPanelDeactivated");
        RingCollectedPannelOn = GameObject.Find("RingCollectedPanelActivated");
        winScreenDiamon = GameObject.Find("HasCollectedDiamond");
        // GameObject.Find only returns active objects, so the panels are looked up while active
        // and hidden afterwards.
        winScreen.SetActive(false);

        loseScreen = GameObject.Find("LosePanel");
        loseScreen.SetActive(false);

        RingCollectedPannelOff.SetActive(true);
        RingCollectedPannelOn.SetActive(false);

        timeText = GameObject.Find("RemainingTime").GetComponent<Text>();
    }

    public void CheckState()
    {
        // if no objects left => win
        if(grasObjects.Count == 0)
        {
            music.ChangeToVictory();
            //  show win text and stop player
            winScreen.SetActive(true);
            timeTextWinscreen.text = remainingTime + " SECONDS REMAINED";
            if(crystalCollected)
            {
                // Shows the crystal icon on the win screen by copying the sprite of the active
                // ring panel's first child.
                winScreenDiamon.GetComponent<Image>().sprite = RingCollectedPannelOn.transform.GetChild(0).GetComponent<Image>().sprite;
            }
            player.GetComponent<Player>().canMove = false;
            updateTime=false;
        }
    }

    public void ShowLoseScreen()
    {
        music.ChangeToLose();
        if(!loseScreen.activeInHierarchy)
        {
            loseScreen.SetActive(true);
        }
        updateTime = false;
    }

    public void LoadNextLevel()
    {
        // increment level
        if(level++ >= 5)
        {
            if (act++ >= 3)
            {
                SceneManager.LoadScene("WinEnd");
            } else 
            {
                level = 1;
                SceneManager.LoadScene("A" + act + "L" + level);
            }
        } else 
        {
            SceneManager.LoadScene("A" + act + "L" + level);
        }
    }

    public void GoToMainMenu()
    {  
        SceneManager.LoadScene("LevelSelect");
    }

    public void Retry()
    {
        // Reloading the scene creates a fresh manager, so the lists, lives and timer all start
        // over.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
