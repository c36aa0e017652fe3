/*
 * Keeps this object hanging without gravity until the tagged player is close, then drops it with a
 * gravity scale of 3. Touching a Ground-tagged collider destroys it.
 */
using UnityEngine;

public class FallingAcorn : MonoBehaviour
{
    public float horizontalDistance;
    public float verticalDistance;
    GameObject player;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        gameObject.GetComponent<Rigidbody2D>().gravityScale = 0f;
    }

    void Update()
    {
        if (player != null)
        {
            if (Mathf.Abs(this.transform.position.x - player.transform.position.x) <= horizontalDistance)
            {
                // The difference is signed, so a player level with or above the object also
                // triggers the drop.
                if (this.transform.position.y - player.transform.position.y <= verticalDistance)
                {
                    gameObject.GetComponent<Rigidbody2D>().gravityScale = 3f;
                }
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Ground")
        {
            Destroy(gameObject);
        }
    }
}
