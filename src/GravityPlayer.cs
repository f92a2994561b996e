/*
 * Controls the gravity player and the list of objects linked to it. While a round runs, each
 * physics step the player and every linked object attract each other with a force of size
 * coefficient, whatever the distance between them. Interaction, called from a mouse click in the
 * game manager, toggles the link to an object, or clears all links when the player itself is
 * clicked. Linking past maxLinkCount drops the oldest link, and touching an enemy clears all links
 * and ends the game.
 */
using System.Collections.Generic;
using UnityEngine;

public class GravityPlayer : MonoBehaviour
{
    private GravityGameManager gm;
    private Rigidbody rb;

    /// <summary>
    /// The list keeps link order: index 0 is the oldest link and the first one dropped when the
    /// list goes over maxLinkCount.
    /// </summary>
    private List<GameObject> linkedObjects;
    public int maxLinkCount;
    public float coefficient = 1.5f;

    void Start()
    {
        gm = GravityGameManager.instance;
        rb = GetComponent<Rigidbody>();
        linkedObjects = new List<GameObject>();

        Init();
    }

    void FixedUpdate()
    {
        // Epilogue
        if(!gm.IsRunning())
        {
            rb.velocity = Vector3.zero;
            // Linked objects already stop in FixedUpdate of GravityObject
            return;
        }


        foreach (GameObject obj in linkedObjects)
        {
            // The direction points from the object to the player. The player receives -force,
            // toward the object, and the object receives +force, toward the player, so the pair
            // attract each other with equal force.
            Vector3 direction = transform.position - obj.transform.position;
            Vector3 force = coefficient * direction.normalized;
            rb.AddForce(-force);
            // for movable object
            if (obj.GetComponent<Rigidbody>())
            {
                obj.GetComponent<Rigidbody>().AddForce(force);
            }
        }

        
    }

    public void InitTransform()
    {
        transform.position = Vector3.zero;
    }

    public void Init()
    {
        linkedObjects.Clear();
    }

    public bool IsLinked(GameObject obj)
    {
        return linkedObjects.Contains(obj);
    }

    public void Link(GameObject obj)
    {
        linkedObjects.Add(obj);
        obj.GetComponent<GravityObject>().Select(gameObject);

        // With maxLinkCount 3, linking a fourth object makes the count 4, so the first one linked
        // is deselected and removed, leaving three.
        if (linkedObjects.Count > maxLinkCount)
        {
            GameObject popObj = linkedObjects[0];
            popObj.GetComponent<GravityObject>().Deselect(gameObject);
            linkedObjects.Remove(popObj);
        }

        // Without the immediate flag, this effect is skipped while another effect is still
        // playing.
        GravitySoundManager.instance.PlayEfx(0);
    }
    
    public void Unlink(GameObject obj)
    {
        linkedObjects.Remove(obj);
        obj.GetComponent<GravityObject>().Deselect(gameObject);

        GravitySoundManager.instance.PlayEfx(1);
    }

    public void UnlinkAll()
    {
        foreach (GameObject obj in linkedObjects)
        {
            obj.GetComponent<GravityObject>().Deselect(gameObject);
        }

        linkedObjects.Clear();
        GravitySoundManager.instance.PlayEfx(1);
    }

    public void Interaction(GameObject obj)
    {
        // Clicks on anything else, enemies included, do nothing.
        if (obj.tag != "Player" && obj.tag != "Object")
        {
            return;
        }

        // Clicking the player itself clears every link instead of toggling one.
        if(obj == gameObject)
        {
            UnlinkAll();
            return;
        }

        if(IsLinked(obj))
        {
            Unlink(obj);
        }
        else
        {
            Link(obj);
        }
    }

    public void OnCollisionEnter(Collision col)
    {
        if(col.gameObject.tag == "Enemy")
        {
            // Links are cleared before GameOver, so the line coroutines stop and the next round
            // starts with an empty list.
            UnlinkAll();
            gm.GameOver();
        }
    }
}
