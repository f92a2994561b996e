/*
 * Drives an enemy that chases the nearest free target in the gravity game. Each physics step it
 * takes the closest of the player and every non-fixed object tagged "Object", sets its velocity
 * straight toward it at a constant speed and draws a line to it. Stun, called from GravityObject
 * on impact, holds it still for stunTimeInSec, hides the line and plays its particle effect. It
 * also stays still whenever the game manager reports the game is not running.
 */
using System.Collections;
using UnityEngine;

public class GravityEnemy : MonoBehaviour
{
    private GravityGameManager gm;
    private Rigidbody rb;
    private LineRenderer lineRenderer;
    public float speed;
    public float stunTimeInSec;
    private GameObject closest;
    private bool isStunned;

    void Start()
    {
        gm = GravityGameManager.instance;
        rb = GetComponent<Rigidbody>();
        lineRenderer = GetComponent<LineRenderer>();

        isStunned = false;
    }

    float GetDistance(GameObject obj)
    {
        // size of 2-norm(distance)
        return (obj.transform.position - transform.position).magnitude;
    }

    public void Stun()
    {
        // A stun still running is ended, so the new one lasts its full time.
        StopAllCoroutines();
        StartCoroutine(StunForSeconds(stunTimeInSec));
    }

    IEnumerator StunForSeconds(float seconds)
    {
        isStunned = true;
        lineRenderer.enabled = false;
        
        
        // A particle system that is already playing is stopped first, so a repeated stun replays
        // the effect from the beginning.
        ParticleSystem ps = GetComponent<ParticleSystem>();
        if(ps.isPlaying == true)
        {
            ps.Stop();
        }
        ps.Play();
        ParticleSystem.EmissionModule em = ps.emission; 
        em.enabled = true;

        // Until the wait ends, FixedUpdate sees isStunned and keeps the velocity at zero.
        yield return new WaitForSeconds(seconds);
        lineRenderer.enabled = true;
        isStunned = false;
    }

    void DrawingLine()
    {
        Vector3 s = transform.position;
        Vector3 e = closest.transform.position;
        lineRenderer.SetPosition(0, s);
        lineRenderer.SetPosition(1, e);
    }

    void FixedUpdate()
    {
        // Prerequisite
        if (isStunned || !gm.IsRunning())
        {
            // Velocity is zeroed on every step, not once, so leftover momentum or collisions
            // cannot move a stunned or idle enemy.
            rb.velocity = Vector3.zero;
            // if does not return, follow the stunned obj.
            return;
        }

        // initialize closest with player
        closest = gm.GetPlayer().gameObject;
        GameObject[] objects = GameObject.FindGameObjectsWithTag("Object");

        foreach (GameObject obj in objects)
        {
            GravityObject gravityObject = obj.GetComponent<GravityObject>();
            if (gravityObject.isFixed) continue;
            // A candidate replaces the current one only when it is strictly closer, so on a tie
            // the player or the earlier object is kept.
            if (GetDistance(obj) < GetDistance(closest))
            {
                closest = obj;
            }
        }

        Vector3 direction = closest.transform.position - transform.position;
        // Velocity is set directly, so the speed is the same at any distance. A zero-length
        // direction normalizes to zero, which leaves the enemy still when it sits on its target.
        rb.velocity = speed * direction.normalized;

        DrawingLine();
    }
}
