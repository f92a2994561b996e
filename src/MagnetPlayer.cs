/*
 * Moves the magnet player and flips its pole. While a round runs, the input axes move it each
 * frame by a fixed step, smaller while Left Shift is held, clamped to the manager's boundary.
 * Space toggles the pole between 0 and 1, updates the material and plays the effect with the
 * pole's index. Touching an enemy of the other pole stops the particles and ends the game, while
 * same-pole contact is ignored.
 */
using UnityEngine;

public class MagnetPlayer : MonoBehaviour
{
    private MagnetGameManager gm;
    private MeshRenderer mesh;
    [HideInInspector] public int pole = 0;
    public float slowSpeed;
    public float fastSpeed;
    private float initTime;

    void Start()
    {
        gm = MagnetGameManager.instance;
        mesh = GetComponent<MeshRenderer>();
    }

    void Update()
    {
        if (!gm.IsRunning()) return;

        float speed = fastSpeed;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            speed = slowSpeed;
        }

        float x  = Input.GetAxisRaw("Horizontal");
        float y  = Input.GetAxisRaw("Vertical");

        // The step is applied per frame and is not scaled by Time.deltaTime. With fastSpeed 0.2
        // and the axis at 1, x moves 0.2 each frame.
        float posX = transform.position.x + speed*x;
        float posY = transform.position.y + speed*y;

        var pos = new Vector3(Mathf.Clamp(posX, gm.boundary.xMin, gm.boundary.xMax),
                                Mathf.Clamp(posY, gm.boundary.yMin, gm.boundary.yMax) );
        transform.position = pos;

        // The Space that started the run in this frame is not a flip.
        if(Input.GetKeyDown(KeyCode.Space) && Time.time > initTime)
        {
            // XOR with 1 toggles between 0 and 1.
            pole ^= 1;
            if (pole == 0)
            {
                mesh.material = gm.north;
            }
            else
            {
                mesh.material = gm.south;
            }
            MagnetSoundManager.instance.PlayEfx(pole, true);
        }
    }

    public void InitTransform()
    {
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
        // When the manager's Start calls this on a just-created player, this Start has not yet
        // cached mesh and gm, so the component and the instance are looked up directly.
        GetComponent<MeshRenderer>().material = MagnetGameManager.instance.north;
    }

    public void Init()
    {
        pole = 0;
        // Time.time does not change within a frame, so the check in Update is false in the
        // GameStart frame and true afterwards.
        initTime = Time.time;
        mesh.material = gm.north;
        GetComponent<ParticleSystem>().Play();
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag != "Enemy")
        {
            return;
        }

        MagnetEnemy enemy = col.gameObject.GetComponent<MagnetEnemy>();
        // Same-pole contact is harmless, and only an opposite-pole hit ends the round.
        if (pole != enemy.pole)
        {
            GetComponent<ParticleSystem>().Stop();
            gm.GameOver();
        }
    }
}
