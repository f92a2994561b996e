/*
 * Runs the turbine round. It makes the player and ball once, shows the start panel, and on Space
 * starts timing, refills hp and raises the top of the target range over time. Each report to
 * CheckRotation compares a rotation count with the current target, costing hp per unit of
 * difference or restoring some on a match, then draws a new target. When hp reaches 0 it calls
 * GameOver, and Update shows the elapsed time, hp and the gap to the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TurbineGameManager : MonoBehaviour
{
    private const string theme = "turbine";

    public static TurbineGameManager instance;

    public GameObject playerPrefab;
    public GameObject ballPrefab;

    public Text timeText;
    public Text remainingRotationText;
    public Text submitResult;
    public Slider hpBar;

    public int maxHp;
    public int hpPenaltyOnLessRotation;
    public int hpPenaltyOnMoreRotation;
    public int hpGainOnCorrectRoation;

    public int initialMaxRotation;
    public int finalMaxRotation;
    public int deltaMaxRotation;

    public float updateDifficultyPeriodSeconds;

    private int state;
    private float startTime;
    private float processTime;

    private int minRoation;
    private int maxRotation;
    private int targetRotation;

    private int hp;
    private int remainingRotation;

    private TurbinePlayer player;
    private TurbineBall ball;

    private TurbineCutSceneManager cutSceneManager;
    private TurbineSoundManager soundManager;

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
            player = p.GetComponent<TurbinePlayer>();
        }

        if (ball == null)
        {
            GameObject b = Instantiate(ballPrefab, Vector3.zero, Quaternion.identity);
            ball = b.GetComponent<TurbineBall>();
        }

        cutSceneManager = TurbineCutSceneManager.instance;
        soundManager = TurbineSoundManager.instance;
        soundManager.PlayMusic();
        GameReady();
    }

    public TurbinePlayer GetPlayer()
    {
        return player;
    }

    public bool IsRunning()
    {
        return state == 1;
    }

    public void GameReady()
    {
        // The bar starts full; Update writes hp / maxHp every frame, so hp is full too.
        hp = maxHp;
        if (hpBar)
        {
            hpBar.value = 1;
        }

        if (timeText)
        {
            timeText.text = "0.000";
        }

        if (remainingRotationText)
        {
            remainingRotationText.text = "0";
        }

        player.InitTransform();
        ball.InitTransform();

        cutSceneManager.EnableStartCutScene();
    }

    public void GameStart()
    {
        cutSceneManager.DisableStartCutScene();

        startTime = Time.time;
        targetRotation = 0;

        hp = maxHp;
        state = 1;

        // Targets start in the range up to initialMaxRotation; UpdateDifficulty widens it while
        // the round runs.
        maxRotation = initialMaxRotation;

        player.Init();
        ball.Init();

        StartCoroutine(UpdateDifficulty());
    }

    public void GameOver()
    {
        hp = 0;
        state = 0;

        // Stops the difficulty coroutine so that a restarted round does not run two of them.
        StopAllCoroutines();

        submitResult.text = string.Empty;
        cutSceneManager.EnableEndCutScene();
        soundManager.PlayEfx(2, true);
    }

    public void Restart()
    {
        cutSceneManager.DisableEndCutScene();
        // GameReady refills hp; state and targets are reset by the next GameStart.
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

    public void CheckRotation(int rotation)
    {
        if (targetRotation != rotation)
        {
            // The cost scales with the gap and its sign. With target 3, rotation 1 and a
            // less-rotation penalty of 10, hp falls by 20; a rotation of 5 costs the same gap at
            // the more-rotation rate.
            int minus = Mathf.Abs(targetRotation - rotation);

            if (rotation < targetRotation)
            {
                hp -= hpPenaltyOnLessRotation * minus;
            }
            else
            {
                hp -= hpPenaltyOnMoreRotation * minus;
            }

            if (hp <= 0)
            {
                // GameOver runs before a new target is drawn, so the last target stays as it was.
                GameOver();
                return;
            }
        }
        else
        {
            // Gain applies only below maxHp and can overshoot: 95 + 10 gives 105 of 100.
            if (hp < maxHp)
            {
                hp += hpGainOnCorrectRoation;
            }
        }

        Schedule();
    }

    private void Schedule()
    {
        // The integer overload excludes the top value, hence the + 1: with minRoation 0 and
        // maxRotation 4, the target is one of 0 to 4. minRoation is private and only read in this
        // class, so it stays at 0.
        targetRotation = Random.Range(minRoation, maxRotation + 1);
    }

    // Update is called once per frame
    void Update()
    {
        // Key Event
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Exit();
        }

        if (cutSceneManager.IsStartCutScene() && Input.GetKeyDown(KeyCode.Space))
        {
            GameStart();
        }

        // The bar is refreshed before the state check, so after GameOver sets hp to 0 it shows
        // empty.
        if (hpBar)
        {
            hpBar.value = (float)hp / maxHp;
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

        // Positive while the player's rotation is below the target, negative once it goes past.
        remainingRotation = targetRotation - player.GetCurrentRotation();
        if (remainingRotationText)
        {
            remainingRotationText.text = remainingRotation.ToString();
        }
    }

    IEnumerator UpdateDifficulty()
    {
        // After one full period, each period raises maxRotation by deltaMaxRotation up to the
        // ceiling: 2 with delta 3 and ceiling 6 gives 5, then 6.
        yield return new WaitForSeconds(updateDifficultyPeriodSeconds);

        while (IsRunning())
        {
            if (maxRotation < finalMaxRotation)
            {
                maxRotation += deltaMaxRotation;

                if (maxRotation > finalMaxRotation)
                {
                    maxRotation = finalMaxRotation;
                }
            }

            yield return new WaitForSeconds(updateDifficultyPeriodSeconds);
        }
    }
}
