using UnityEngine;

public class GameCamera : MonoBehaviour
{
    public Player player;

    public Vector3 offset;
    public float minimumY;
    public float smoothness;

    void Start()
    {
    }

    void FixedUpdate()
    {
        if (player != null)
        {
            // Y never drops below minimumY; z is the player's depth plus offset.z, so the view stays
            // in front of the scene.
            Vector3 target = new Vector3(offset.x + player.transform.position.x, Mathf.Max(offset.y + player.transform.position.y, minimumY), offset.z + player.transform.position.z);
            // Lerp factor smoothness * deltaTime; with smoothness 5 and a 0.02 step the camera
            // closes 10% of the gap per step.
            transform.position = Vector3.Lerp(transform.position, target, smoothness * Time.deltaTime);
        }
    }
}
