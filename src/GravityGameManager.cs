/*
 * Runs a round of the gravity game: setup, timing, spawning and mouse clicks. Start creates the
 * player, starts the music and calls GameReady, which resets the camera and player, spawns the
 * initial movable, fixed and enemy objects and shows the start panel. Space on that panel calls
 * GameStart, which sets state to 1 and starts two spawn loops. GameOver, called when the player
 * touches an enemy, sets state to 0, stops the loops and requests the end panel. Restart destroys
 * everything tagged "Enemy" or "Object" before calling GameReady again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GravityGameManager : MonoBehaviour
{
    private const string theme = "gravity";
    public static GravityGameManager instance;
    public GameObject playerPrefab;
    public GameObject movableObjectPrefab;
    public GameObject fixedObjectPrefab;
    public GameObject enemyPrefab;

    public Text timeText;
    public Text submitResult;

    // for GravityObject
    public int initialMovableObjectNumber;
    public int initialFixedObjectNumber;
    public int initialEnemyNumber;
    public float movableObjectSpawnPeriod;
    public float enemySpawnPeriod;
    public Boundary boundary;

    /// <summary>
    /// A value of 1 means a round is running and 0 means it is not. Player, objects and enemies
    /// read it through IsRunning to freeze their physics.
    /// </summary>
    private int state;

    private float startTime;
    /// <summary>
    /// Seconds since GameStart, refreshed on each running frame. It keeps its last value after
    /// GameOver, so the end-panel upload sends the final time.
    /// </summary>
    private float processTime;

    private GravityPlayer player;
    private GravityCutSceneManager cutSceneManager;
    private GravitySoundManager soundManager;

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
            player = playerObject.GetComponent<GravityPlayer>();
        }

        cutSceneManager = GravityCutSceneManager.instance;

        soundManager = GravitySoundManager.instance;
        soundManager.PlayMusic();

        GameReady();
    }

    public GravityPlayer GetPlayer()
    {
        return player;
    }

    public bool IsRunning()
    {
        return state == 1;
    }

    public void SpawnObject(GameObject obj)
    {
        // The position is uniform inside the boundary rectangle at z = 0, and the rotation is
        // random about all three axes.
        float x = Random.Range(boundary.xMin, boundary.xMax);
        float y = Random.Range(boundary.yMin, boundary.yMax);
        float ax = Random.Range(0.0f, 360.0f);
        float ay = Random.Range(0.0f, 360.0f);
        float az = Random.Range(0.0f, 360.0f);
        Instantiate(obj, new Vector3(x, y), Quaternion.Euler(ax, ay, az));
    }

    public void SpawnEnemy()
    {
        // Paired by index, the arrays give four corners built from the negated maxima. For
        // example, idx 2 places the enemy at (-xMax, -yMax), not at (xMin, yMin).
        int[] px ={1, -1, -1, 1};
        int[] py ={1, 1, -1, -1};

        int idx = Random.Range(0, 4);
        float x = px[idx] * boundary.xMax;
        float y = py[idx] * boundary.yMax;
        Instantiate(enemyPrefab, new Vector3(x, y), Quaternion.identity);
    }

    IEnumerator SpawnObjectCoroutine()
    {
        // The first object spawns at once on start and then one spawns per period. The loop ends
        // at the first check after state leaves 1, or sooner through GameOver's StopAllCoroutines.
        while (IsRunning())
        {
            SpawnObject(movableObjectPrefab);
            yield return new WaitForSeconds(movableObjectSpawnPeriod);
        }
    }

    IEnumerator SpawnEnemyCoroutine()
    {
        while (IsRunning())
        {
            SpawnEnemy();
            yield return new WaitForSeconds(enemySpawnPeriod);
        }
    }

    public void GameReady()
    {
        // Initialize
        if (timeText)
        {
            timeText.text = "0.000";
        }

        // This undoes any pan or zoom that GravityCameraController left from the previous round.
        Camera.main.transform.position = new Vector3(0f, 0f, -10f);
        Camera.main.orthographicSize = 10f;

        // Player
        player.InitTransform();

        for (int i = 0; i < initialMovableObjectNumber; ++i)
        {
            SpawnObject(movableObjectPrefab);
        }

        for (int i = 0; i < initialFixedObjectNumber; ++i)
        {
            SpawnObject(fixedObjectPrefab);
        }

        for (int i = 0; i < initialEnemyNumber; ++i)
        {
            SpawnEnemy();
        }
        // Showing the start panel is what lets Update accept Space and call GameStart.
        cutSceneManager.EnableStartCutScene();
    }

    public void GameStart()
    {
        cutSceneManager.DisableStartCutScene();

        startTime = Time.time;
        state = 1;

        // set's player's initial status
        player.Init();
        StartCoroutine(SpawnObjectCoroutine());
        StartCoroutine(SpawnEnemyCoroutine());
    }

    public void GameOver()
    {
        state = 0;
        // This stops only the coroutines on this component, the two spawn loops. Enemy stuns and
        // object line coroutines are not affected.
        StopAllCoroutines();
        
        submitResult.text = string.Empty;
        cutSceneManager.EnableEndCutScene();
        // The immediate flag lets this clip cut off any effect already playing.
        soundManager.PlayEfx(2, true);
    }

    public void Restart()
    {
        cutSceneManager.DisableEndCutScene();
        
        // Old enemies and objects are cleared first, so GameReady's new initial set does not add
        // to what is already there.
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject obj in enemies)
        {
            Destroy(obj);
        }

        GameObject[] objects = GameObject.FindGameObjectsWithTag("Object");
        foreach (GameObject obj in objects)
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

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Exit();
        }

        // Space counts only while the start panel is visible, and GameStart hides it, so one press
        // starts one round.
        if (cutSceneManager.IsStartCutScene() && Input.GetKeyDown(KeyCode.Space))
        {
            GameStart();
        }

        // Before the start and after game over, the timer and clicks below are ignored.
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

        if (Input.GetMouseButtonDown(0))
        {
            // Interaction
            RaycastHit rayHit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // A sphere of radius 1 along the click ray also catches near misses. The first
            // collider hit goes to the player, which ignores anything not tagged "Player" or
            // "Object".
            if(Physics.SphereCast(ray, 1f, out rayHit))
            {    
                player.Interaction(rayHit.collider.gameObject);
            }
        }
    }
}
