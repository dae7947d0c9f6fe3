/*
 * Scene tests for the end-of-round screen. They cover its jackpot turn counter, the ad-backed spin
 * that multiplies the round's coins, character unlocks bought with coins from rarity pools, skins
 * on both players, and the back key. Fall reaches the screen through real play. Open instead
 * forces the EOR state and coin total and refreshes the UI, so a test can start at the screen
 * without playing. FallAtJackpot stages the last turn before the jackpot, with an incentivized ad
 * whose result the test chooses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndOfRoundTests : SceneTest
{
    // A round played to its fall, with coins picked up on the way; the screen opens as the game opens it.
    static EndOfRound Fall(int coins)
    {
        // Play is pressed only from the main menu, so Fall can be called again from the next
        // round's start.
        if (UIHandler.instance.mainMenu.activeSelf) Program.Press("Play");
        Program.Jump(0);
        // Adding through CoinParam counts the coins as collected this round, which the spin later
        // multiplies.
        GameController.instance.CoinParam += coins;
        Program.Fall(Players[0]);
        return Find<EndOfRound>();
    }

    // The screen at its last turn before the jackpot, past the session's first round.
    static EndOfRound FallAtJackpot(int coins, AdResult ad)
    {
        PlayerPrefs.SetInt("JackpotTurns", 1);
        GameController.totalRoundsPlayed = 1;
        // The loaded result decides what the Yes press in the jackpot panel meets.
        AdNetwork.Load(AdKind.Incentivized, ad);
        return Fall(coins);
    }

    static EndOfRound Open(int coins)
    {
        // Assigning CoinParam sets the total outright instead of adding to it.
        GameController.instance.CoinParam = coins;
        GameController.currentState = GameStates.EOR;
        UIHandler.instance.UpdateUI();
        return Find<EndOfRound>();
    }

    static void Tap()
    {
        Program.Touch(TouchPhase.Began);
        Program.Touch(null);
    }

    static string Text(string name) { return Find<Text>(name).text; }
    static UIPopup Popup { get { return Find<UIPopup>(); } }

    // The unlocked character's name, as the reward screen shows it.
    static string Unlock()
    {
        Program.Press("UnlockButton");
        return RewardMeshSpawner.instance.nameText.text;
    }

    [Fact]
    public void ScreenOpensCountingTurnsDown()
    {
        // With 30 coins and 130 frames, the turn slider has a max of 10 and shows 9, the coin
        // slider shows 20, and the unlock button stays locked.
        EndOfRound end = Fall(30);
        Engine.Frames(130);
        Assert.True(end.gameObject.activeInHierarchy);
        Assert.False(end.jackPotButton.gameObject.activeSelf);
        Assert.False(end.unlockCharButton.interactable);
        Assert.Equal("IdleLocked", end.unlockCharButton.GetComponent<Animator>().currentState);
        Assert.Equal(10, end.jackPotSlider.maxValue);
        Assert.Equal(9, end.jackPotSlider.value);
        Assert.Equal(20, end.coinSlider.value);
        Assert.True(CrossPromoPopUp.instance.smallIcon.activeSelf);
        // Leaving the screen saves the decremented turn count, so the next fall's slider shows 8.
        Tap();
        Assert.Equal(9, PlayerPrefs.GetInt("JackpotTurns"));
        end = Fall(0);
        Engine.Frames(130);
        Assert.Equal(8, end.jackPotSlider.value);
        // The cross-promo icon shows on the session's first screen only.
        Assert.False(CrossPromoPopUp.instance.smallIcon.activeSelf);
    }

    [Fact]
    public void SpinWithWatchedAdMultipliesRoundCoins()
    {
        // The three wheel texts hold distinct multipliers from {2, 3, 5, 10} after a two-character
        // prefix. The middle one multiplies the 20 coins, so a middle 5 gives 100 in CoinParam and
        // in the Added text.
        EndOfRound end = FallAtJackpot(20, AdResult.Watched);
        Assert.True(end.jackPotButton.gameObject.activeSelf && end.jackPotButton.interactable);
        Program.Press("JackpotButton");
        Assert.True(end.jackPotPanel.activeSelf);
        Assert.Equal("20", Text("Collected"));
        Assert.False(end.gameOverText[0].gameObject.activeSelf);
        Program.Press("Yes");
        Assert.Equal("Spin", end.jackPotPanel.GetComponent<Animator>().currentState);
        int[] shown = new[] { "Left", "Middle", "Right" }.Select(n => int.Parse(Text(n).Substring(2))).ToArray();
        Assert.Equal(3, shown.Distinct().Count());
        Assert.Subset(new HashSet<int> { 2, 3, 5, 10 }, shown.ToHashSet());
        Assert.Equal(20 * shown[1], GameController.instance.CoinParam);
        Assert.Equal((20 * shown[1]).ToString(), Text("Added"));
        Assert.False(end.jackPotButton.interactable);
        Tap();
        // After a spin the counter goes back to the full 10.
        Assert.Equal(10, PlayerPrefs.GetInt("JackpotTurns"));
    }

    [Fact]
    public void SkippedAdGivesNoRewardAndFailedLoadClosesPopup()
    {
        // A skipped ad shows the popup, keeps the coins at 20 and leaves the middle text empty. A
        // second Yes with a failed load closes the popup, and leaving still resets the turns to
        // 10.
        FallAtJackpot(20, AdResult.Skipped);
        Program.Press("JackpotButton");
        Program.Press("Yes");
        Assert.True(Popup.panel.activeSelf);
        Assert.Equal("No reward given because ad was skipped", Popup.messageText.text);
        Assert.Equal(20, GameController.instance.CoinParam);
        Assert.Equal("", Text("Middle"));
        AdNetwork.Load(AdKind.Incentivized, AdResult.FailedToLoad);
        Program.Press("Yes");
        Assert.False(Popup.panel.activeSelf);
        Tap();
        Assert.Equal(10, PlayerPrefs.GetInt("JackpotTurns"));
    }

    [Fact]
    public void SpinWithoutRoundCoinsShowsHint()
    {
        // With no coins this round the button idles locked. Pressing it opens no panel, shows the
        // hint and fires the IdleLocked trigger again.
        EndOfRound end = FallAtJackpot(0, AdResult.Watched);
        Animator anim = end.jackPotButton.GetComponent<Animator>();
        Assert.Equal("IdleLocked", anim.currentState);
        Program.Press("JackpotButton");
        Assert.False(end.jackPotPanel.activeSelf);
        Assert.Equal("Earn coins during a round to spin the Wheel!", Popup.messageText.text);
        Assert.Contains("IdleLocked", anim.triggers);
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(30, 10)]
    public void JackpotTurnsStayWithinCycle(int saved, int expected)
    {
        // After Die a saved 0 stays 0, while a saved 30 comes back as 10.
        PlayerPrefs.SetInt("JackpotTurns", saved);
        GameController.totalRoundsPlayed = 1;
        Open(0);
        GameController.instance.Die();
        Assert.Equal(expected, PlayerPrefs.GetInt("JackpotTurns"));
    }

    [Fact]
    public void UnlocksFallThroughEmptyPoolsUntilNoneLeft()
    {
        // Trace of 230 coins: four unlocks at 50 each leave 30, which is 20 short. Adding 50 makes
        // 80, and one more unlock leaves 30. Adding 20 makes 50, which stays unspent once no
        // characters are left.
        EndOfRound end = Open(230);
        // The first unlock can only be common; each later one falls from an emptied pool to the next.
        Assert.Equal(new[] { "Penguins", "Robots", "Dragons" }, new[] { Unlock(), Unlock(), Unlock() });
        Assert.True(UIHandler.instance.Reward_UI.activeSelf);
        Transform shown = RewardMeshSpawner.instance.spawnPoint;
        // The reward screen holds both player models of the latest unlock.
        Assert.Equal(new[] { "Dragons 1(Clone)", "Dragons 2(Clone)" }, shown.Cast<Transform>().Select(c => c.name));
        string epic = Unlock();
        Assert.False(end.unlockCharButton.interactable);
        Program.Press("UnlockButton");
        Assert.Equal("You need 20 More coins to unlock a new character", Popup.messageText.text);
        Assert.Equal(30, GameController.instance.CoinParam);
        GameController.instance.CoinParam += 50;
        // The two epics can come out in either order, so they are sorted before comparing.
        Assert.Equal(new[] { "Christmas Elves", "Kittens" }, new[] { epic, Unlock() }.OrderBy(n => n));
        Assert.Equal(new[] { "Penguins", "Robots", "Dragons", epic }, SkinManager.unlockedCharacters.Take(4));
        GameController.instance.CoinParam += 20;
        Program.Press("UnlockButton");
        Assert.Equal("There are no more characters to unlock.", Popup.messageText.text);
        Assert.Equal(50, GameController.instance.CoinParam);
    }

    // Each unlock is made on a new round's screen, so the unlocks made must be counted across rounds.
    [Theory]
    [InlineData("0,0,0,1", "0,0,1,101", "", "RARE,EPIC")]
    [InlineData("0,0,0,0", "0,101,101,101", "uncommons", "COMMON")]
    [InlineData("0,0,0,0", "0,0,101,101", "rares", "UNCOMMON")]
    [InlineData("0,0,0,0", "0,0,0,101", "epics", "RARE")]
    [InlineData("0,0,0,0", "0,0,101,101", "uncommons,rares,epics", "COMMON")]
    public void RollFollowsChanceThresholdAndNeighbourPool(string rarityUnlocks, string unlockChance, string emptyPool, string expected)
    {
        // Both arrays and the pool clearing are applied to the live objects before Open, so the
        // roll on the unlock press sees them.
        Func<string, int[]> ints = s => s.Split(',').Select(int.Parse).ToArray();
        // Each expected rarity is one unlock on its own round; Die and a frame end it so the next
        // pass finds a fresh screen.
        foreach (string rarity in expected.Split(','))
        {
            PlayerController pc = PlayerController.instance;
            var pools = new Dictionary<string, List<int>> { { "uncommons", pc.uncommons }, { "rares", pc.rares }, { "epics", pc.epics } };
            foreach (string pool in emptyPool.Split(',', StringSplitOptions.RemoveEmptyEntries)) pools[pool].Clear();
            EndOfRound end = Find<EndOfRound>();
            end.rarityUnlocks = ints(rarityUnlocks);
            end.unlockChance = ints(unlockChance);
            Open(50);
            string name = Unlock();
            Assert.Equal(rarity, pc.skinInfo.First(s => s.name == name).rarity.ToString());
            GameController.instance.Die();
            Engine.Frame();
        }
    }

    [Fact]
    public void SkinsGoOnBothPlayersFromCharacterSelect()
    {
        Program.Press("Characters");
        Assert.Equal(GameStates.CHARSELECT, GameController.currentState);
        Assert.True(UIHandler.instance.characterSelect.activeSelf);
        Assert.False(UIHandler.instance.mainMenu.activeSelf);
        // The old art is kept to check that SetSkin destroys it, and == null uses Unity's
        // destroyed-object comparison.
        GameObject[] oldArt = Players.Select(p => p.characterArt).ToArray();
        PlayerController.instance.SetSkin(3);
        Engine.Frame();
        GameSkin skin = PlayerController.instance.skinInfo[3];
        foreach (PlayerObject p in Players)
        {
            Assert.True(oldArt[p.playerID - 1] == null);
            Assert.Equal("Dragons " + p.playerID + "(Clone)", p.characterArt.name);
            Assert.Same(p.transform, p.characterArt.transform.parent);
            RuntimeAnimatorController controller = p.characterArt.GetComponent<Animator>().runtimeAnimatorController;
            Assert.NotNull(controller);
            // Each player's controller is set but is not the skin's own asset object for that
            // player number.
            Assert.NotSame(p.playerID == 1 ? skin.playerAnimatorController : skin.playerAnimatorController2, controller);
            Assert.Equal(new[] { "Dragons Trail(Clone)" }, p.GetComponentsInChildren<PigeonCoopToolkit.Effects.Trails.SmoothTrail>().Select(t => t.name).Distinct());
        }
        // A model whose Animator sits on a child, and a skin with no player 2 trail, which keeps the old one.
        skin = PlayerController.instance.skinInfo[5];
        // Skin 5 is edited in place, so its model has an Animator only on the child Body and it
        // has no player 2 trail.
        skin.player1Model = Engine.Prefab("Kittens 1");
        GameObject body = Engine.Prefab("Body");
        body.transform.SetParent(skin.player1Model.transform);
        body.AddComponent<Animator>();
        skin.playerTrail2 = null;
        PlayerController.instance.SetSkin(5);
        Engine.Frame();
        // m_anim resolves to the child's Animator, and player 2 keeps its Dragons trail because
        // the new trail is null.
        Assert.Equal("Body", Players[0].m_anim.name);
        Assert.NotNull(Players[0].m_anim.runtimeAnimatorController);
        Assert.Equal(new[] { "Kittens Trail(Clone)", "Dragons Trail(Clone)" }, Players.Select(p => p.GetComponentInChildren<PigeonCoopToolkit.Effects.Trails.SmoothTrail>(true).name));
    }

    [Fact]
    public void EquipNowPutsUnlockOnBothPlayersAndRestartsRound()
    {
        // After EquipNow and a frame, skin 1 is current, one round is counted, the state is SOR
        // and both players wear Penguins models.
        Open(50);
        Unlock();
        Program.Press("EquipNow");
        Engine.Frame();
        Assert.Equal(1, PlayerController.currentSkin);
        Assert.Equal(1, GameController.totalRoundsPlayed);
        Assert.Equal(GameStates.SOR, GameController.currentState);
        Assert.Equal(new[] { "Penguins 1(Clone)", "Penguins 2(Clone)" }, Players.Select(p => p.characterArt.name));
    }

    [Fact]
    public void TheBackKeyClosesTheJackpotPanelOrElseQuits()
    {
        // Escape held for one frame closes an open jackpot panel without quitting. After a frame
        // with it released, the next press requests a quit.
        GameController.currentState = GameStates.EOR;
        UIHandler.instance.UpdateUI();
        EndOfRound end = Find<EndOfRound>();
        end.jackPotPanel.SetActive(true);
        Input.SetKey(KeyCode.Escape, true);
        Engine.Frame();
        Assert.False(end.jackPotPanel.activeSelf);
        Assert.False(Application.quitRequested);
        Input.SetKey(KeyCode.Escape, false);
        Engine.Frame();
        Input.SetKey(KeyCode.Escape, true);
        Engine.Frame();
        Assert.True(Application.quitRequested);
    }
}
