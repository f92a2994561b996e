/*
 * Puts the player at the mouse's world position, at most once per updatePeriodSeconds, and ends
 * the game when it enters an Enemy trigger.
 */
using UnityEngine;

public class QuantumPlayer : MonoBehaviour
{
    QuantumGameManager gm;

    float lastUpdateTime;

    void Start()
    {
        gm = QuantumGameManager.instance;
    }

    void Update()
    {
        if (!gm.IsRunning())
        {
            return;
        }

        if(Time.time - lastUpdateTime < gm.updatePeriodSeconds)
        {
            return;
        }

        Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(position.x, position.y, -0.5f);

        lastUpdateTime = Time.time;
    }

    public void InitTransform()
    {
        transform.position = Vector3.zero;
    }

    public void Init()
    {
        // Counting from now makes the first move after GameStart wait one full period; with 0.1 s,
        // the player moves at most ten times a second.
        lastUpdateTime = Time.time;
    }

    // Check Collision with wall
    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag != "Enemy")
        {
            return;
        }

        gm.GameOver();
    }
}
