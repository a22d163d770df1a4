/*
 * Runs whole levels through Engine and checks the level controller's HUD, end-of-level timing,
 * rewards, SDK offers, pause, scene changes and relive. Each test builds the start scene and loads
 * the level through StartLevel. It then changes player, weapon or enemy state and advances with
 * Engine.Step or Run, which steps 0.02 s frames. SDK behaviour is set before loading by putting
 * comma-separated answers, whose first field is the state, into U3dPlugin.answers. Each request
 * the level makes is read back from U3dPlugin.calls as id and two parameters.
 */
using com.obritra.sdk;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void HudShowsHealthAmmoEnemiesAndSprint()
    {
        GameController game = StartLevel();
        Assert.Equal("100", game.healthText.text);
        // The ammo line is clip and reserve, and the enemy line is kills over total, each split by
        // one backslash, so a fresh level reads 12 of 60 and 0 of 4.
        Assert.Equal("12 \\ 60", game.ammo_bulletsText.text);
        Assert.Equal("0 \\ 4", game.enemiesText.text);

        game.FPSPlayerComponent.InputComponent.sprintHold = true;
        game.FPSPlayerComponent.HitPoints = 64.7f;
        Kill(1);
        // One frame is enough for sprint, the health text and the kill count to reflect the
        // changes made above.
        Engine.Step(0.02f);
        Assert.True(game.FPSPlayerComponent.FPSWalkerComponent.sprintActive);
        // 64.7 hit points show as 64, not 65, so the HUD drops the fraction instead of rounding.
        Assert.Equal("64", game.healthText.text);
        Assert.Equal("1 \\ 4", game.enemiesText.text);
    }

    [Fact]
    public void HudColoursFollowAmmoAndHealth()
    {
        GameController game = StartLevel();
        WeaponBehavior weapon = game.FPSPlayerComponent.GetComponentInChildren<WeaponBehavior>();
        // Ammo colour thresholds: above 20 is white, 11 to 20 yellow, 10 and below red, each
        // checked after one frame.
        foreach (var (ammo, colour) in new[] { (21, Color.white), (20, Color.yellow), (11, Color.yellow), (10, Color.red) })
        {
            weapon.Ammo = ammo;
            Engine.Step(0.02f);
            Assert.Equal(colour, game.ammo_bulletsText.color);
        }

        Color before = game.healthText.color;
        // Health turns red at 20 but not at 21; at 21 the colour is compared with whatever it was
        // before, not with a fixed colour.
        game.FPSPlayerComponent.HitPoints = 21;
        Engine.Step(0.02f);
        Assert.Equal(before, game.healthText.color);
        game.FPSPlayerComponent.HitPoints = 20;
        Engine.Step(0.02f);
        Assert.Equal(Color.red, game.healthText.color);
    }

    [Fact]
    public void DeathShowsGameOverTwoSecondsLater()
    {
        GameController game = StartLevel();
        // Half a hit point already counts as dead; the message is set in the same frame while the
        // panel waits.
        game.FPSPlayerComponent.HitPoints = 0.5f;
        Engine.Step(0.02f);
        Assert.Equal("您已死亡", game.gameOverText.text);
        // Run(1.9) is 95 frames; with the earlier 0.02 s step that is 1.92 s, still short of two
        // seconds, and the next 10 frames pass it.
        Run(1.9f);
        Assert.False(game.gameOver.activeSelf);
        Run(0.2f);
        Assert.True(game.gameOver.activeSelf);
        Assert.False(game.HUD.activeSelf);
    }

    [Fact]
    public void OutOfAmmoNeedsBothEmptyAndDeathComesFirst()
    {
        GameController game = StartLevel();
        WeaponBehavior weapon = game.FPSPlayerComponent.GetComponentInChildren<WeaponBehavior>();
        weapon.BulletsLeft = 0;
        Engine.Step(0.02f);
        weapon.BulletsLeft = 5;
        weapon.Ammo = 0;
        Engine.Step(0.02f);
        // An empty clip alone, then an empty reserve alone with the clip refilled, both leave the
        // game-over text unset.
        Assert.Null(game.gameOverText.text);

        weapon.BulletsLeft = 0;
        Engine.Step(0.02f);
        Assert.Equal("弹药耗尽", game.gameOverText.text);

        // On a fresh level where clip, reserve and health all reach zero in one frame, the death
        // message must win over the out-of-ammo one.
        game = LoadLevel();
        game.FPSPlayerComponent.GetComponentInChildren<WeaponBehavior>().BulletsLeft = 0;
        game.FPSPlayerComponent.GetComponentInChildren<WeaponBehavior>().Ammo = 0;
        game.FPSPlayerComponent.HitPoints = 0;
        Engine.Step(0.02f);
        Assert.Equal("您已死亡", game.gameOverText.text);
    }

    [Fact]
    public void LevelCompleteSavesRewardsAndShowsWin()
    {
        // Level index 2 saves its completion under complete3, one above the index.
        LevelSelection.selectedLvlIdx = 2;
        GameController game = StartLevel();
        Prefs.Instance.CurrentCash = 100;
        Kill(4);
        Run(1.9f);
        Assert.False(game.gameWin.activeSelf);
        Run(0.2f);
        Assert.Equal(1, PlayerPrefs.GetInt("complete3"));
        // 100 starting cash plus the level's 500 gives 600, and the win text ends with the 500
        // earned.
        Assert.Equal(600, Prefs.Instance.CurrentCash);
        Assert.EndsWith("500", game.winCash.text);
        Assert.Equal("600", game.totalCash.text);
        Assert.True(game.gameWin.activeSelf);
        Assert.False(game.HUD.activeSelf);
        Assert.False(game.luckPackage.activeSelf);
        Assert.False(game.doubleCash.activeSelf);
    }

    /// <summary>
    /// Rows pin when each offer shows after a win: the lucky package for id 54 in state 1 or id 4
    /// in state 2, and double cash for id 56 in state 3 or id 6 in state 1 alone. With 56 in state
    /// 2 and 6 in state 1, neither shows. After the win the enemy count is back to 0.
    /// </summary>
    [Theory]
    [InlineData("1", "1", "0", "0", true, false)]
    [InlineData("0", "2", "0", "0", true, false)]
    [InlineData("0", "0", "3", "0", false, true)]
    [InlineData("0", "0", "0", "1", false, true)]
    [InlineData("0", "0", "2", "1", false, false)]
    public void OffersFollowTheirStates(string s54, string s4, string s56, string s6, bool lucky, bool doubleCash)
    {
        U3dPlugin.answers["54"] = s54 + ",0,0,0";
        U3dPlugin.answers["4"] = s4 + ",0,0,0";
        U3dPlugin.answers["56"] = s56 + ",0,0,0";
        U3dPlugin.answers["6"] = s6 + ",0,0,0";
        GameController game = StartLevel();
        Kill(4);
        Run(2.1f);
        Assert.Equal(lucky, game.luckPackage.activeSelf);
        Assert.Equal(doubleCash, game.doubleCash.activeSelf);
        Assert.Equal(0, UnityCallSDK.enemiesnum);
    }

    [Fact]
    public void SelectedWeaponIsSetUpAndCurrent()
    {
        Scenes.BuildStart();
        // Set between building the start scene and loading the level, so Prefs.Instance exists and
        // the level sees the choice.
        Prefs.Instance.SelectedWeapon = 1;
        GameController game = LoadLevel();
        PlayerWeapons weapons = game.FPSPlayerComponent.PlayerWeaponsComponent;
        WeaponBehavior rifle = weapons.weaponOrder[1].GetComponent<WeaponBehavior>();
        Assert.Equal("Rifle", rifle.name);
        // Expected rifle values after setup: clip, clip size, reload amount and damage are each
        // 30, and the reserve is 150.
        Assert.Equal(new[] { 30, 30, 30, 150, 30 }, new[] { rifle.BulletsLeft, rifle.bulletsPerClip, rifle.bulletsToReload, rifle.Ammo, rifle.damage });
        Assert.Equal(1f, rifle.shotSpread);
        Assert.Equal(1, weapons.currentWeapon);
        Assert.True(rifle.gameObject.activeSelf);
        Assert.False(weapons.weaponOrder[0].activeSelf);
        Assert.Equal("30 \\ 150", game.ammo_bulletsText.text);
    }

    [Fact]
    public void PauseAsksForItsAdOnlyWhenOnAndResumeUndoesIt()
    {
        GameController game = StartLevel();
        // With id 105 in state 2, pausing makes no SDK call; in state 3 the pause asks for it.
        U3dPlugin.answers["105"] = "2,0,0,0";
        game.pauseGame();
        Assert.Equal(0, Time.timeScale);
        Assert.True(game.pausePanel.activeSelf);
        Assert.False(game.HUD.activeSelf);
        Assert.Empty(U3dPlugin.calls);

        game.resumeGame();
        Assert.Equal(1, Time.timeScale);
        Assert.False(game.pausePanel.activeSelf);
        Assert.True(game.HUD.activeSelf);

        U3dPlugin.answers["105"] = "3,0,0,0";
        game.pauseGame();
        Assert.Equal(new[] { "105,购买道具,strNull" }, U3dPlugin.calls);
    }

    [Fact]
    public void MenuNextAndQuitLeaveTheLevel()
    {
        GameController game = StartLevel();
        // A nonzero enemy count and paused time are set up so the test can show that Next resets
        // both.
        UnityCallSDK.enemiesnum = 3;
        Time.timeScale = 0;
        game.Next();
        // The scene change lands on the next frame.
        Engine.Step(0.02f);
        Assert.Equal("0", SceneManager.GetActiveScene().name);
        Assert.True(MainMenuNew.isNextPressed);
        Assert.Equal(new[] { "108,108,strNull", "126,126,strNull" }, U3dPlugin.calls);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, UnityCallSDK.enemiesnum);
        // Unity's overloaded == reports the destroyed controller as null even though the C#
        // reference remains.
        Assert.True(game == null);

        game = LoadLevel();
        game.Menu();
        Engine.Step(0.02f);
        Assert.Equal("0", SceneManager.GetActiveScene().name);
        // Menu reaches the same scene but leaves isNextPressed false.
        Assert.False(MainMenuNew.isNextPressed);

        bool quit = false;
        Application.quitting += () => quit = true;
        // Quit is detected through the Application.quitting handler subscribed above.
        LoadLevel().Quit();
        Assert.True(quit);
    }

    [Fact]
    public void RestartReloadsOrLeavesItToTheLoadingAd()
    {
        GameController game = StartLevel();
        // Restart shows the loading panel and replaces the controller between 0.9 s and 1.1 s.
        game.Restart();
        Assert.True(game.loading.activeSelf);
        Run(0.9f);
        Assert.Same(game, GameController.Instance);
        Run(0.2f);
        Assert.True(game == null);
        Assert.NotNull(GameController.Instance);

        // With id 113 in state 3, Restart calls the SDK instead, and no reload happens within two
        // seconds.
        U3dPlugin.answers["113"] = "3,0,0,0";
        game = GameController.Instance;
        game.Restart();
        Run(2);
        Assert.Same(game, GameController.Instance);
        Assert.Equal(new[] { "113,113,strNull" }, U3dPlugin.calls);
    }

    [Fact]
    public void ReliveAdRevivesAndTheReloadCountsOnlyTheRest()
    {
        // Id 51 in state 1 makes the relive succeed; three of the four enemies die first, so the
        // reload must keep only the survivor.
        U3dPlugin.answers["51"] = "1,0,0,0";
        GameController game = StartLevel();
        Kill(3);
        game.FPSPlayerComponent.HitPoints = 0;
        Run(2.1f);
        game.ShowRelive();
        Assert.Equal("恭喜您复活成功", game.tip.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Run(2.1f);
        // The kill count of 3 carries into the reload, which spawns one enemy and counts 0 of 1;
        // killing that enemy wins.
        Assert.Equal(3, UnityCallSDK.enemiesnum);
        Assert.True(game.loading.activeSelf);
        Run(1);

        game = GameController.Instance;
        Engine.Step(0.02f);
        Assert.Equal("100", game.healthText.text);
        Assert.Equal("0 \\ 1", game.enemiesText.text);
        Assert.Single(Object.FindObjectsOfType<AI>());
        Kill(1);
        Run(2.1f);
        Assert.True(game.gameWin.activeSelf);
    }

    [Theory]
    [InlineData("0", "1", true)]
    [InlineData("3", "2", false)]
    public void ShowReliveWithoutTheVideoAd(string s51, string s1, bool ad)
    {
        // Id 51 in state 0 with id 1 in state 1 asks for the id 51 ad and hides the Relive child;
        // 51 in state 3 with 1 in state 2 does neither.
        U3dPlugin.answers["51"] = s51 + ",0,0,0";
        U3dPlugin.answers["1"] = s1 + ",0,0,0";
        GameController game = StartLevel();
        game.ShowRelive();
        Assert.Equal(ad, U3dPlugin.calls.Contains("51,购买道具,strNull"));
        Assert.Equal(!ad, game.gameOver.transform.Find("Relive").gameObject.activeSelf);
    }
}
