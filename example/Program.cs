// The host's side of one level: the build's scene list, the level's objects as its scene holds
// them, then frames with scripted keys and the contacts that Unity's physics would report.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Runs the forest level without the real engine for up to 1000 frames of 0.02 s. It switches to
// the level's scene, builds and wires the objects that scene holds, then holds right and presses
// scripted keys. The stub engine only applies gravity, so the loop itself plays the ground and the
// touched things. It sends their collision and trigger messages once per contact and prints a
// status line each second.
Host.Reset("01a Start Menu", "02 Forest", "02b Forest Night", "03b Lose Screen");
// The load takes effect only at the end of Host.Frame, which also clears every object, so this
// frame must run before anything is built; afterwards the active build index is 1.
SceneManager.LoadScene("02 Forest");
Host.Frame();

new GameObject("LevelManager").AddComponent<LevelManager>();
var player = Thing("Player", "Player", 0, 1.5f);
var body = player.AddComponent<Rigidbody2D>();
player.AddComponent<Animator>();
player.AddComponent<CapsuleCollider2D>().size = new Vector2(1, 2);
var script = player.AddComponent<Player>();
script.runningSpeed = 5;
script.jumpingHeight = 6;
script.health = 3;
script.container = new GameObject("Player Art");
var audio = new GameObject("Audio");
script.songOne = audio.AddComponent<AudioSource>();
script.songTwo = audio.AddComponent<AudioSource>();
script.songThree = audio.AddComponent<AudioSource>();
script.songFour = audio.AddComponent<AudioSource>();
script.jumpSound = audio.AddComponent<AudioSource>();
var canvas = new GameObject("Note Canvas");
script.canvasNoteOne = canvas.AddComponent<CanvasGroup>();
script.canvasNoteTwo = canvas.AddComponent<CanvasGroup>();
script.canvasNoteThree = canvas.AddComponent<CanvasGroup>();
script.canvasNoteFour = canvas.AddComponent<CanvasGroup>();
script.songOnePrefab = Song("Song One");
script.songTwoPrefab = Song("Song Two");
script.songThreePrefab = Song("Song Three");
script.songFourPrefab = Song("Song Four");

var controller = new GameObject("Game Scene Controller").AddComponent<GameSceneController>();
controller.player = script;
controller.messageText = new GameObject("Message").AddComponent<Text>();
controller.endCage = Thing("End Cage", "Untagged", 20, 1.5f);
var healthDisplay = new GameObject("Health Display");
var healthText = healthDisplay.AddComponent<Text>();
healthDisplay.AddComponent<HealthDisplay>();
var camera = new GameObject("Main Camera").AddComponent<GameCamera>();
camera.player = script;
camera.offset = new Vector3(0, 2, -10);
camera.smoothness = 5;

var ground = Thing("Ground", "Ground", 0, 0);
// The 100 by 1 box spans x -50 to 50 and y -0.5 to 0.5, so its top at 0.5 plus half of the 2-unit
// capsule gives the 1.5 the loop holds the player at.
ground.GetComponent<Collider2D>().size = new Vector2(100, 1);
// Each entry is removed the first time the player's x comes within 0.5 of it, so every contact is
// reported once; the end cage at x 20 is not listed and never reports one.
var touching = new List<GameObject>
{
    Thing("Thorns", "Hazard", 14, 1),
    Thing("Note One", "NoteOneBool", 16, 1.5f),
    Thing("Note Two", "NoteTwoBool", 17, 1.5f),
    Thing("Note Three", "NoteThreeBool", 18, 1.5f),
    Thing("Note Four", "NoteFourBool", 19, 1.5f),
    Thing("Girlfriend", "Girlfriend", 22, 1.5f)
};
touching[5].AddComponent<Animator>();
touching[5].AddComponent<Girlfriend>();

// Frame numbers to keys: Space at frame 10 (0.2 s), Z at 25 (0.5 s) and X at 125 (2.5 s); every
// other frame presses nothing.
var keys = new Dictionary<int, KeyCode> { [10] = KeyCode.Space, [25] = KeyCode.Z, [125] = KeyCode.X };
bool onGround = false;
Host.horizontal = 1;
// Ends after 20 s, on Application.Quit, or once a load leaves build index 1, such as the lose
// screen or the next level.
for (int frame = 1; frame <= 1000 && !Host.quit && SceneManager.GetActiveScene().buildIndex == 1; frame++)
{
    Host.Frame(keys.TryGetValue(frame, out var key) ? new[] { key } : new KeyCode[0]);
    var position = player.transform.position;
    bool landed = position.y <= 1.5f;
    // Stands in for the ground: the player is put back at 1.5 with its fall stopped, and the enter
    // message goes only on a grounded frame that follows an airborne one; onGround starts false,
    // so frame 1 counts as a landing.
    if (landed)
    {
        player.transform.position = new Vector3(position.x, 1.5f, 0);
        body.velocity = new Vector2(body.velocity.x, 0);
        if (!onGround)
        {
            player.SendMessage("OnCollisionEnter2D", new Collision2D(ground));
        }
    }
    onGround = landed;
    foreach (var thing in touching.FindAll(t => Mathf.Abs(t.transform.position.x - position.x) < 0.5f))
    {
        touching.Remove(thing);
        // Hazards are reported as a collision to the player only; every other thing gets a trigger
        // message on both sides.
        if (thing.tag == "Hazard")
        {
            player.SendMessage("OnCollisionEnter2D", new Collision2D(thing));
            continue;
        }
        player.SendMessage("OnTriggerEnter2D", thing.GetComponent<Collider2D>());
        thing.SendMessage("OnTriggerEnter2D", player.GetComponent<CapsuleCollider2D>());
    }
    // 50 frames make one second of game time.
    if (frame % 50 == 0)
    {
        Console.WriteLine($"t={frame / 50}s player=({position.x:F1}, {position.y:F1}) {healthText.text} message=\"{controller.messageText.text}\" cage={GameObject.Find("End Cage") != null} scene={SceneManager.GetActiveScene().name}");
    }
}
Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);

static GameObject Thing(string name, string tag, float x, float y)
{
    var thing = new GameObject(name) { tag = tag };
    thing.transform.position = new Vector3(x, y, 0);
    thing.AddComponent<Collider2D>();
    return thing;
}

static GameObject Song(string name)
{
    var prefab = Host.Prefab(name);
    prefab.tag = "PlayerNote";
    prefab.AddComponent<Rigidbody2D>().gravityScale = 0;
    prefab.AddComponent<SongNote>().speed = 8;
    return prefab;
}
