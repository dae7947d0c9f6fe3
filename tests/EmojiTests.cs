/*
 * Scene tests for emoji bubbles over the players and the trophies they unlock. A reaction shown to
 * both players is saved into the plus-separated EmojiUnlocked pref when the round ends, and its
 * trophy becomes pressable. Idle emojis reuse pooled popups and are not saved, and each save
 * merges the newly collected names with those already stored. The helpers read a popup's sprite
 * name and the Animator triggers fired on it, including popups that are inactive.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EmojiTests : SceneTest
{
    static EmojiPopup[] Bubbles(PlayerObject p) => p.myEmojiHandler.GetComponentsInChildren<EmojiPopup>(true);
    static string Sprite(EmojiPopup b) => b.GetComponentInChildren<Image>(true).sprite.name;
    static string[] Triggers(EmojiPopup b) => b.GetComponent<Animator>().triggers.ToArray();

    [Fact]
    public void ASharedReactionIsSavedAtTheRoundsEndAndUnlocksItsTrophy()
    {
        // Skull is already saved, so the save must merge with it rather than overwrite it.
        PlayerPrefs.SetString("EmojiUnlocked", "Skull");
        Program.Press("Play");
        Program.Jump(0);
        Program.Land(Players[0], Program.Platform(0));
        Program.Jump(0);
        Program.Land(Players[1], Program.Platform(0));
        // Landing beside the grounded partner shows Hearts above both, once a scene.
        foreach (PlayerObject p in Players)
        {
            EmojiPopup bubble = Assert.Single(Bubbles(p));
            Assert.Equal("Hearts", Sprite(bubble));
            Assert.Equal(new[] { "PopIn" }, Triggers(bubble));
        }
        // The fall and the tap after it end the round; the names are sorted because their saved
        // order is not checked.
        Program.Fall(Players[0]);
        Program.Touch(TouchPhase.Began);
        Program.Touch(null);
        Assert.Equal(new[] { "Hearts", "Skull" }, PlayerPrefs.GetString("EmojiUnlocked").Split('+').OrderBy(n => n));

        // The state is set to MAIN_MENU before the reload, so the reloaded scene can take the
        // Trophies press.
        GameController.currentState = GameStates.MAIN_MENU;
        Reload();
        Program.Press("Trophies");
        Assert.Equal(new[] { "Hearts", "Skull" }, Engine.SceneComponents<EmojiTrophy>().Where(t => t.GetComponent<Button>().interactable).Select(t => t.emojiName).OrderBy(n => n));
        Program.Press("Hearts");
        // The info panel shows the emoji's name followed by its description text.
        Assert.Equal(new[] { "Hearts", "Shown when Hearts happens" }, Find<EmojiTrophyInfo>().GetComponentsInChildren<Text>().Select(t => t.text));
    }

    [Fact]
    public void IdleEmojisReplaceEachOtherThroughThePoolAndAreNotCollected()
    {
        EmojiHandler handler = Players[0].myEmojiHandler;
        // A large private idle timer makes an idle emoji due, and the loop runs at most 1000
        // frames until a popup appears.
        SceneBuilder.Set(handler, "currentIdleTime", 1000f);
        for (int i = 0; i < 1000 && Bubbles(Players[0]).Length == 0; i++) Engine.Frame();
        EmojiPopup dots = Bubbles(Players[0]).Single(b => Sprite(b) == "...");
        EmojiPopup idle = Bubbles(Players[0]).Single(b => b != dots);
        Assert.Contains(Sprite(idle), new[] { "Smile", "Glasses" });
        Assert.Equal(new[] { "PopIn", "FadeOut" }, Triggers(dots));

        // Returning the dots popup deactivates it. The next draw reuses that same object with the
        // idle sprite, while the idle popup gets FadeOut, so one replaces the other.
        dots.ReturnToStack();
        Assert.False(dots.gameObject.activeSelf);
        handler.DrawEmojisRepeatable(Sprite(idle));
        Assert.True(dots.gameObject.activeSelf);
        Assert.Equal(Sprite(idle), Sprite(dots));
        Assert.Equal(new[] { "PopIn", "FadeOut" }, Triggers(idle));
        // Emojis drawn through the repeatable path are not collected, so the saved string stays
        // empty.
        handler.SaveEmojis();
        Assert.Equal("", PlayerPrefs.GetString("EmojiUnlocked"));
    }

    [Theory]
    [InlineData("", "Hearts")]
    [InlineData("Skull+Frog", "Frog+Hearts+Skull")]
    [InlineData("Hearts+Skull+", "Hearts+Skull")]
    public void TheSaveMergesTheCollectedNamesWithTheSavedOnes(string saved, string expected)
    {
        // An empty save yields just Hearts, new names are sorted into the existing list, and a
        // trailing + leaves no empty name behind.
        PlayerPrefs.SetString("EmojiUnlocked", saved);
        Players[0].myEmojiHandler.DrawEmojis("Hearts");
        GameController.instance.Die();
        Assert.Equal(expected, string.Join("+", PlayerPrefs.GetString("EmojiUnlocked").Split('+').OrderBy(n => n)));
    }
}
