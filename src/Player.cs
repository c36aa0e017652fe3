/*
 * Drives the controllable character. Each frame it steers from input, flips the sprite container
 * to face the movement, handles double jumps refilled by ground contact, and on X fires one of
 * four note prefabs with its sound. Note pickups are counted, and at four it raises OpenGoal and
 * clears the count. Hazard contacts cost health, and at zero or below the lose screen loads. The
 * Girlfriend tag raises OnWin and freezes control, and TutorialEnd raises OnTutorialWin.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    public delegate void GoalHandler();
    public delegate void WinHandler();

    public delegate void KillHandler();

    public delegate void TutorialWinHandler();

    [Header("Game")]
    public float runningSpeed;
    public float jumpingHeight;
    public int health;
    public GameObject container;
    /// <summary>
    /// Because it is static, every Player shares it and it survives scene loads until Start draws
    /// again.
    /// </summary>
    public static int randomNote;


    [Header("Prefabs")]
    public GameObject songOnePrefab;
    public GameObject songTwoPrefab;
    public GameObject songThreePrefab;
    public GameObject songFourPrefab;

    [Header("Audio")]
    public AudioSource songOne;
    public AudioSource songTwo;
    public AudioSource songThree;
    public AudioSource songFour;
    public AudioSource jumpSound;

    [Header("Canvas Groups")]
    public CanvasGroup canvasNoteOne;
    public CanvasGroup canvasNoteTwo;
    public CanvasGroup canvasNoteThree;
    public CanvasGroup canvasNoteFour;

    Rigidbody2D playerRigidbody;
    Animator playerAnimator;

    float height;
    int jumps;
    /// <summary>
    /// jumps starts at 0, so jumping only works after the first Ground contact sets it to maxJumps.
    /// </summary>
    int maxJumps = 2;
    int noteCount;

    bool lookingRight = true;

    /// <summary>
    /// Only reaching the Girlfriend clears this. While it is false, input, facing and firing stop,
    /// but the note count and health checks still run.
    /// </summary>
    bool isControllable;

    public event GoalHandler OpenGoal;
    public event WinHandler OnWin;

    public event KillHandler OnKill;

    public event WinHandler OnTutorialWin;

    LevelManager levelManager;

    bool noteOneSung;


    // Start is called before the first frame update
    void Start()
    {
        playerRigidbody = gameObject.GetComponent<Rigidbody2D>();
        playerAnimator = gameObject.GetComponent<Animator>();
        noteCount = 0;
        // The upper int bound is excluded, so the draw is 1 to 4 and exactly one Song method
        // matches.
        randomNote = Random.Range(1,5);

        height = gameObject.GetComponent<CapsuleCollider2D>().size.y;

        isControllable = true;

        levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isControllable)
        {
            // The vertical velocity is kept, so steering leaves gravity and jumps untouched.
            playerRigidbody.velocity = new Vector2(Input.GetAxis("Horizontal") * runningSpeed, playerRigidbody.velocity.y);
            if (playerRigidbody.velocity.x > 0)
            {
                lookingRight = true;
                container.transform.localScale = new Vector3(1, 1, 1);
            }
            else if (playerRigidbody.velocity.x < 0)
            {
                lookingRight = false;
                container.transform.localScale = new Vector3(-1, 1, 1);
            }

            // The magnitude includes vertical speed, so falling straight down also sets walking.
            playerAnimator.SetBool("isWalking", playerRigidbody.velocity.magnitude > 0);

            // Starts 0.01 below half the collider height under the transform and casts 0.02 down.
            // With a height of 2, it starts at y minus 1.01.
            RaycastHit2D hit = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y - (height / 2) - 0.01f), Vector2.down, 0.02f);

            if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Z))
            {
                Jump();
            }
  

            // Only this animation flag uses the ray. The jump count comes from collisions instead.
            playerAnimator.SetBool("isJumping", hit.collider == null);

            if (Input.GetKeyDown(KeyCode.X))
            {
                randomNote = Random.Range(1,5);
                Debug.Log(randomNote);
                if (randomNote == 1)
                {
                    SongOne();
                }
                if (randomNote == 2)
                {
                    SongTwo();
                }
                if (randomNote == 3)
                {
                    SongThree();
                }
                if (randomNote == 4)
                {
                    SongFour();
                }
            }
        }

        // This runs whether or not the player is controllable, so a fourth pickup opens the goal
        // on the following Update.
        if (noteCount == 4)
        {
 
            playerAnimator.SetBool("addGlasses", true);
            // Raised without a null check, so the scene needs a subscriber. GameSceneController
            // adds one for this and for the win events.
            this.OpenGoal();
            noteCount = 0;
        }

        // Several hits before this frame can take health below zero. While at or below zero, the
        // load repeats every frame until the scene changes.
        if (health <= 0)
        {
            levelManager.LoadLevel("03b Lose Screen");
        }



    }

    void Jump()
    {
        // From the ground a second press in the air still jumps, and a third does nothing until
        // the next Ground contact.
        if (jumps > 0)
        {
            // This sets the vertical speed rather than adding to it, so a mid-fall jump starts
            // from exactly jumpingHeight.
            playerRigidbody.velocity = new Vector2(playerRigidbody.velocity.x, jumpingHeight);
            jumps--;
            jumpSound.Play();
        }
        if (jumps == 0)
        {
            return;
        }
    }

    void SongOne()
    {
        // Spawned at the player's x and y on z 0 under the player's parent. It is turned 180
        // degrees about z when facing left, so SongNote's travel along transform.right points
        // left.
        Instantiate(
        songOnePrefab,
        new Vector3(transform.position.x, transform.position.y, 0),
        Quaternion.Euler(0, 0, lookingRight ? 0 : 180),
        transform.parent);
        songOne.Play();
    }

    void SongTwo()
    {
        Instantiate(
        songTwoPrefab,
        new Vector3(transform.position.x, transform.position.y, 0),
        Quaternion.Euler(0, 0, lookingRight ? 0 : 180),
        transform.parent);
        songTwo.Play();

    }

    void SongThree()
    {
        Instantiate(
        songThreePrefab,
        new Vector3(transform.position.x, transform.position.y, 0),
        Quaternion.Euler(0, 0, lookingRight ? 0 : 180),
        transform.parent);
        songThree.Play();
    }

    void SongFour()
    {
        Instantiate(
        songFourPrefab,
        new Vector3(transform.position.x, transform.position.y, 0),
        Quaternion.Euler(0, 0, lookingRight ? 0 : 180),
        transform.parent);
        songFour.Play();
    }


    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Ground")
        {
            // Any new Ground contact refills the jumps, including one from the side.
            jumps = maxJumps;
        }
        if (collision.gameObject.tag == "Hazard")
        {
            health--;
        }

    }

    void OnTriggerEnter2D(Collider2D otherCollider)
    {
        // Each pickup is destroyed on touch, so it counts once. The tags are checked
        // independently, so any four pickups reach the goal, even four of one kind.
        if (otherCollider.gameObject.tag == "NoteOneBool")
        {
            this.noteCount++;
            canvasNoteOne.alpha = 1;
            Destroy(otherCollider.gameObject);
        }

        if (otherCollider.gameObject.tag == "NoteTwoBool")
        {
            this.noteCount++;
            canvasNoteTwo.alpha = 1;
            Destroy(otherCollider.gameObject);

        }

        if (otherCollider.gameObject.tag == "NoteThreeBool")
        {
            this.noteCount++;
            canvasNoteThree.alpha = 1;
            Destroy(otherCollider.gameObject);

        }

        if (otherCollider.gameObject.tag == "NoteFourBool")
        {
            this.noteCount++;
            canvasNoteFour.alpha = 1;
            Destroy(otherCollider.gameObject);

        }

        if (otherCollider.gameObject.tag == "Girlfriend")
        {
            OnWin();
            isControllable = false;
            playerAnimator.SetBool("isWalking", false);
            // Only the horizontal speed is zeroed, so the player can still fall.
            playerRigidbody.velocity = new Vector2(0, playerRigidbody.velocity.y);
            playerAnimator.SetBool("victory", true);
        }

        if (otherCollider.gameObject.tag == "TutorialEnd")
        {
            OnTutorialWin();
        }
    }

}
