/*
 * xUnit tests that pin down how the game's scripts behave when driven through the stub engine. The
 * constructor gives each test a fresh scene list and captures the console. Each test wires objects
 * by hand, advances time with Host.Frame or Run, and fakes contacts with Touch. It then checks
 * velocities, animator flags, texts, log lines and the active scene. Host's state is static, so
 * the assembly turns off parallel test runs.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds its scene as the inspector would, runs frames and reports the contacts that
// Unity's physics would.
public class JobTests
{
    readonly StringWriter log = new StringWriter();

    public JobTests()
    {
        // Index 0, Level, is active at the start, and Next follows it; console output goes to log
        // so tests can read what Debug.Log wrote.
        Host.Reset("Level", "Next", "01a Start Menu", "03b Lose Screen");
        System.Console.SetOut(log);
    }

    static T Make<T>(string name, string tag = "Untagged") where T : Component, new()
    {
        return new GameObject(name) { tag = tag }.AddComponent<T>();
    }

    /// <summary>
    /// Rounds the seconds to whole 0.02 s frames: Run(2.9) is 145 frames, Run(0.52) is 26.
    /// </summary>
    static void Run(float seconds)
    {
        for (int i = 0; i < System.Math.Round(seconds / Time.deltaTime); i++)
        {
            Host.Frame();
        }
    }

    /// <summary>
    /// The made collider, named and tagged with tag, stays in the scene; collision messages get it
    /// wrapped in a Collision2D, trigger messages get the collider itself.
    /// </summary>
    static void Touch(Component target, string tag, string message = "OnTriggerEnter2D")
    {
        var other = Make<Collider2D>(tag, tag);
        target.gameObject.SendMessage(message, message.StartsWith("OnCollision") ? new Collision2D(other.gameObject) : other);
    }

    static string ActiveScene => SceneManager.GetActiveScene().name;

    // The player, the level manager and the scene controller, wired as the level's scene wires them.
    static Player Level()
    {
        Make<LevelManager>("LevelManager");
        var player = Make<Rigidbody2D>("Player", "Player");
        // With no gravity the player keeps whatever velocity a test sets.
        player.gravityScale = 0;
        player.gameObject.AddComponent<Animator>();
        player.gameObject.AddComponent<CapsuleCollider2D>().size = new Vector2(1, 2);
        var script = player.gameObject.AddComponent<Player>();
        script.runningSpeed = 4;
        script.jumpingHeight = 7;
        script.health = 3;
        script.container = new GameObject("Container");
        script.jumpSound = Make<AudioSource>("Jump");
        script.songOne = Make<AudioSource>("Audio1");
        script.songTwo = Make<AudioSource>("Audio2");
        script.songThree = Make<AudioSource>("Audio3");
        script.songFour = Make<AudioSource>("Audio4");
        script.songOnePrefab = Song(1);
        script.songTwoPrefab = Song(2);
        script.songThreePrefab = Song(3);
        script.songFourPrefab = Song(4);
        script.canvasNoteOne = Make<CanvasGroup>("Note1");
        script.canvasNoteTwo = Make<CanvasGroup>("Note2");
        script.canvasNoteThree = Make<CanvasGroup>("Note3");
        script.canvasNoteFour = Make<CanvasGroup>("Note4");
        var controller = Make<GameSceneController>("Controller");
        controller.player = script;
        controller.messageText = Make<Text>("Message");
        controller.endCage = new GameObject("Cage");
        // Runs every Start before the test acts.
        Host.Frame();
        return script;
    }

    static GameObject Song(int number)
    {
        var prefab = Host.Prefab("Song" + number);
        prefab.tag = "PlayerNote";
        prefab.AddComponent<Rigidbody2D>().gravityScale = 0;
        prefab.AddComponent<SongNote>().speed = 5;
        return prefab;
    }

    static Animator Animator(Component component) => component.gameObject.GetComponent<Animator>();
    static Rigidbody2D Body(Component component) => component.gameObject.GetComponent<Rigidbody2D>();

    [Fact]
    public void RunSetsSpeedFacingAndWalking()
    {
        var player = Level();
        Body(player).velocity = new Vector2(0, 3);
        Host.horizontal = 1;
        Host.Frame();
        // velocity.x is expected to be runningSpeed times the axis while the set y of 3 is kept,
        // and the art container's x scale follows the direction.
        Assert.Equal(4, Body(player).velocity.x);
        Assert.Equal(3, Body(player).velocity.y);
        Assert.Equal(1, player.container.transform.localScale.x);
        Assert.True(Animator(player).GetBool("isWalking"));
        Host.horizontal = -1;
        Host.Frame();
        Assert.Equal(-1, player.container.transform.localScale.x);
    }

    [Fact]
    public void JumpNeedsGroundAndAllowsTwo()
    {
        var player = Level();
        // Before any ground contact Space gives no jump; after one, Space and then Z each set the
        // upward velocity to jumpingHeight, and a third press gives none.
        Host.Frame(KeyCode.Space);
        Assert.Equal(0, Body(player).velocity.y);
        Assert.False(player.jumpSound.isPlaying);
        Touch(player, "Ground", "OnCollisionEnter2D");
        foreach (var (key, height) in new[] { (KeyCode.Space, 7f), (KeyCode.Z, 7f), (KeyCode.Space, 0f) })
        {
            Body(player).velocity = new Vector2(0, 0);
            Host.Frame(key);
            Assert.Equal(height, Body(player).velocity.y);
        }
        Assert.True(player.jumpSound.isPlaying);
        Assert.True(Animator(player).GetBool("isJumping"));
        // The floor's box spans y -2 to -1 and x -0.5 to 0.5, under the player.
        Make<Collider2D>("Floor", "Ground").transform.position = new Vector3(0, -1.5f, 0);
        Host.Frame();
        Assert.False(Animator(player).GetBool("isJumping"));
    }

    [Fact]
    public void SingFiresTheRolledSongAlongTheFacing()
    {
        var player = Level();
        player.transform.parent = new GameObject("Parent").transform;
        player.transform.position = new Vector3(2, 1, 0);
        Host.horizontal = -1;
        Host.Frame(KeyCode.X);
        var note = GameObject.FindGameObjectWithTag("PlayerNote");
        var songs = new[] { player.songOne, player.songTwo, player.songThree, player.songFour };
        // randomNote is read as 1 to 4: it names the fired prefab and, less one, picks the playing
        // audio source.
        Assert.Equal("Song" + Player.randomNote, note.name);
        Assert.True(songs[Player.randomNote - 1].isPlaying);
        Assert.Equal(player.transform.parent, note.transform.parent);
        Assert.Equal(2, note.transform.position.x);
        Run(1);
        // Moving left at speed 5 for 1 s gives 2 - 5 = -3; the range allows up to two 0.1-unit
        // frames of lag.
        Assert.InRange(note.transform.position.x, -3f, -2.8f);
        Run(2.02f);
        // About 3 s after firing, the note is expected to be gone.
        Assert.Null(GameObject.FindGameObjectWithTag("PlayerNote"));
    }

    [Fact]
    public void FourNotesOpenTheGoalAndTheCountStartsAgain()
    {
        var player = Level();
        int opened = 0;
        player.OpenGoal += () => opened++;
        // Starting at 0 shows that touching the second note raises its canvas to 1.
        player.canvasNoteTwo.alpha = 0;
        foreach (var tag in new[] { "NoteOneBool", "NoteTwoBool", "NoteThreeBool", "NoteFourBool" })
        {
            Touch(player, tag);
        }
        Assert.Equal(1, player.canvasNoteTwo.alpha);
        // The notes, the cage and the goal event are checked only after this frame, when destroys
        // have landed.
        Host.Frame();
        Assert.Null(GameObject.FindGameObjectWithTag("NoteThreeBool"));
        Assert.Null(GameObject.Find("Cage"));
        Assert.True(Animator(player).GetBool("addGlasses"));
        Assert.Equal(1, opened);
        // Three touches of one note must not count as four again, so the goal opens no second
        // time.
        for (int i = 0; i < 3; i++)
        {
            Touch(player, "NoteOneBool");
        }
        Host.Frame();
        Assert.Equal(1, opened);
    }

    [Fact]
    public void HazardsTakeHealthUntilTheLoseScreen()
    {
        var player = Level();
        // The Text exists before the HealthDisplay's Start, which runs in the next frame.
        Make<HealthDisplay>("Health Display").gameObject.AddComponent<Text>();
        Touch(player, "Hazard", "OnCollisionEnter2D");
        Host.Frame();
        Assert.Equal("Health: 2", GameObject.Find("Health Display").GetComponent<Text>().text);
        // Three more hits take health from 2 below 1, and the lose screen is active once the frame
        // ends.
        Touch(player, "Hazard", "OnCollisionEnter2D");
        Touch(player, "Hazard", "OnCollisionEnter2D");
        Touch(player, "Hazard", "OnCollisionEnter2D");
        Host.Frame();
        Assert.Equal("03b Lose Screen", ActiveScene);
    }

    [Fact]
    public void WinStopsThePlayerAndLoadsTheNextLevel()
    {
        var player = Level();
        Body(player).velocity = new Vector2(4, -2);
        // The message, the stop and the victory flag come within the contact itself, before any
        // frame; the y velocity of -2 is left alone.
        Touch(player, "Girlfriend");
        Assert.Equal("You Win!", GameObject.Find("Message").GetComponent<Text>().text);
        Assert.Equal(0, Body(player).velocity.x);
        Assert.Equal(-2, Body(player).velocity.y);
        Assert.True(Animator(player).GetBool("victory"));
        Host.horizontal = 1;
        // 145 frames of holding right leave the player still and the level unchanged; 5 more
        // frames, to 3 s, bring Next.
        Run(2.9f);
        Assert.Equal(0, Body(player).velocity.x);
        Assert.Equal("Level", ActiveScene);
        Run(0.1f);
        Assert.Equal("Next", ActiveScene);
    }

    [Fact]
    public void TutorialEndReturnsToTheStartMenu()
    {
        var player = Level();
        Touch(player, "TutorialEnd");
        Assert.Equal("Good job! Now go play the real game!", GameObject.Find("Message").GetComponent<Text>().text);
        Run(3);
        Assert.Equal("01a Start Menu", ActiveScene);
    }

    [Fact]
    public void LevelManagerLoadsReloadsAndQuits()
    {
        var manager = Make<LevelManager>("LevelManager");
        // The first load clears the scene, this manager included, yet the test keeps calling it
        // through its reference.
        manager.LoadLevel("01a Start Menu");
        Host.Frame();
        Assert.Equal("01a Start Menu", ActiveScene);
        manager.LoseGameLoadLevel("03b Lose Screen");
        Host.Frame();
        Assert.Equal("03b Lose Screen", ActiveScene);
        // The lose screen is the last build index, so going on is expected to leave the scene as
        // it is.
        manager.LoadNextLevel();
        Host.Frame();
        Assert.Equal("03b Lose Screen", ActiveScene);
        new GameObject("Thing");
        Time.timeScale = 0;
        manager.ReloadLevel();
        Host.Frame();
        Assert.Equal("03b Lose Screen", ActiveScene);
        Assert.Null(GameObject.Find("Thing"));
        Assert.Equal(1, Time.timeScale);
        // Host.quit is expected to be set at once, with no frame run.
        manager.QuitRequest();
        Assert.True(Host.quit);
    }

    [Fact]
    public void AutoloadLoadsTheNextLevelOnlyWhenPositive()
    {
        // A delay of 0 only logs that auto load is off; 0.5 on a second manager brings Next after
        // 26 frames (0.52 s).
        Make<LevelManager>("LevelManager").autoloadNextLevelAfter = 0;
        Run(1);
        Assert.Contains("Level auto load disabled", log.ToString());
        Assert.Equal("Level", ActiveScene);
        Make<LevelManager>("Autoload").autoloadNextLevelAfter = 0.5f;
        Run(0.52f);
        Assert.Equal("Next", ActiveScene);
    }

    [Fact]
    public void CameraEasesTowardThePlayerAboveMinimumY()
    {
        var player = Level();
        player.transform.position = new Vector3(10, 0, 0);
        var camera = Make<GameCamera>("Camera");
        camera.player = player;
        camera.offset = new Vector3(0, 1, -10);
        camera.minimumY = 2;
        camera.smoothness = 5;
        camera.transform.position = new Vector3(0, 0, -10);
        // smoothness 5 times 0.02 s moves 0.1 of the way per frame: x goes 0 + 0.1 × 10 = 1, and y
        // goes 0 + 0.1 × 2 = 0.2, because minimumY 2 lifts the target above the player's 0 plus
        // offset 1.
        Host.Frame();
        Assert.Equal(1, camera.transform.position.x, 4);
        Assert.Equal(0.2f, camera.transform.position.y, 4);
        Run(1);
        Assert.Equal(-10, camera.transform.position.z);
    }

    [Fact]
    public void BrokenBranchFallsThenRespawns()
    {
        var branch = Make<Rigidbody2D>("Branch");
        branch.gravityScale = 0;
        branch.transform.position = new Vector3(3, 4, 0);
        var script = branch.gameObject.AddComponent<BrokenBranch>();
        script.respawnTimer = 1;
        Host.Frame();
        Touch(branch, "Player", "OnCollisionEnter2D");
        Run(0.3f);
        Touch(branch, "Player", "OnCollisionEnter2D");
        // The fall starts 0.5 s after the first touch; the second touch at 0.3 s does not delay
        // it.
        Run(0.2f);
        Assert.Equal(1, branch.gravityScale);
        Run(0.5f);
        Assert.True(branch.transform.position.y < 4);
        Touch(branch, "Player", "OnCollisionEnter2D");
        // 1 s after the fall began, at 1.5 s, the branch is back at y 4 and at rest; the touch
        // made while it fell brings no second fall by 2 s.
        Run(0.5f);
        Assert.Equal(0, branch.gravityScale);
        Assert.Equal(4, branch.transform.position.y);
        Assert.Equal(0, branch.velocity.y);
        Run(0.5f);
        Assert.Equal(0, branch.gravityScale);
    }

    [Fact]
    public void AcornDropsOnlyWithThePlayerInReach()
    {
        var player = new GameObject("Player") { tag = "Player" };
        var acorn = Make<Rigidbody2D>("Acorn");
        acorn.transform.position = new Vector3(0, 5, 0);
        var script = acorn.gameObject.AddComponent<FallingAcorn>();
        script.horizontalDistance = 1;
        script.verticalDistance = 3;
        // Measured from the acorn at (0, 5): x 2 away is out of reach, x 1 with 3.1 below is out,
        // and x 1 with 3 below drops it, so both limits count as in reach.
        player.transform.position = new Vector3(2, 0, 0);
        Host.Frame();
        Assert.Equal(0, acorn.gravityScale);
        player.transform.position = new Vector3(-1, 1.9f, 0);
        Host.Frame();
        Assert.Equal(0, acorn.gravityScale);
        player.transform.position = new Vector3(-1, 2, 0);
        Host.Frame();
        Assert.Equal(3, acorn.gravityScale);
        // The player's contact leaves the acorn; only the ground's contact removes it.
        Touch(acorn, "Player", "OnCollisionEnter2D");
        Host.Frame();
        Assert.NotNull(GameObject.Find("Acorn"));
        Touch(acorn, "Ground", "OnCollisionEnter2D");
        Host.Frame();
        Assert.Null(GameObject.Find("Acorn"));
    }

    [Fact]
    public void SquirrelPacesAndDiesOfNotes()
    {
        var squirrel = Make<SimpleSquirrel>("Squirrel");
        squirrel.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
        squirrel.walkingSpeed = 2;
        squirrel.walkingDuration = 1;
        squirrel.health = 2;
        squirrel.container = new GameObject("Container");
        Host.Frame();
        // Each leg is one frame plus 24 more, so the direction flips every 25 frames (0.5 s) with
        // walkingDuration 1, and the art's x scale has the opposite sign of the velocity.
        foreach (var direction in new[] { 1, -1, 1 })
        {
            Host.Frame();
            Assert.Equal(2 * direction, Body(squirrel).velocity.x);
            Assert.Equal(-direction, squirrel.container.transform.localScale.x);
            Run(0.48f);
        }
        // Each note costs 1 health and is expected to be destroyed; two more then take health from
        // 1 below 1 and remove the squirrel.
        Touch(squirrel, "PlayerNote");
        Host.Frame();
        Assert.Equal(1, squirrel.health);
        Assert.Null(GameObject.FindGameObjectWithTag("PlayerNote"));
        Touch(squirrel, "PlayerNote");
        Touch(squirrel, "PlayerNote");
        Host.Frame();
        Assert.Null(GameObject.Find("Squirrel"));
    }

    [Fact]
    public void GirlfriendCountsTheSongOnlyInOrderWhileThePlayerIsNear()
    {
        var girlfriend = Make<Girlfriend>("Girlfriend");
        girlfriend.gameObject.AddComponent<Animator>();
        // Alpha1 pressed before the player is near adds no log line.
        Host.Frame(KeyCode.Alpha1);
        Touch(girlfriend, "Player");
        Assert.True(Animator(girlfriend).GetBool("victory"));
        // Of these six keys the expected log holds two confirmations and one reset; the last three
        // add nothing.
        foreach (var key in new[] { KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha1, KeyCode.Alpha3, KeyCode.Alpha2, KeyCode.Alpha3 })
        {
            Host.Frame(key);
        }
        Assert.Equal("Player Detected\nNote One Confirmed\nNote Two Confirmed\nProgress Reset\n", log.ToString());
        Touch(girlfriend, "Player", "OnTriggerExit2D");
        // After the exit, a key press is expected to add only the out-of-range line already
        // logged.
        Host.Frame(KeyCode.Alpha1);
        Assert.EndsWith("Player Out of Range\n", log.ToString());
    }
}
