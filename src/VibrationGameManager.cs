/*
 * Starts the vibration round at scene start, creating the player and ball once and timing the
 * round until GameOver sets state to 0. Pressing R resets the player and ball and calls GameStart
 * again, which resets the camera and the start time without making new objects. Other scripts read
 * IsRunning through the static instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class VibrationGameManager : MonoBehaviour {

    public static VibrationGameManager instance;

    public GameObject playerPrefab;
    public GameObject ballPrefab;

    public Text timeText;

    private int state;
    private float startTime;
    private float processTime;

    private VibrationPlayer player;
    private VibrationBall ball;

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
    void Start () {
        GameStart();
    }
	
    public VibrationPlayer GetPlayer()
    {
        return player;
    }

    public VibrationBall GetBall()
    {
        return ball;
    }
    
	public bool IsRunning()
    {
        return state == 1;
    }
    

    public void GameStart()
    {
        if (player == null)
        {
            GameObject p = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            player = p.GetComponent<VibrationPlayer>();
        }

        if (ball == null)
        {
            GameObject b = Instantiate(ballPrefab, Vector3.zero, Quaternion.identity);
            ball = b.GetComponent<VibrationBall>();
        }

        // Resetting the camera here on every start, restarts included, returns the view to the
        // same place each round.
        Camera.main.transform.position = new Vector3(0, 0, -10);

        startTime = Time.time;
        state = 1;
    }

    public void GameOver()
    {
        state = 0;
    }

    public void Restart()
    {
        player.Init();
        ball.Init();

        GameStart();
    }

    // Update is called once per frame
    void Update () {
        // Key Event
        if (Input.GetKeyDown(KeyCode.R))
        {
            Restart();
        }

        if (state == 0)
        {
            return;
        }

        // Elapsed time is only updated while running, so the shown time stops at GameOver.
        processTime = Time.time - startTime;
        if (timeText)
        {
            timeText.text = processTime.ToString("0.000");
        }
    }
}
