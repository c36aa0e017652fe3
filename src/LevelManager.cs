/*
 * Loads scenes by name, by next build index, or by reloading the active scene, and can quit the
 * application. At start it schedules the next-index load when autoloadNextLevelAfter is positive.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public float autoloadNextLevelAfter; // Loads the new level after seconds, set to 0 to disable autoload

    void Start()
    {
        if (autoloadNextLevelAfter <= 0)
        {
            Debug.Log("Level auto load disabled, use a positive number in seconds");
        }
        else
        {
            Invoke("LoadNextLevel", autoloadNextLevelAfter);
        }
    }

    public void LoadLevel(string name)
    {
        Debug.Log("New Level load: " + name);
        SceneManager.LoadScene(name);
    }

    public void QuitRequest()
    {
        Debug.Log("Quit requested");
        Application.Quit();
    }

    public void ReloadLevel()
    {
        var scene = SceneManager.GetActiveScene();
        SceneManager.LoadScene(scene.name);
        // LoadScene finishes later in the frame, so resetting timeScale here still lets the
        // reloaded scene start at normal speed.
        Time.timeScale = 1f;
    }

    public void LoadNextLevel()
    {
        // Follows build-settings order, so scene index 2 loads index 3.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
    public void LoseGameLoadLevel(string name)
    {
        Debug.Log("New Level load: " + name);
        SceneManager.LoadScene(name);

    }
}
