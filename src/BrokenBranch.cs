using UnityEngine;

public class BrokenBranch : MonoBehaviour
{
    public float breakTimer = 0.5f;
    public float respawnTimer;
    public float initialBreakTimer;

    Rigidbody2D objectRigidbody;
    Vector3 initialPosition;

    // Start is called before the first frame update
    void Start()
    {
        objectRigidbody = gameObject.GetComponent<Rigidbody2D>();
        initialPosition = gameObject.transform.position;
        initialBreakTimer = breakTimer;
    }

    // Update is called once per frame
    void Update()
    {


    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            // A contact while a break or respawn is pending schedules nothing more.
            if (!IsInvoking())
            {
                Invoke("Break", breakTimer);
            }
        }
    }

    void Break()
    {
        // Gravity is off until now, so the branch hangs in place; turning it on lets it fall.
        objectRigidbody.gravityScale = 1f;
        Invoke("Respawn", respawnTimer);
    }

    void Respawn()
    {
        // Gravity off and velocity zeroed so the branch sits still back at its start position
        // until touched again.
        objectRigidbody.gravityScale = 0f;
        breakTimer = initialBreakTimer;
        gameObject.transform.position = initialPosition;
        objectRigidbody.velocity = new Vector3(0f, 0f, 0f);
    }
}
