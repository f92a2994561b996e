/*
 * Runs one endless round. Start creates the player once, sets state to 1, and then each frame
 * reads the player's height, tracking and showing both the current and the highest value. Pressing
 * R resets the player, destroys objects tagged Enemy and starts again. Other scripts reach the
 * manager through the static instance and ask IsRunning before acting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquilibriumGameManager : MonoBehaviour
{
    public static EquilibriumGameManager instance;

    public GameObject playerPrefab;
    public GameObject blockPrefab;

    public Text heightText;
    public Text maximuHeightText;

    public float spawnPeriodSeconds;

    private int state;

    private EquilibriumPlayer player;
    private float height;
    private float maximumHeight;

    /// <summary>
    /// The first manager to wake keeps the static instance; any later copy destroys its own object.
    /// </summary>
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
        state = 0;

        GameStart();
    }

    public EquilibriumPlayer GetPlayer()
    {
        return player;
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
            player = p.GetComponent<EquilibriumPlayer>();
        }

        // Starting the best height at -5 means the first frame with the player above -5 writes the
        // best-height text.
        maximumHeight = -5f;
        state = 1;
        StartCoroutine(spawnBlock());
    }

    public void GameOver()
    {
        state = 0;
    }

    public void Restart()
    {
        player.Init();

        GameObject[] blocks = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject b in blocks)
        {
            Destroy(b);
        }

        GameStart();
    }

    IEnumerator spawnBlock()
    {
        // Loops only while state is 1 and checks once per period, so GameOver ends it at its next
        // wake.
        while (IsRunning())
        {
            yield return new WaitForSeconds(spawnPeriodSeconds);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Key Event
        if (Input.GetKeyDown(KeyCode.R))
        {
            Restart();
        }

        if (state == 0)
        {
            return;
        }

        height = player.transform.position.y;

        if (height > maximumHeight)
        {
            maximumHeight = height;
            maximuHeightText.text = maximumHeight.ToString("0.000");
        }

        if (heightText)
        {
            heightText.text = height.ToString("0.000");
        }
    }
}
