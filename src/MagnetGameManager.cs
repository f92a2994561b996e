/*
 * Runs the magnet game and defines Boundary, the rectangle type used for the player's movement
 * limits and for the enemy spawn area. Start creates the player, starts the music and calls
 * GameReady, which resets the timer text and the player and shows the start panel. GameStart sets
 * state to 1 and starts an enemy spawn loop and a loop that shortens the spawn period over time.
 * GameOver stops both and requests the end panel, and Restart destroys every enemy before calling
 * GameReady again. The elapsed time in processTime is uploaded with the "magnet" theme.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Serializable lets Unity show and save the four floats when a Boundary is a field of a component.
/// </summary>
[System.Serializable]
public class Boundary
{
    public float xMin, xMax, yMin, yMax;
}

public class MagnetGameManager : MonoBehaviour
{
    private const string theme = "magnet";
    public static MagnetGameManager instance;
    public GameObject playerPrefab;
    public GameObject enemyPrefab;
    public Material north;
    public Material south;

    public Text timeText;
    public Text submitResult;

    public float initialSpawnPeriodSeconds;
    public float finalSpawnPeriodSeconds;
    public float deltaSpawnPeriodSeconds;
    public float updateDifficultyPeriodSeconds;
    public Boundary boundary;
    /// <summary>
    /// Enemies spawn on this rectangle's edges, and IsInBoundary tests against it. The boundary
    /// field above limits only the player's movement.
    /// </summary>
    public Boundary spawnPosition;

    private int state;

    private float startTime;
    private float processTime;
    /// <summary>
    /// The current wait between spawns. GameStart resets it and UpdateDifficulty lowers it.
    /// </summary>
    private float spawnPeriodSeconds;

    private MagnetPlayer player;
    private MagnetCutSceneManager cutSceneManager;
    private MagnetSoundManager soundManager;

    void Awake()
    {
        if(instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
    }

    void Start()
    {
        if(player == null)
        {
            GameObject playerObject = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            player = playerObject.GetComponent<MagnetPlayer>();
        }

        cutSceneManager = MagnetCutSceneManager.instance;

        soundManager = MagnetSoundManager.instance;
        soundManager.PlayMusic();

        GameReady();
    }

    public MagnetPlayer GetPlayer()
    {
        return player;
    }

    public bool IsRunning()
    {
        return state == 1;
    }

    /// <summary>
    /// Edges count as inside. A Vector3 argument such as Rigidbody.position converts implicitly and
    /// drops z.
    /// </summary>
    public bool IsInBoundary(Vector2 position)
    {
        if (position.x < spawnPosition.xMin) return false;
        if (position.x > spawnPosition.xMax) return false;
        if (position.y < spawnPosition.yMin) return false;
        if (position.y > spawnPosition.yMax) return false;
        return true;
    }

    public void GameReady()
    {
        // Initialize
        if (timeText)
        {
            timeText.text = "0.000";
        }
        
        // Player
        player.InitTransform();
        
        cutSceneManager.EnableStartCutScene();
    }

    public void GameStart()
    {
        cutSceneManager.DisableStartCutScene();

        startTime = Time.time;
        state = 1;
        // Resetting here keeps a restarted round from inheriting the previous round's shortened
        // period.
        spawnPeriodSeconds = initialSpawnPeriodSeconds;

        // set's player's initial status
        player.Init();
        StartCoroutine(spawnEnemy());
        StartCoroutine(UpdateDifficulty());
    }

    public void GameOver()
    {
        state = 0;
        // This stops both the spawn loop and the difficulty loop on this component.
        StopAllCoroutines();
        
        submitResult.text = string.Empty;
        cutSceneManager.EnableEndCutScene();
        soundManager.PlayEfx(2, true);
    }

    public void Restart()
    {
        cutSceneManager.DisableEndCutScene();
        
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject obj in enemies)
        {
            Destroy(obj);
        }

        GameReady();
    }

    public void Exit()
    {
        SceneManager.LoadScene("Intro");
    }

    public void UploadScore(string nickname)
    {
        ServerManager.instance.UploadScore(nickname, processTime, theme);
    }

    IEnumerator spawnEnemy()
    {
        while (IsRunning())
        {
            // This position is temporary: the new enemy's Start calls Init, which moves it onto a
            // spawn edge.
            Instantiate(enemyPrefab, new Vector3(50, 50), Quaternion.identity);
            // The period is read on each pass, so a change from UpdateDifficulty applies from the
            // next interval.
            yield return new WaitForSeconds(spawnPeriodSeconds);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Exit();
        }

        if (cutSceneManager.IsStartCutScene() && Input.GetKeyDown(KeyCode.Space))
        {
            GameStart();
        }

        // Before the start and after game over, the timer is not updated.
        if (state == 0)
        {
            return;
        }

        // if not runnig loop don't execute following

        processTime = Time.time - startTime;
        if (timeText)
        {
            timeText.text = processTime.ToString("0.000");
        }
    }

    IEnumerator UpdateDifficulty()
    {
        // The first reduction happens only after one full update period.
        yield return new WaitForSeconds(updateDifficultyPeriodSeconds);
        while (IsRunning())
        {
            // With initial 2, final 0.5 and delta 0.4, the period steps 2, 1.6, 1.2, 0.8, then 0.5
            // (0.4 raised to the floor), and stays there.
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
