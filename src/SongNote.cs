using UnityEngine;

public class SongNote : MonoBehaviour
{
    public float speed;
    public float lifetime = 3;

    Rigidbody2D noteRigidbody;

    // Start is called before the first frame update
    void Start()
    {
        noteRigidbody = gameObject.GetComponent<Rigidbody2D>();
        // Self-destructs after lifetime seconds if it hits nothing.
        Destroy(this.gameObject, lifetime);
    }

    // Update is called once per frame
    void Update()
    {
        // Moves along the facing set at spawn; speed is reapplied each frame so gravity or drag
        // cannot change it.
        noteRigidbody.velocity = transform.right * speed;
    }

    void OnTriggerEnter2D(Collider2D otherCollider)
    {


    }


}
