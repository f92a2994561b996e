/*
 * A movable or fixed object that the gravity player can link to. The player calls Select and
 * Deselect, which show the line renderer and start or stop a coroutine that keeps a line from this
 * object to the caller every frame. Each caller maps to its own coroutine in the dictionary. A
 * movable object hit by an enemy drops its link, stuns the enemy if it moves and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GravityObject : MonoBehaviour
{
    private GravityGameManager gm;
    private Rigidbody rb;
    private LineRenderer lineRenderer;
    public bool isFixed;
    /// <summary>
    /// Dictionary.Add throws for a caller already present, so every Select must be matched by a
    /// Deselect before the same caller selects again.
    /// </summary>
    Dictionary<GameObject, Coroutine> mapping;

    void Start()
    {
        gm = GravityGameManager.instance;
        rb = GetComponent<Rigidbody>();
        lineRenderer = GetComponent<LineRenderer>();
        mapping = new Dictionary<GameObject, Coroutine>();
    }

    void FixedUpdate()
    {
        // The rb test skips the velocity reset for objects with no Rigidbody.
        if (!gm.IsRunning() && rb)
        {
            rb.velocity = Vector3.zero;
            return;
        }
    }

    public void Select(GameObject caller)
    {
        lineRenderer.enabled = true;
        Coroutine cor = StartCoroutine(DrawingLine(caller));
        mapping.Add(caller, cor);
    }

    public void Deselect(GameObject caller)
    {
        lineRenderer.enabled = false;
        // The caller must have been selected first, otherwise the lookup throws
        // KeyNotFoundException.
        StopCoroutine(mapping[caller]);
        mapping.Remove(caller);
    }

    IEnumerator DrawingLine(GameObject end)
    {
        while(true)
        {
            // Both ends are read again every frame because either one may move.
            Vector3 s = transform.position;
            Vector3 e = end.transform.position;
            lineRenderer.SetPosition(0, s);
            lineRenderer.SetPosition(1, e);
            yield return null;
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (!isFixed && col.gameObject.tag == "Enemy")
        {
            GravityPlayer player = gm.GetPlayer();
            // Unlinking first removes this object from the player's list and stops its line
            // coroutine before the object is destroyed.
            if (player.IsLinked(gameObject))
            {
                player.Unlink(gameObject);
            }
            
            GravityEnemy enemy = col.gameObject.GetComponent<GravityEnemy>();
            // Stun if movable
            if(enemy.speed > 0f)
            {
                enemy.Stun();
            }

            Destroy(gameObject);
        }
    }
}
