/*
 * Pulls the ball toward center, the origin by default, like a spring while the game runs, and
 * stops it otherwise.
 */
using UnityEngine;

public class VibrationBall : MonoBehaviour {

    VibrationGameManager gm;
    Rigidbody rb;
    Vector3 center;

    public float initialVelocity;
    public float coefficient;

	// Use this for initialization
	void Start () {
        gm = VibrationGameManager.instance;
        rb = GetComponent<Rigidbody>();

        Init();
	}
	
	void FixedUpdate () {
        if (!gm.IsRunning())
        {
            rb.velocity = Vector3.zero;
            return;
        }

        Vector3 distance = center - transform.position;
        float magnitude = distance.magnitude;
        // The force is coefficient times the offset: at (2,0,0) with coefficient 3, the push is
        // (-6,0,0).
        rb.AddForce(coefficient * magnitude * distance.normalized);
	}

    public void Init()
    {
        transform.position = Vector3.zero;
        rb.velocity = new Vector3(initialVelocity, 0);
    }
}
