/*
 * Places the wall on the spawn circle at a random whole-degree angle, turned to that angle, and
 * moves it straight at the origin until it leaves the circle, when it is destroyed. Each physics
 * step it plays the cycled effect if the player has changed sides of the wall.
 */
using UnityEngine;

public class QuantumWall : MonoBehaviour {

    QuantumGameManager gm;

    bool initialized;

    Rigidbody rb;
    public float speed;

    float radius;
    float theta;
    
    float dir;
    QuantumPlayer player;

    // Use this for initialization
    void Start () {
        gm = QuantumGameManager.instance;
        rb = GetComponent<Rigidbody>();

        Init();
    }

    void FixedUpdate()
    {
        if (!gm.IsRunning())
        {
            rb.velocity = Vector3.zero;
            return;
        }

        if (!gm.IsInBoundary(rb.position))
        {
            Destroy(gameObject);
            return;
        }

        float currentDir = CalculateDirection(player.transform.position);
        if(dir * currentDir < 0)
        {
            QuantumSoundManager.instance.PlayEfx(true);
        }
        dir = currentDir;
    }

    public void Init()
    {
        radius = gm.spawnRadius;
        theta = Random.Range(0, 360);

        float x = radius * Mathf.Cos(Mathf.Deg2Rad * theta);
        float y = radius * Mathf.Sin(Mathf.Deg2Rad * theta);


        transform.position = new Vector2(x, y);
        transform.Rotate(0, 0, theta);

        rb.velocity = speed * (Vector3.zero - transform.position).normalized;

        player = gm.GetPlayer();
        dir = CalculateDirection(player.transform.position);
    }

    /// <summary>
    /// Returns +1 or -1 for the player's side of the line through the wall, perpendicular to its
    /// spawn radius. For theta 0 and the wall at (5,0), a is 1, b is 0 and c is -5, so a player at
    /// the origin gives d = -5 and returns -1.
    /// </summary>
    private float CalculateDirection(Vector3 pos)
    {
        Vector3 position = transform.position;

        float x = position.x;
        float y = position.y;
        float angle = Mathf.Deg2Rad * (theta + 90);

        float a = Mathf.Sin(angle);
        float b = -Mathf.Cos(angle);
        float c = -a * x - b * y;

        float d = a * pos.x + b * pos.y  + c;

        return d > 0 ? 1 : -1;
    }
}
