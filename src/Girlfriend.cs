/*
 * Sets the victory animation when the tagged player enters its trigger. While the player stays
 * inside, it tracks a key sequence in successInt: key 1 sets it to 1, key 2 at step 1 sets it to
 * 2, and key 3 at step 2 resets it to 0. Leaving the trigger stops the key checks but keeps the
 * progress.
 */
using System.Collections;
using UnityEngine;

public class Girlfriend : MonoBehaviour
{
    private int successInt;
    private bool playerDetected;
    private Animator girlfriendAnimator;

    void Start()
    {
        girlfriendAnimator = gameObject.GetComponent<Animator>();
    }

    void Update()
    {
        if (playerDetected)
        {
            // Key 1 is accepted at any step, so it restarts the sequence at 1 even after step 2.
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                StartCoroutine(NoteOne());
            }

            if (successInt == 1)
            {
                if (Input.GetKeyDown(KeyCode.Alpha2))
                {
                    StartCoroutine(NoteTwo());
                }
            }

            if (successInt == 2)
            {
                if (Input.GetKeyDown(KeyCode.Alpha3))
                {
                    StartCoroutine(ResetProgress());
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D otherCollider)
    {
        if (otherCollider.gameObject.tag == "Player")
        {
            playerDetected = true;
            Debug.Log("Player Detected");
            girlfriendAnimator.SetBool("victory", true);
        }
    }

    void OnTriggerExit2D(Collider2D otherCollider)
    {
        if (otherCollider.gameObject.tag == "Player")
            {
                playerDetected = false;
                Debug.Log("Player Out of Range");
            }
    }

    private IEnumerator NoteOne()
        {
            Debug.Log("Note One Confirmed");
            successInt = 1;
            yield return new WaitForSeconds(.1f);
        }

    private IEnumerator NoteTwo()
        {
            Debug.Log("Note Two Confirmed");
            successInt = 2;
            yield return new WaitForSeconds(.1f);
        }
    private IEnumerator ResetProgress()
    {
        // From Update this only runs at step 2. Each coroutine's assignment runs inside
        // StartCoroutine, before the short wait, and the wait changes no state.
        if (successInt > 0)
        {
            Debug.Log("Progress Reset");
            successInt = 0;
            yield return new WaitForSeconds(.1f);
        }
        else
        {
            yield return null;
        }
    }
}
