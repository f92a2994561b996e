/*
 * Drives the quantum round. Start creates the player once and shows the start panel, Space calls
 * GameStart, and GameStart launches two coroutines: one spawns walls and one shortens the spawn
 * period. A wall touching the player calls GameOver, which stops those coroutines, freezes the
 * elapsed time used as the score and opens the end panel. Restart destroys objects tagged Enemy
 * and returns to the start panel, while walls and the player read IsRunning, spawnRadius and
 * updatePeriodSeconds from the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class QuantumGameManager : MonoBehaviour
{
    private const string theme = "quantum";

    public static QuantumGameManager instance;

    public GameObject playerPrefab;
    public GameObject wallPrefab;

    public Text timeText;
    public Text submitResult;

    public float initialSpawnPeriodSeconds;
    public float finalSpawnPeriodSeconds;
    public float deltaSpawnPeriodSeconds;

    public float updateDifficultyPeriodSeconds;
    public float updatePeriodSeconds;

    public float spawnRadius;

    private int state;

    private float startTime;
    private float processTime;

    private float spawnPeriodSeconds;

    private QuantumPlayer player;
    private QuantumCutSceneManager cutSceneManager;
    private QuantumSoundManager soundManager;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
    }


    // Use this for initialization
    void Start()
    {

        if (player == null)
        {
            GameObject p = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            player = p.GetComponent<QuantumPlayer>();
        }

        // Awake runs on every object in the scene before any Start, so both singletons are set by
        // now.
        cutSceneManager = QuantumCutSceneManager.instance;
        soundManager = QuantumSoundManager.instance;
        soundManager.PlayMusic();

        GameReady();
    }

    public QuantumPlayer GetPlayer()
    {
        return player;
    }

    public bool IsRunning()
    {
        return state == 1;
    }

    /// <summary>
    /// Walls spawn on this radius; the small margin keeps a fresh wall whose rounded position
    /// lands just past it, while one gone past it is removed.
    /// </summary>
    public bool IsInBoundary(Vector2 position)
    {
        return position.magnitude <= spawnRadius + 0.001f;
    }

    public void GameReady()
    {
        if (timeText)
        {
            timeText.text = "0.000";
        }

        player.InitTransform();
        cutSceneManager.EnableStartCutScene();
    }

    public void GameStart()
    {
        cutSceneManager.DisableStartCutScene();

        startTime = Time.time;
        state = 1;

        spawnPeriodSeconds = initialSpawnPeriodSeconds;

        player.Init();
        StartCoroutine(spawnWall());
        StartCoroutine(UpdateDifficulty());
    }

    public void GameOver()
    {
        state = 0;

        // This stops both coroutines started by GameStart, so a later GameStart begins fresh ones
        // instead of running two spawners.
        StopAllCoroutines();
        
        submitResult.text = string.Empty;
        cutSceneManager.EnableEndCutScene();
        soundManager.PlayEfx(2, true);
    }

    // Terminate all wall and time 0
    public void Restart()
    {
        cutSceneManager.DisableEndCutScene();

        GameObject[] walls = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject w in walls)
        {
            Destroy(w);
        }

        GameReady();
    }

    public void Exit()
    {
        SceneManager.LoadScene("Intro");
    }

    public void UploadScore(string nickname)
    {
        // processTime stops updating once state is 0, so the uploaded score is the survival time
        // at GameOver.
        ServerManager.instance.UploadScore(nickname, processTime, theme);
    }
    
    IEnumerator spawnWall()
    {
        while (IsRunning())
        {
            // The wall moves itself onto the spawn circle in its own Start, so this is only where
            // it is created. One wall spawns at once, then one per period.
            Instantiate(wallPrefab, new Vector2(50, 50), Quaternion.identity);

            yield return new WaitForSeconds(spawnPeriodSeconds);
        }
    }
    
    void Update()
    {

        // Key Event
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Exit();
        }

        if(cutSceneManager.IsStartCutScene() && Input.GetKeyDown(KeyCode.Space))
        {
            GameStart();
        }

        if (state == 0)
        {
            return;
        }

        processTime = Time.time - startTime;
        if (timeText)
        {
            timeText.text = processTime.ToString("0.000");
        }
    }
    
    IEnumerator UpdateDifficulty()
    {
        // The first step waits a full period; after that, each period cuts the spawn delay by
        // deltaSpawnPeriodSeconds down to the floor. For example, 2 with delta 0.3 and floor 1.5
        // gives 1.7, then 1.5, and stays there.
        yield return new WaitForSeconds(updateDifficultyPeriodSeconds);

        while (IsRunning())
        {
            if (spawnPeriodSeconds > finalSpawnPeriodSeconds)
            {
                spawnPeriodSeconds -= deltaSpawnPeriodSeconds;

                if (spawnPeriodSeconds < finalSpawnPeriodSeconds)
                {
                    spawnPeriodSeconds = finalSpawnPeriodSeconds;
                }
            }

            yield return new WaitForSeconds(updateDifficultyPeriodSeconds);
        }
    }
}
