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

        // Contacts half a unit left or right of the block centre, give or take a rounding, flip
        // horizontal velocity.
        if (Mathf.Abs(Mathf.Abs(contactPoint.x - transform.position.x) - 0.5f) < 0.01f)
        {
            gm.GetPlayer().Reverse(0);
        }

        // Contacts on the top or bottom face, give or take a rounding, give the player a fixed
        // bounce speed.
        if (Mathf.Abs(Mathf.Abs(contactPoint.y - transform.position.y) - 0.5f) < 0.01f)
        {
            gm.GetPlayer().Reverse(1);
        }

    }
}
