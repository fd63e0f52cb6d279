/*
 * Drives the game through the Game harness with scripted commands such as click, wait, press,
 * slide, hover and mouse, then checks the text screen dump, live scene objects and the ES3 save
 * file. Each test builds its own Game, sometimes seeded from a JSON save such as
 * {"PlayerFunds":250}, and disposes it at the end. After Restart the game starts again from its
 * save, so checks made after it show what was kept. The tests cover the main menu, level
 * unlocking, the weapon skin shop, audio and mouse settings, quitting and the save system.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartShowsTheMenuOverTheFirstLevel()
    {
        using Game game = new Game();
        // On a fresh start the menu scene is active, with the first level loaded under it, no
        // funds and the first level's goal shown.
        Assert.Contains("scenes: Main_Menu (active) Living_Room\n", game.Screen);
        Assert.Contains("text Funds: Funds: $0\n", game.Screen);
        Assert.Contains("button Start: \"Start\"\n", game.Screen);
        Assert.Contains("text Goal: Roll a 6\n", game.Screen);
    }

    [Fact]
    public void StartButtonStartsTheLevel()
    {
        using Game game = new Game();
        // The 0.2 second wait lets the menu scene unload so that only Living_Room remains and the
        // cursor becomes locked.
        string screen = game.Do("click Start", "wait 0.2");
        Assert.StartsWith("scenes: Living_Room (active)\ncursor: Locked\n", screen);
        Assert.True(Game.Find("Player").activeInHierarchy);
        Assert.NotNull(Game.Find("Player").GetComponentInChildren<Finger>());
        Assert.Equal(250, Object.FindObjectOfType<LevelManager>().Reward);
        // The timer text is sampled now and compared after one second, which proves the level
        // clock is running.
        string timer = Game.Get<TMPro.TextMeshProUGUI>("Timer").text;
        game.Do("wait 1");
        Assert.NotEqual(timer, Game.Get<TMPro.TextMeshProUGUI>("Timer").text);
        // Starting level 1 saves level 2 as unlocked, so the saved list becomes exactly [2].
        Assert.Equal(new[] { 2 }, ES3.Load<int[]>("UnlockedLevelsList", game.SavePath));
    }

    [Fact]
    public void LevelPanelOpensOnlyStartedLevels()
    {
        using Game game = new Game();
        game.Do("click Start", "wait 0.1");
        // Landing die 1 on 6 meets the "Roll a 6" goal, which completes level 1 and shows the Next
        // button.
        game.Land("Die 1", 6);
        game.Do("click Next", "wait 0.1", "press Escape", "click Main Menu", "wait 0.1");
        string screen = game.Do("click Levels");
        Assert.Contains("button Level 2: \"Level 2\"\n", screen);
        Assert.Contains("button Level 3: \"Level 3\"\n", screen);
        // After finishing level 1 and starting level 2, levels 2 and 3 are open, while levels 4
        // and 5 stay locked and not clickable.
        Assert.Contains("button Level 4: \"Level 4\" (not clickable)\n", screen);
        Assert.Contains("button Level 5: \"Level 5\" (not clickable)\n", screen);
        // Clicking a locked level does nothing, so the menu scene stays active.
        Assert.StartsWith("scenes: Main_Menu", game.Do("click Level 4"));
        Game.Get<LevelSelectButton>("Level 3").UpdateButtonState();
        int starts = UnlockedLevels.UnlockedLevelsList.Count;
        screen = game.Do("click Level 3", "wait 0.1");
        Assert.StartsWith("scenes: Kitchen (active)\ncursor: Locked\n", screen);
        // Starting level 3 adds exactly one entry to the unlocked list.
        Assert.Equal(starts + 1, UnlockedLevels.UnlockedLevelsList.Count);
        Assert.NotNull(Game.Find("Player"));
    }

    /// <summary>
    /// The skin is bought in the menu that Main Menu opens over the next level; Start reaches that
    /// level, whose bat wears the skin and whose save keeps the purchase.
    /// </summary>
    [Fact]
    public void ShopBuysSkinsThatTheWeaponWears()
    {
        using Game game = new Game("{\"PlayerFunds\":250}");
        string screen = game.Do("click Start", "wait 0.1", "press Escape", "click Main Menu", "wait 0.1");
        // With $250 the player can afford the $250 Silver Bat but not the $500 Golden Bat.
        Assert.Contains("button Silver Bat: \"Unlock Silver Bat for $250\"\n", screen);
        Assert.Contains("button Golden Bat: \"Unlock Golden Bat for $500\" (not clickable)\n", screen);
        screen = game.Do("click Bronze Bat");
        // Buying the Bronze Bat takes its $100 price from $250, leaving $150, which is now too
        // little for the Silver Bat.
        Assert.Contains("text Funds: Funds: $150\n", screen);
        Assert.Contains("button Bronze Bat: \"Bronze Bat equipped\" (not clickable)\n", screen);
        Assert.Contains("button Silver Bat: \"Unlock Silver Bat for $250\" (not clickable)\n", screen);
        Assert.StartsWith("scenes: Kitchen (active)", game.Do("click Start", "wait 0.1"));
        // The first material of the bat mesh takes the name of the equipped skin.
        Assert.Equal("Bronze Bat", Game.Get<MeshRenderer>("Bat").materials[0].name);
        Assert.Equal(150, ES3.Load<int>("PlayerFunds", game.SavePath));
    }

    [Fact]
    public void EquippingAnotherSkinUnequipsTheFirst()
    {
        using Game game = new Game("{\"PlayerFunds\":400}");
        // $400 pays for Bronze ($100) and Silver ($250), leaving $50. Buying Silver equips it and
        // puts Bronze back to a plain Equip button.
        string screen = game.Do("click Bronze Bat", "click Silver Bat");
        Assert.Contains("button Bronze Bat: \"Equip Bronze Bat\"\n", screen);
        Assert.Contains("button Silver Bat: \"Silver Bat equipped\" (not clickable)\n", screen);
        // Re-equipping an owned skin is free, so funds stay at $50.
        screen = game.Do("click Bronze Bat");
        Assert.Contains("button Bronze Bat: \"Bronze Bat equipped\" (not clickable)\n", screen);
        Assert.Contains("button Silver Bat: \"Equip Silver Bat\"\n", screen);
        Assert.Contains("text Funds: Funds: $50\n", screen);
    }

    [Fact]
    public void ProgressIsKeptAcrossRuns()
    {
        using Game game = new Game("{\"PlayerFunds\":200}");
        // Buying a skin for $100 out of $200 and then starting a level should be saved, so after
        // Restart the purchase, the $100 balance and level 2 are still there.
        game.Do("click Bronze Shotgun", "click Start", "wait 0.1");
        game.Restart();
        string screen = game.Do("click Levels");
        Assert.Contains("text Funds: Funds: $100\n", screen);
        Assert.Contains("button Bronze Shotgun: \"Bronze Shotgun equipped\" (not clickable)\n", screen);
        Assert.Contains("button Level 2: \"Level 2\"\n", screen);
    }

    [Fact]
    public void ResetLocksEverythingAgain()
    {
        using Game game = new Game("{\"PlayerFunds\":200}");
        game.Do("click Bronze Bat", "click Start", "wait 0.1", "press Escape", "click Main Menu", "wait 0.1");
        // Reset sets funds to 0, locks every skin and level again, and writes an empty level list
        // and an empty equipped-skin object to the save file.
        string screen = game.Do("click Reset", "click Levels");
        Assert.Contains("text Funds: Funds: $0\n", screen);
        Assert.Contains("button Bronze Bat: \"Unlock Bronze Bat for $100\" (not clickable)\n", screen);
        Assert.Contains("button Level 2: \"Level 2\" (not clickable)\n", screen);
        Assert.Empty(ES3.Load<int[]>("UnlockedLevelsList", game.SavePath));
        Assert.Equal("{}", ES3.Load<Newtonsoft.Json.Linq.JToken>("EquippedSkins", game.SavePath).ToString());
        // The Restart proves the reset values were saved, not just shown.
        game.Restart();
        Assert.Contains("text Funds: Funds: $0\n", game.Screen);
    }

    [Fact]
    public void VolumeSlidersSetTheMixerInDecibelsAndAreKept()
    {
        using Game game = new Game();
        // Every slider starts at 1, which maps to 0 dB. The mixer value is 20·log10 of the slider
        // value, so 0.5 gives -6.02 dB.
        Assert.Contains("mixer: Master Volume 0 dB; Music Volume 0 dB; Sound Effects Volume 0 dB; Ambience Volume 0 dB;", game.Screen);
        Assert.Contains("slider Master Volume: 1\n", game.Screen);
        Assert.Contains("Music Volume -6.02 dB;", game.Do("slide Music Volume 0.5"));
        game.Restart();
        Assert.Contains("slider Music Volume: 0.5\n", game.Screen);
        Assert.Contains("Music Volume -6.02 dB;", game.Screen);
    }

    [Fact]
    public void SensitivitySliderSetsHowFarTheMouseTurns()
    {
        using Game game = new Game();
        game.Do("slide Sensitivity 0.5");
        game.Restart();
        // With sensitivity 0.5, a horizontal mouse move of 100 turns the player 50 degrees, and
        // the setting survives a Restart.
        game.Do("click Start", "wait 0.1", "mouse 100 0");
        Assert.Equal(50, Game.Find("Player").transform.eulerAngles.y, 2);
    }

    [Fact]
    public void MenuButtonsGrowOnHoverAndClick()
    {
        using Game game = new Game();
        // Hovering scales a button to 1.2 and tints it green. Moving the pointer off and clicking
        // another button plays the Click sound and returns Start to scale 1 and white.
        game.Do("hover Start", "wait 0.5");
        Transform start = Game.Find("Start").transform;
        Assert.Equal(1.2f, start.localScale.x, 3);
        Assert.Equal(Color.green.r, start.GetComponent<Image>().color.r, 3);
        Assert.Contains("playing: Click", game.Do("hover", "wait 0.5", "click Levels"));
        Assert.Equal(1, start.localScale.x, 3);
        Assert.Equal(1, start.GetComponent<Image>().color.r, 3);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        using Game game = new Game();
        TextReader input = System.Console.In;
        TextWriter output = System.Console.Out;
        StringWriter screen = new StringWriter();
        try
        {
            // Program.Main reads commands from standard input and echoes each one with "> ". After
            // Quit it returns 0 without running the following wait.
            System.Console.SetIn(new StringReader("click Quit\nwait 5\n"));
            System.Console.SetOut(screen);
            Assert.Equal(0, Program.Main(new[] { game.Folder }));
        }
        finally
        {
            // Console input and output are restored in finally so that a failing assertion cannot
            // leave them redirected for later tests.
            System.Console.SetIn(input);
            System.Console.SetOut(output);
        }
        Assert.Contains("> click Quit", screen.ToString());
        Assert.DoesNotContain("> wait 5", screen.ToString());
    }

    [Fact]
    public void PlayerPrefsExtensionKeepsAFlag()
    {
        using Game game = new Game();
        Assert.False(PlayerPrefsExtension.GetBool(PlayerPrefStrings.GOLDEN_BAT_UNLOCKED));
        // The flag is read back after Restart to show it was persisted, then set to false to show
        // it can be cleared.
        PlayerPrefsExtension.SetBool(PlayerPrefStrings.GOLDEN_BAT_UNLOCKED, true);
        game.Restart();
        Assert.True(PlayerPrefsExtension.GetBool(PlayerPrefStrings.GOLDEN_BAT_UNLOCKED));
        PlayerPrefsExtension.SetBool(PlayerPrefStrings.GOLDEN_BAT_UNLOCKED, false);
        Assert.False(PlayerPrefsExtension.GetBool(PlayerPrefStrings.GOLDEN_BAT_UNLOCKED));
    }

    [Fact]
    public void EachVolumeSliderSetsItsOwnMixerParameter()
    {
        using Game game = new Game();
        string screen = game.Do("slide Master Volume 0.1", "slide Sound Effects Volume 0.01", "slide Ambience Volume 0.5");
        // Each slider moves only its own parameter: 0.1 gives -20 dB, 0.01 gives -40 dB and 0.5
        // gives -6.02 dB, while Music stays at 0 dB. The raw slider value is what gets stored in
        // PlayerPrefs.
        Assert.Contains("mixer: Master Volume -20 dB; Music Volume 0 dB; Sound Effects Volume -40 dB; Ambience Volume -6.02 dB;", screen);
        Assert.Equal(0.01f, PlayerPrefs.GetFloat("Sound Effects Volume"), 4);
    }

    [Fact]
    public void NoLevelFollowsTheLast()
    {
        using Game game = new Game(Game.AllLevels);
        // Level 4 has a following level and level 5 does not, so level 5 is the last.
        game.Level(4);
        Assert.True(Object.FindObjectOfType<LevelLoader>().CanLoadNextLevel());
        game.Level(5);
        Assert.False(Object.FindObjectOfType<LevelLoader>().CanLoadNextLevel());
    }

    [Fact]
    public void EquipRulesHoldAfterALoad()
    {
        using Game game = new Game();
        game.Do("click Start", "wait 0.1");
        UnlockableManager manager = Object.FindObjectOfType<UnlockableManager>();
        Assert.Null(manager.GetEquippedSkin(WeaponTypes.Bat));
        manager.Unlock(Unlockables.Bronze_Bat);
        manager.Unlock(Unlockables.Golden_Shotgun);
        // Loading between unlock calls must keep the unlocks and equip rules already in place.
        SaveSystem.Load();
        manager.EquipSkin(manager.GetSkinByUnlockableType(Unlockables.Bronze_Bat));
        // Unlocking a skin equips it for its weapon, so Diamond replaces Bronze, which stays owned
        // but is no longer equipped. A weapon with no unlocked skin, such as the RPG, has none
        // equipped.
        manager.Unlock(Unlockables.Diamond_Bat);
        Assert.Equal("Diamond Bat", manager.GetEquippedSkin(WeaponTypes.Bat).name);
        Assert.Equal("Golden Shotgun", manager.GetEquippedSkin(WeaponTypes.Shotgun).name);
        Assert.False(manager.SkinIsEquipped(Unlockables.Bronze_Bat));
        Assert.True(manager.GetUnlockableState(Unlockables.Bronze_Bat));
        Assert.Null(manager.GetEquippedSkin(WeaponTypes.RPG));
    }

    [Fact]
    public void SaveRoundTripsAndAMissingFileLoadsNothing()
    {
        using Game game = new Game();
        game.Do("click Start", "wait 0.1");
        PlayerFunds funds = Object.FindObjectOfType<PlayerFunds>();
        // AddFunds saves the 70 and ResetFunds does not, so loading brings the 70 back.
        funds.AddFunds(70);
        funds.ResetFunds();
        SaveSystem.Load();
        Assert.Equal(70, funds.Funds);
        // Once the save file is deleted, Load changes nothing, so funds stay at 70 and the
        // in-memory list keeps both the saved 2 and the added 9.
        File.Delete(game.SavePath);
        UnlockedLevels.UnlockedLevelsList.Add(9);
        SaveSystem.Load();
        Assert.Equal(70, funds.Funds);
        Assert.Equal(new[] { 2, 9 }, UnlockedLevels.UnlockedLevelsList);
    }
}
