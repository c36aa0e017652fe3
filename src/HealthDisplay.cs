/*
 * Each frame writes the found Player's health into the Text on the object named Health Display.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthDisplay : MonoBehaviour
{

    public Text healthText;
    public Player player;

    void Start()
    {
        healthText = GameObject.Find("Health Display").GetComponent<Text>();
        player = FindObjectOfType<Player>();

    }

    void Update()
    {
        healthText.text = "Health: " + player.health;
    }
}
