/*
 * Moves the ball at a fixed speed, sends it back after each collision, and reports to the game
 * manager each time it leaves a trigger.
 */
using UnityEngine;

public class TurbineBall : MonoBehaviour
{
    const int INF = 9999;

    TurbineGameManager gm;
    Rigidbody rb;

    public float initialVelocity;

    // Use this for initialization
    void Start()
    {
        gm = TurbineGameManager.instance;
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if (!gm.IsRunning())
        {
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            return;
        }
    }

    public void InitTransform()
    {
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
    }

    public void Init()
    {
        rb.velocity = new Vector3(initialVelocity, 0);
    }

    private void OnCollisionExit(Collision col)
    {
        // The speed is reset to initialVelocity and the direction reversed: with 5 and a velocity
        // of (3,4), it becomes (-3,-4).
        rb.velocity = -initialVelocity * rb.velocity.normalized;

        TurbineSoundManager.instance.PlayEfx(1, true);
    }

    private void OnTriggerExit(Collider col)
    {
        gm.CheckRotation(INF);
    }
}
