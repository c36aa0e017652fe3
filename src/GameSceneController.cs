/*
 * Links the player's events to scene reactions. Opening the goal removes the end cage. A win shows
 * a message and loads the next build-index scene after three seconds. A tutorial win returns to
 * the start menu after three seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameSceneController : MonoBehaviour
{
    [Header("Game")]
    public Player player;

    [Header("UI")]
    public Text messageText;

    [Header("End Goal")]
    public GameObject endCage;

    LevelManager levelManager;

    // Start is called before the first frame update
    void Start()
    {
        this.messageText.text = string.Empty;
        player.OpenGoal += OnOpenGoal;
        player.OnKill += OnPlayerKill;
        player.OnWin += OnPlayerWin;
        player.OnTutorialWin += OnTutorialWin;
        // The scene must hold an object named LevelManager, because both delayed loads go through
        // it.
        levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
    }


    // Update is called once per frame
    void Update()
    {

    }

    void OnOpenGoal()
    {
        Destroy(this.endCage, 0);
    }

    void OnPlayerKill()
    {
    }

    void OnPlayerWin()
    {
        this.messageText.text = "You Win!";
        // Invoke finds the method by its name string, so renaming LoadNextLevel stops this delayed
        // load.
        Invoke("LoadNextLevel", 3f);
    }

    void OnTutorialWin()
    {
        this.messageText.text = "Good job! Now go play the real game!";
        Invoke("ToMainMenu", 3f);
    }

    void ToMainMenu()
    {
        levelManager.LoadLevel("01a Start Menu");
    }

    void ResetGame()
    {
        var scene = SceneManager.GetActiveScene();
        SceneManager.LoadScene(scene.name);
    }

    void LoadNextLevel()
    {
        levelManager.LoadNextLevel();
    }
}
