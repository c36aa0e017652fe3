/*
 * Paces an enemy back and forth. A coroutine flips its direction every half walkingDuration, and
 * Update applies walkingSpeed in that direction each frame. Each PlayerNote trigger costs one
 * health and destroys the note, and at zero or below the squirrel is removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleSquirrel : MonoBehaviour
{
    public float walkingSpeed;
    public float walkingDuration;
    public GameObject container;
    public float health;

    Rigidbody2D squirrelRigidbody;

    bool lookingRight = true;


    // Start is called before the first frame update
    void Start()
    {
        squirrelRigidbody = this.gameObject.GetComponent<Rigidbody2D>();
        StartCoroutine(MovementRoutine());
    }

    
    void Update()
    {
        squirrelRigidbody.velocity = new Vector2(walkingSpeed * (lookingRight ? 1 : -1), squirrelRigidbody.velocity.y);

        // Several notes in one step can take health below zero.
        if (health <= 0)
        {
            DestroyObject(this.gameObject);
        }


    }

    private IEnumerator MovementRoutine()
    {
     
        lookingRight = true;
        // Facing right uses an x scale of -1, the reverse of Player's container.
        container.transform.localScale = new Vector3(-1, 1, 1);
        squirrelRigidbody.velocity = Vector2.right * walkingSpeed;
        yield return new WaitForSeconds(walkingDuration / 2);

        lookingRight = false;
        container.transform.localScale = new Vector3(1, 1, 1);
        yield return new WaitForSeconds(walkingDuration / 2);

        // Restarts itself as a new coroutine, so one cycle lasts walkingDuration. For example, 4
        // gives two seconds each way.
        StartCoroutine(MovementRoutine());
    }

    void OnTriggerEnter2D(Collider2D otherCollider)
    {
        if (otherCollider.gameObject.tag == "PlayerNote")
        {
            health--;
            Destroy(otherCollider.gameObject);
        }
    }


}
