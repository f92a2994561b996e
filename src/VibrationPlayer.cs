/*
 * Moves the player by how far the mouse moved in world space each frame, rather than to the mouse
 * position, and ends the game when it leaves an Enemy trigger while running.
 */
using UnityEngine;

public class VibrationPlayer : MonoBehaviour {

    VibrationGameManager gm;
    Vector3 lastPosition;

	// Use this for initialization
	void Start () {
        gm = VibrationGameManager.instance;
        Init();
    }
	
	// Update is called once per frame
	void Update () {
        if (!gm.IsRunning())
        {
            return;
        }

        Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 distance = position - lastPosition;
        // Dropping the z change keeps the player on its plane.
        distance.z = 0;

        transform.position = transform.position + distance;

        lastPosition = position;
	}

    public void Init()
    {
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.Euler(90, 0, 0);

        // Storing the current mouse point here stops the first frame after Init from adding the
        // mouse travel since the last round.
        lastPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    private void OnTriggerExit(Collider col)
    {
        if (!gm.IsRunning())
        {
            return;
        }

        if (col.gameObject.tag != "Enemy")
        {
            return;
        }
        
        gm.GameOver();
    }
}
