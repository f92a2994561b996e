using UnityEngine;

public class EquilibriumBlock : MonoBehaviour
{
    EquilibriumGameManager gm;

    // Use this for initialization
    void Start()
    {
        gm = EquilibriumGameManager.instance;
    }

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag != "Player")
        {
            return;
        }

        Vector3 contactPoint = col.contacts[0].point;

        print(contactPoint);
        print(transform.position);

        // Only contacts exactly half a unit left or right of the block centre flip horizontal
        // velocity.
        if (contactPoint.x == transform.position.x - 0.5f || contactPoint.x == transform.position.x + 0.5f)
        {
            gm.GetPlayer().Reverse(0);
        }

        // Contacts exactly on the top or bottom face give the player a fixed bounce speed.
        if (contactPoint.y == transform.position.y - 0.5f || contactPoint.y == transform.position.y + 0.5f)
        {
            gm.GetPlayer().Reverse(1);
        }

    }
}
