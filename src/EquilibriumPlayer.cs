/*
 * Moves the player rigidbody sideways from horizontal input while the game runs, and lets blocks
 * reverse or bounce it through Reverse.
 */
using UnityEngine;

public class EquilibriumPlayer : MonoBehaviour
{
    EquilibriumGameManager gm;
    Rigidbody rb;

    public float speed;
    public float bouncedVelocity;

    // Use this for initialization
    void Start()
    {
        gm = EquilibriumGameManager.instance;
        rb = GetComponent<Rigidbody>();

        Init();
    }

    void FixedUpdate()
    {
        if (!gm.IsRunning())
        {
            return;
        }

        float h = Input.GetAxis("Horizontal");

        // In FixedUpdate, Time.deltaTime is the fixed step: with speed 1, full input and a 0.02 s
        // step, x is 0.02 and the x velocity is 40, while the vertical velocity is kept.
        float x = speed * h * Time.deltaTime;
        rb.velocity = new Vector3(2000 * x, rb.velocity.y);
    }

    public void Init()
    {
        rb.velocity = Vector3.zero;
        rb.position = new Vector3(0, 0, 0);
    }

    public void Reverse(int axis)
    {
        Vector3 currentVelocity = rb.velocity;

        if (axis == 0)
        {
            rb.velocity = new Vector3(-currentVelocity.x, currentVelocity.y);
        }
        else
        {
            rb.velocity = new Vector3(currentVelocity.x, bouncedVelocity);
        }
    }
}
