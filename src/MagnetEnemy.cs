/*
 * Moves a magnetic enemy under an inverse-square force from the player. In Start, Init places it
 * on a random edge of the spawn area with a random pole and material, and gives it a velocity
 * aimed at the player's current position. Each physics step it is then pulled toward the player
 * when their poles differ and pushed away when they match, with a force of size magneticWeight /
 * distance². It is destroyed once it leaves the spawn rectangle and held still while the game is
 * not running.
 */
using UnityEngine;

public class MagnetEnemy : MonoBehaviour
{
    private MagnetGameManager gm;
    private MagnetPlayer player;
    private Rigidbody rb;
    private MeshRenderer mesh;
    /// <summary>
    /// The pole is 0 or 1 and is compared with the player's pole. 0 gets the north material and 1
    /// the south.
    /// </summary>
    [HideInInspector] public int pole;
    public float initialSpeedMin;
    public float initialSpeedMax;
    public float magneticWeight;

    void Start()
    {
        gm = MagnetGameManager.instance;
        player = gm.GetPlayer();
        rb = GetComponent<Rigidbody>();
        mesh = GetComponent<MeshRenderer>();

        Init();
    }

    void FixedUpdate()
    {
        if (!gm.IsRunning())
        {
            rb.velocity = Vector3.zero;
            return;
        }

        // Destroyed if out of boundary
        if (!gm.IsInBoundary(rb.position))
        {
            Destroy(gameObject);
            return;
        }
        
        // Matching poles give -1, which points the force away from the player. Different poles
        // give +1, toward it.
        int poleOp = (pole == player.pole) ? -1: 1;
        Vector3 dist = player.transform.position - transform.position;
        float distSqr = dist.sqrMagnitude;
        // The force size is magneticWeight / d². With weight 8, it is 2 at distance 2 and 0.5 at
        // distance 4.
        rb.AddForce(poleOp * magneticWeight * dist.normalized / distSqr);
    }

    Vector3 GetSpawnPosition(int type)
    {
        Vector3 spawnPos = Vector3.zero;
        // The coordinate along the chosen edge is uniform, so spawns spread over the whole side.
        if (type == 0) // x-
        {
            spawnPos.x = gm.spawnPosition.xMin;
            spawnPos.y = Random.Range(gm.spawnPosition.yMin, gm.spawnPosition.yMax);
        }
        else if (type == 1) // x+
        {
            spawnPos.x = gm.spawnPosition.xMax;
            spawnPos.y = Random.Range(gm.spawnPosition.yMin, gm.spawnPosition.yMax);
        }
        else if (type == 2) // y-
        {
            spawnPos.x = Random.Range(gm.spawnPosition.xMin, gm.spawnPosition.xMax);
            spawnPos.y = gm.spawnPosition.yMin;
        }
        else // y+
        {
            spawnPos.x = Random.Range(gm.spawnPosition.xMin, gm.spawnPosition.xMax);
            spawnPos.y = gm.spawnPosition.yMax;
        }

        return spawnPos;
    }

    Vector3 GetInitialVelocity(Vector3 enemyPosition)
    {
        Vector3 playerPosition = player.transform.position;

        // Random initial speed
        float speed = Random.Range(initialSpeedMin, initialSpeedMax);
        // The aim uses the player's position at spawn time only. After that the magnetic force
        // alone steers the enemy.
        Vector3 initVel = speed * (playerPosition - enemyPosition).normalized;

        return initVel;
    }

    public void Init()
    {
        // Set initial position
        int type = Random.Range(0, 4);
        transform.position = GetSpawnPosition(type);
        rb.velocity = GetInitialVelocity(transform.position);
        // With integer arguments the upper bound is excluded, so the pole is 0 or 1.
        pole = Random.Range(0, 2);

        // Set mesh
        if (pole == 0)
        {
            mesh.material = gm.north;
        }
        else
        {
            mesh.material = gm.south;
        }
    }
}
