using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static GameObject Canvas() => GameObject.FindGameObjectWithTag("Canvas");
    /// <summary>
    /// An item counts as highlighted only when its red channel is exactly 1 and its x scale is
    /// above 1.
    /// </summary>
    static bool Lit(GameObject item) => item.GetComponent<Image>().color.r == 1f && item.transform.localScale.x > 1f;

    static void Press(KeyCode key, int times)
    {
        // Calls Game.Press once per repeat, so each one is a separate press with its own released
        // frame. Game.Press(key, times) would hold the key instead.
        for (int i = 0; i < times; i++) Game.Press(key);
    }

    static Config OpenConfig()
    {
        Game.Start();
        // Two Downs from Game Start lead to the settings entry, as RankingTests also relies on.
        Press(KeyCode.DownArrow, 2);
        Game.Press(KeyCode.Z);
        // Three frames let the canvas swap Title for Config before the component is fetched.
        Game.Wait(3);
        return Canvas().GetComponent<Config>();
    }

    [Fact]
    public void TitleMovesTheLightSkipsPracticeAndQuits()
    {
        Game.Start();
        Title title = Canvas().GetComponent<Title>();
        Assert.True(Lit(title.gameStart));
        Assert.Contains("BGM: playing title", Game.Screen());
        Image logo = Canvas().transform.Find("Logo").GetComponent<Image>();
        Sprite before = logo.sprite;
        // Eight frames are enough for the logo sprite to change.
        Game.Wait(8);
        Assert.NotSame(before, logo.sprite);
        Game.Press(KeyCode.DownArrow);
        Assert.True(Lit(title.playerData));
        Assert.False(Lit(title.gameStart));
        Game.Press(KeyCode.UpArrow);
        Assert.True(Lit(title.gameStart));
        // X moves the highlight straight to Quit. It does not leave the menu.
        Game.Press(KeyCode.X);
        Assert.True(Lit(title.quit));
        Game.Press(KeyCode.Z);
        Assert.True(Host.quit);
    }

    [Fact]
    public void SettingsChangeSizeAndVolumesThenReturn()
    {
        Config config = OpenConfig();
        Assert.True(Lit(config.items[0]));
        Assert.Equal("640x480", config.size.text);
        Assert.Equal("3", config.spellCard.text);
        Game.Press(KeyCode.RightArrow);
        Assert.Equal("960x720", config.size.text);
        // DownArrow skips items[1], the spell card row, and lands on items[2].
        Game.Press(KeyCode.DownArrow);
        Assert.True(Lit(config.items[2]));
        Game.Press(KeyCode.LeftArrow);
        // One LeftArrow lowers BGM to 95.
        Assert.Equal("95", config.bgm.text);
        Game.Press(KeyCode.DownArrow);
        Press(KeyCode.RightArrow, 5);
        Assert.Equal("100", config.se.text);
        // Volumes are shown as fractions on the screen, so 95 appears as 0.95 and 100 as 1.00.
        Assert.Contains("BGM: playing title, volume 0.95", Game.Screen());
        Assert.Contains("SE: stopped, volume 1.00", Game.Screen());
        // Escape only moves the highlight to items[5]. Z on that item leaves the settings.
        Game.Press(KeyCode.Escape);
        Assert.True(Lit(config.items[5]));
        Game.Press(KeyCode.Z);
        Game.Wait(3);
        Assert.NotNull(Canvas().GetComponent<Title>());
        // The new window size must be applied by the time the title is back.
        Assert.Equal(960, Screen.width);
        Assert.Equal(95, Game.Manager.bgm_sound);
        Assert.Equal(100, Game.Manager.se_sound);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void KeyConfigBindsKeyAndPadButton()
    {
        Config config = OpenConfig();
        Press(KeyCode.DownArrow, 3);
        Game.Press(KeyCode.Z);
        Game.Wait(12);
        Config_Key keys = Canvas().GetComponent<Config_Key>();
        Assert.True(keys.menu.activeSelf);
        Assert.False(config.menu.activeSelf);
        Assert.Equal("Z", keys.shot.text);
        Game.Press(KeyCode.A);
        Assert.Equal("A", keys.shot.text);
        Game.Press(KeyCode.DownArrow);
        // keyConfig's first index is the action (0 shot, 1 bomb) and its second is 0 for keyboard,
        // 1 for pad, as asserted below.
        Game.Press(KeyCode.Joystick1Button7);
        Assert.Equal("Joystick1Button7", keys.bomb.text);
        Press(KeyCode.DownArrow, 3);
        // items[4] is the exit row. The new bindings must be in the manager once it is chosen.
        Assert.True(Lit(keys.items[4]));
        Game.Press(KeyCode.Z);
        Game.Wait(12);
        Assert.Equal(KeyCode.A, Game.Manager.keyConfig[0, 0]);
        Assert.Equal(KeyCode.Joystick1Button7, Game.Manager.keyConfig[1, 1]);
        Assert.True(config.menu.activeSelf);
        Assert.False(keys.menu.activeSelf);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void DifficultySelectMovesInTheGrid()
    {
        Game.Start();
        Game.Press(KeyCode.Z);
        Game.Wait(3);
        Select_Dif select = Canvas().GetComponent<Select_Dif>();
        // Normal, index 1, is lit first. In this grid, Right from 1 lands on 0 and Down from 0
        // lands on 2.
        Assert.True(Lit(select.difficulties[1]));
        Assert.Equal("3", select.number.text);
        Game.Press(KeyCode.RightArrow);
        Assert.True(Lit(select.difficulties[0]));
        Game.Press(KeyCode.DownArrow);
        Assert.True(Lit(select.difficulties[2]));
        Game.Press(KeyCode.Z);
        Game.Wait(3);
        Assert.Equal(2, Game.Manager.difficulty);
        Assert.NotNull(Canvas().GetComponent<Select_Pla>());
    }

    [Fact]
    public void ShotSelectMakesThreeChoices()
    {
        Game.Start();
        Game.Press(KeyCode.Z);
        Game.Wait(3);
        Game.Press(KeyCode.Z);
        Game.Wait(3);
        Select_Pla select = Canvas().GetComponent<Select_Pla>();
        Assert.True(select.sets[0].activeSelf);
        Assert.True(Lit(select.sets[0].transform.GetChild(3).gameObject));
        Game.Press(KeyCode.RightArrow);
        Game.Press(KeyCode.Z);
        Game.Wait(1);
        Assert.True(select.sets[1].activeSelf);
        Assert.False(select.sets[0].activeSelf);
        Game.Press(KeyCode.DownArrow);
        Game.Press(KeyCode.Z);
        Game.Wait(1);
        Assert.True(Lit(select.sets[2].transform.GetChild(3).gameObject));
        // shotId already holds its third entry before the third choice is made.
        Assert.Equal(new[] { 2, 1, 7 }, Game.Manager.shotId);
        Game.Press(KeyCode.DownArrow);
        // X steps back to the previous set and leaves shotId as it was.
        Game.Press(KeyCode.X);
        Game.Wait(1);
        Assert.True(select.sets[1].activeSelf);
        Assert.Equal(new[] { 2, 1, 7 }, Game.Manager.shotId);
    }
}
