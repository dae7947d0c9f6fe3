/*
 * Scene tests for the challenge levels. They cover entering a level from its menu, what survives
 * the reload, and what a win or a replay does to saved progress, unlocked skins, analytics events
 * and the menu's level buttons. The static helpers find a level button by its object name, then
 * read its Animator state or the active flag of its child named Border. Enter opens a menu panel,
 * presses Level1 and runs one frame, so the reload has already happened when a test goes on.
 * BothOnLastPlatform then ends a level by landing each player on platform 2 in turn and running
 * three frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class ChallengeTests : SceneTest
{
    /// <summary>
    /// First throws when no EnterChallengeLevel in the scene has that object name, so a renamed
    /// button fails here rather than at an assertion.
    /// </summary>
    static EnterChallengeLevel Level(string name) => Engine.SceneComponents<EnterChallengeLevel>().First(b => b.name == name);
    static string Anim(string name) => Level(name).GetComponent<Animator>().currentState;
    /// <summary>
    /// Passing true includes inactive children, which matters because the Border object is the one
    /// being switched off; activeSelf reads only its own flag.
    /// </summary>
    static bool Border(string name) => Level(name).GetComponentsInChildren<Transform>(true).First(t => t.name == "Border").gameObject.activeSelf;
    static GameObject Panel(string name) => Find<Transform>(name).gameObject;

    // Opens the menu, presses its first level and runs the frame after the reload, where the old copy goes.
    static void Enter(string menu)
    {
        Panel(menu).SetActive(true);
        Program.Press("Level1");
        Engine.Frame();
    }

    static void BothOnLastPlatform()
    {
        // Each player jumps and lands on platform 2 in turn, and the three frames after let the
        // game react before any assertion runs.
        Program.Jump(20);
        Program.Land(Players[0], Program.Platform(2));
        Program.Jump(20);
        Program.Land(Players[1], Program.Platform(2));
        Engine.Frames(3);
    }

    [Fact]
    public void EnteringALevelKeepsItsCopyThroughTheReloadAndRebuildsIt()
    {
        UIHandler ui = UIHandler.instance;
        ui.AdventUI.SetActive(true);
        // Before any progress, Level1 shows its border and Level2 does not.
        Assert.True(Border("Level1"));
        Assert.False(Border("Level2"));
        // Pressing Level2 creates no level copy, and calling SkipPrompt on it shows the skip
        // panel.
        Program.Press("Level2");
        Assert.Null(ChallengeModePrefab.inst);
        Level("Level2").SkipPrompt();
        Assert.True(ui.AdventSkipUI.activeSelf);

        // Reading inst right after invoking the click captures the copy made before the reload.
        // After two frames the UI handler is a new instance, and Unity's bool conversion reports
        // that copy as destroyed. Exactly one ChallengeModePrefab, named Advent1, remains and is
        // inst.
        Level("Level1").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        ChallengeModePrefab copy = ChallengeModePrefab.inst;
        Engine.Frames(2);
        Assert.NotSame(ui, UIHandler.instance);
        Assert.False(copy);
        ChallengeModePrefab level = Assert.Single(Engine.SceneComponents<ChallengeModePrefab>());
        Assert.Same(level, ChallengeModePrefab.inst);
        Assert.Equal("Advent1", level.name);
        // The level's three grounds carry ids 0, 1 and 2 in order of x. The endless spawner is
        // disabled, the distance HUD is hidden, and the score starts at 1/3.
        Assert.Equal(new[] { 0, 1, 2 }, Engine.SceneComponents<GroundScorer>().OrderBy(g => g.transform.position.x).Select(g => g.groundID));
        Assert.False(GroundSpawner.instance.enabled);
        Assert.Same(UIChallengeScoreUpdater.inst.gameObject, UIHandler.instance.gameUI);
        Assert.False(Find<Distance>().gameObject.activeSelf);
        Assert.Equal("1/3", UIChallengeScoreUpdater.inst.scoreText.text);
    }

    [Fact]
    public void BothPlayersOnTheLastPlatformGiveTheRewardOnceAndUnlockTheNextLevel()
    {
        Enter("AdventUI");
        BothOnLastPlatform();
        // After the finish the christmas progress pref is 2 and the elves skin is unlocked with
        // exactly one UnlockCharacter event. The score reads 3/3 and all three grounds are still
        // present.
        Assert.Equal(2, PlayerPrefs.GetInt("ChristmasChallenge"));
        Assert.Contains("Christmas Elves", SkinManager.unlockedCharacters);
        Assert.Single(Analytics.events, e => e.name == "UnlockCharacter");
        Assert.True(UIHandler.instance.AdventReward_UI.activeSelf);
        Assert.Equal("Christmas Elves", AdventRewardMeshSpawner.instances[challengeTypes.christmas].nameText.text);
        Assert.Equal("3/3", UIChallengeScoreUpdater.inst.scoreText.text);
        Assert.Equal(3, Engine.SceneComponents<GroundScorer>().Count());

        // EquipNow selects skin 4 and returns to the advent menu, where Level2's border now shows.
        // Level1 stays Idle, is in Unlock after 61 frames, and toggling the menu off and on leaves
        // it in Unlocked_Idle.
        Program.Press("EquipNow");
        Assert.Equal(4, PlayerController.currentSkin);
        Assert.True(UIHandler.instance.AdventUI.activeSelf);
        Assert.Equal("Idle", Anim("Level1"));
        Assert.True(Border("Level2"));
        Engine.Frames(61);
        Assert.Equal("Unlock", Anim("Level1"));
        UIHandler.instance.AdventUI.SetActive(false);
        UIHandler.instance.AdventUI.SetActive(true);
        Assert.Equal("Unlocked_Idle", Anim("Level1"));
    }

    [Fact]
    public void ReplayingAFinishedLevelEndsTheRunWithoutAReward()
    {
        // With progress already at 2, the same finish keeps the pref at 2, logs no unlock, removes
        // the level and counts two rounds before the menu returns.
        PlayerPrefs.SetInt("ChristmasChallenge", 2);
        Enter("AdventUI");
        BothOnLastPlatform();
        Assert.Equal(2, PlayerPrefs.GetInt("ChristmasChallenge"));
        Assert.DoesNotContain(Analytics.events, e => e.name == "UnlockCharacter");
        Assert.Empty(Engine.SceneComponents<ChallengeModePrefab>());
        Assert.Equal(2, GameController.totalRoundsPlayed);
        Assert.True(UIHandler.instance.AdventUI.activeSelf);
    }

    [Theory]
    [InlineData(challengeTypes.christmas, "ChristmasChallenge", "Christmas Elves", "AdventUI", "AdventReward")]
    [InlineData(challengeTypes.kitten, "KittenChallenge", "Kittens", "KittenUI", "KittenReward")]
    public void WinSavesTheProgressUnderTheChallengesOwnKey(challengeTypes type, string key, string skin, string menu, string reward)
    {
        // Win is called twice on one level, and only a single CompleteChallengeLevel event is
        // expected; the frame after destroys the level.
        Enter(menu);
        ChallengeModePrefab level = ChallengeModePrefab.inst;
        level.Win();
        level.Win();
        Engine.Frame();
        Assert.False(level);
        Assert.Equal(2, PlayerPrefs.GetInt(key));
        Assert.Contains(skin, SkinManager.unlockedCharacters);
        Assert.True(Panel(reward).activeSelf);
        Assert.True(GameController.instance.inChallengeMode);
        var done = Assert.Single(Analytics.events, e => e.name == "CompleteChallengeLevel");
        // The event's challenge field holds the enum's name, and its levelID is 1.
        Assert.Equal(type.ToString(), done.data["challenge"]);
        Assert.Equal(1, done.data["levelID"]);
        // Reopening the menu hides Level1's border and clears that challenge's pending
        // unlock-animation flag.
        Panel(menu).SetActive(true);
        Assert.False(Border("Level1"));
        Assert.False(EnterChallengeLevel.ShouldPlayUnlockAnim[type]);
    }
}
