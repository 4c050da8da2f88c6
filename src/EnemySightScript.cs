/*
 * Sets PlayerSpotted each frame when three checks pass: the player is inside this trigger, within
 * fieldOfView degrees of transform.right, and first hit by a linecast on mask. The trigger
 * callbacks record range and the player's transform. Update clears the flag and then runs the
 * checks, and holding E rotates the view direction.
 */
using UnityEngine;

public class EnemySightScript : MonoBehaviour
{
    private bool withinRange;
    public bool PlayerSpotted = false;
    [HideInInspector] public Transform playerTransform;

    public float rotSpeed = 1f;
    public float fieldOfView = 10f; //10 degrees
    public LayerMask mask;

    // Update is called once per frame
    void Update()
    {
        // Cleared first so the flag is true only on frames where every check passes.
        PlayerSpotted = false;

        if (Input.GetKey(KeyCode.E))
        {
            transform.Rotate(new Vector3(0f, 0f, 1f) * rotSpeed);
        }


        if (withinRange)
        {
            float angle = CalculateAngleBetween(transform.position, playerTransform.position);
            // The angle is measured from transform.right, so the cone spans twice fieldOfView in
            // total.
            if (angle < fieldOfView)
            {
                Debug.DrawLine(transform.position, playerTransform.position);

                RaycastHit2D hit = Physics2D.Linecast(transform.position, playerTransform.position, mask);


                if (hit)
                {
                    // Matches the collider's object name, not its tag, so the player object must
                    // be named Player.
                    if (hit.collider.name == "Player")
                    {
                        PlayerSpotted = true;
                    }
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            withinRange = true;
            playerTransform = collision.transform;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            withinRange = false;
        }
    }

    float CalculateAngleBetween(Vector3 a, Vector3 b)
    {
        Vector3 V = b - a;
        V.Normalize();
        // Rad2Deg converts radians to degrees, giving a result from 0 to 180. If a equals b, V is
        // zero and the angle comes out as 90.
        float angle = Mathf.Rad2Deg * Mathf.Acos(Vector3.Dot(V, transform.right));
        return angle;
    }
}
