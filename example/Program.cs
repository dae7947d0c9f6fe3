// The engine's part: loads scene 0 and plays one round as a user would, sending the touches and,
// as the engine's physics would, the landings; it prints what the game shows at each step.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        PlayerPrefs.filePath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "ropegame-playerprefs.txt");
        UnityEngine.Random.InitState(1);
        SceneBuilder.Register();
        Engine.LoadScene(0);
        Engine.Frame();
        Console.WriteLine("Scene 0 loaded: " + Describe());
        PlayRound(step => Console.WriteLine(step + ": " + Describe()));
    }

    /// <summary>Play, the first touch, two jumps and landings, a fall, the end-of-round screen and the tap that ends the round.</summary>
    public static void PlayRound(Action<string> show)
    {
        Press("Play");
        show("Play pressed");
        PlayerObject[] players = PlayerController.instance.Players;
        Jump(20, () => show("First touch held 20 frames"));
        show("Let go: the turn passes");
        Land(players[0], Platform(1));
        show("Player 1 landed on platform 1");
        Jump(20);
        Land(players[1], Platform(2));
        show("Player 2 jumped and landed on platform 2");
        Fall(players[0]);
        show("Player 1 fell below the death height");
        Touch(TouchPhase.Began);
        Touch(null);
        show("Tapped: the round ended and scene 0 reloaded");
    }

    public static string Describe()
    {
        UIHandler ui = UIHandler.instance;
        var panels = new[] { ui.mainMenu, ui.gameUI, ui.endOfRound, ui.characterSelect, ui.Reward_UI, ui.FPPPopup, ui.rateMePopup, ui.AdventUI, ui.AdventReward_UI };
        return "state " + GameController.currentState + ", score " + PlayerController.instance.score + ", coins " + GameController.instance.CoinParam
            + " (" + PlayerController.instance.coinsCollectedThisRound + " this round), turns to the jackpot " + PlayerPrefs.GetInt("JackpotTurns")
            + ", high score " + PlayerPrefs.GetInt("HighScore") + ", rounds " + GameController.totalRoundsPlayed
            + ", open: " + string.Join(", ", panels.Where(p => p && p.activeInHierarchy).Select(p => p.name));
    }

    /// <summary>Clicks the scene's button of that name and runs a frame.</summary>
    public static void Press(string buttonName)
    {
        Engine.SceneComponents<Button>().First(b => b.name == buttonName).onClick.Invoke();
        Engine.Frame();
    }

    /// <summary>One frame with one touch in the given phase, or none.</summary>
    public static void Touch(TouchPhase? phase)
    {
        Input.SetTouches(phase == null ? new Touch[0] : new[] { new Touch { phase = phase.Value } });
        Engine.Frame();
    }

    /// <summary>Touches, holds for the given frames, calls held if given, and lets go; the frame after hands the turn on.</summary>
    public static void Jump(int holdFrames, Action held = null)
    {
        Touch(TouchPhase.Began);
        for (int i = 0; i < holdFrames; i++) Touch(TouchPhase.Stationary);
        held?.Invoke();
        Touch(TouchPhase.Ended);
        Touch(null);
    }

    public static GroundScorer Platform(int groundID)
    {
        return Engine.SceneComponents<GroundScorer>().First(g => g.groundID == groundID);
    }

    /// <summary>Puts the player on the middle of the platform's top and sends the landing, then the touch of the coin there, if any.</summary>
    public static void Land(PlayerObject player, GroundScorer ground)
    {
        Bounds top = ground.GetComponent<Collider2D>().bounds;
        player.transform.position = new Vector3(top.center.x, top.max.y + 0.5f, 0);
        var contact = new ContactPoint2D { point = new Vector2(top.center.x, top.max.y), normal = Vector2.up, collider = ground.GetComponent<Collider2D>() };
        player.SendMessage("OnCollisionEnter2D", new Collision2D { collider = contact.collider, relativeVelocity = new Vector2(0, -3), contacts = new[] { contact } });
        CoinPickup coin = ground.GetComponentInChildren<CoinPickup>();
        if (coin) coin.SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
        Engine.Frame();
    }

    /// <summary>Drops the player below its death height and waits for the end-of-round screen.</summary>
    public static void Fall(PlayerObject player)
    {
        player.transform.position = new Vector3(player.transform.position.x, player.deathHeight - 1, 0);
        Engine.Frames(60);
    }
}
