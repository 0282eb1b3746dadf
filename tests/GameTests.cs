/*
 * Plays the game through Player.Run text commands (click, slide, toggle, choose, enter and leave a
 * spot, key, wait, look) and checks the text that look prints, along with GameManager fields and
 * the static Screen, Time, Engine and PlayerPrefs state. Every test calls Player.Start, directly
 * or through StartGame, which puts the game back at the main menu. Static values such as
 * Screen.currentResolution and saved prefs are not reset between tests. The static constructor
 * runs before any test, so every PlayerPrefs read and write in a run goes to one temp file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

// One class, so the tests run one at a time on the one engine; each starts the player anew.
public class GameTests
{
    /// <summary>
    /// A new GUID-named file for each run means no file from an earlier run or from the default
    /// location is read, but a value saved by one test stays visible to the tests that run after
    /// it.
    /// </summary>
    static GameTests()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), $"td-prefs-{Guid.NewGuid()}.txt"));
    }

    /// <summary>
    /// Runs the commands in order and joins everything they print, so a later command sees the
    /// effects of the earlier ones.
    /// </summary>
    private static string Do(params string[] lines) => string.Concat(lines.Select(Player.Run));

    private static string Look() => Player.Run("look");

    /// <summary>
    /// After Player.Start, the menu's Play enters defence mode, as the first test checks; the given
    /// lines then run inside the game.
    /// </summary>
    private static void StartGame(params string[] lines)
    {
        Player.Start();
        Do("click Play");
        Do(lines);
    }

    /// <summary>
    /// Counts occurrences that do not overlap: splitting "x E x E" on "E" gives three pieces, so
    /// the count is two.
    /// </summary>
    private static int Count(string text, string part) => text.Split(part).Length - 1;

    [Fact]
    public void MainMenu_AppliesSavedVolumeAndFullscreen_PlaysAndQuits()
    {
        PlayerPrefs.SetFloat("MasterVolume", 0.5f);
        // Cleared first, so the fullscreen check below can pass only if starting the menu turns
        // fullscreen on again.
        Screen.fullScreen = false;
        Player.Start();
        string menu = Look();
        // 0.5 shows as -6.0 dB, which matches 20·log10(0.5) ≈ -6.02 rounded to one decimal.
        Assert.Contains("Mixer: MasterVolume = -6.0 dB", menu);
        Assert.Contains(", fullscreen", menu);
        Assert.Contains("MainPanel", menu);
        Assert.DoesNotContain("SettingsPanel", menu);

        Do("click Play");
        Assert.Contains("StateText \"Режим обороны\"", Look());

        Player.Start();
        // In the stub Quit only sets Engine.QuitRequested, so that flag is what the test can
        // check.
        Do("click Quit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Settings_SetVolumeScreenAndSize_AndGoBack()
    {
        Player.Start();
        Do("click Settings");
        // Built from Screen.currentResolution because another test can leave that static value
        // changed; the list of three sizes is fixed in the stub.
        Assert.Contains($"ResolutionDropdown [{Screen.currentResolution}] of 1280 x 720 | 1600 x 900 | 1920 x 1080", Look());

        // Index 0 is 1280 x 720, the first stub size; 0.25 shows as 25% and -12.0 dB
        // (20·log10(0.25) ≈ -12.04), and off gives windowed.
        Do("slide VolumeSlider 0.25", "toggle FullscreenToggle off", "choose ResolutionDropdown 0");
        string settings = Look();
        Assert.Contains("VolumeText \"25%\"", settings);
        Assert.Contains("Mixer: MasterVolume = -12.0 dB", settings);
        Assert.Contains("Screen: 1280 x 720, windowed", settings);
        // The slider also saves the volume, read back here from the temp prefs file.
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("MasterVolume", 0f));

        Do("click Back");
        Assert.DoesNotContain("SettingsPanel", Look());
    }

    [Fact]
    public void Rules_OpenAtFirstPage_WrapBothWays_AndClose()
    {
        Player.Start();
        // The page reached with Next is dropped when the panel closes: it reopens at page 1, Prev
        // from page 1 wraps to page 3, and Next from page 3 wraps back to 1.
        Do("click Rules", "click Next", "click Background", "click Rules");
        Assert.Contains("RuleImage [Правила 1]", Look());
        Do("click Prev");
        Assert.Contains("RuleImage [Правила 3]", Look());
        Do("click Next");
        Assert.Contains("RuleImage [Правила 1]", Look());
        Do("click Background");
        Assert.DoesNotContain("RulesPanel", Look());
    }

    [Fact]
    public void SidePanel_PlanningCancelAndGo()
    {
        // StartGame's Play leaves the menu; this second Play is the side panel's button and starts
        // planning.
        StartGame("click Play");
        Assert.Contains("StateText \"Постройка волны\"", Look());
        Do("click Cancel");
        Assert.Contains("StateText \"Режим обороны\"", Look());

        // Go on an empty wave stays in planning, while one goblin at 10 starts wave 1 and leaves
        // 100 - 10 = 90.
        Do("click Play", "click Go");
        Assert.Contains("StateText \"Постройка волны\"", Look());
        Do("click + 1", "click Go");
        string running = Look();
        Assert.Contains("StateText \"Волна идёт\"", running);
        Assert.Contains("GoldText \"Золото: 90\"", running);
        Assert.Contains("WaveText \"Волна: 1\"", running);
    }

    [Fact]
    public void GameManager_IgnoresStateChangesOutOfOrder()
    {
        StartGame();
        GameManager game = GameManager.Instance;
        game.StartWave();
        game.EndWave();
        game.CancelPlanning();
        Assert.Equal(GameState.Defense, game.CurrentState);
        game.StartPlanning();
        game.StartPlanning();
        game.EndWave();
        Assert.Equal(GameState.Planning, game.CurrentState);
        Assert.Equal(0, game.WaveNumber);
        Assert.Equal(100, game.gold);
    }

    [Fact]
    public void WaveBuilding_CountsTotalsAndRefusals()
    {
        StartGame("click Play");
        string rows = Look();
        Assert.Contains("Name \"Гоблин\"\n        Cost \"10g\"\n        Count \"0\"", rows);
        Assert.Contains("Name \"Орк\"\n        Cost \"25g\"", rows);

        // A count stops at zero, so the third minus still leaves the total at 0.
        Do("click + 1", "click + 1", "click - 1", "click - 1", "click - 1");
        Assert.Contains("TotalCost \"Итого: 0\"", Look());
        // Four orcs at 25 cost exactly the 100 gold, so the goblin that would make 110 is refused
        // and its count stays 0.
        Do("click + 2", "click + 2", "click + 2", "click + 2", "click + 1");
        string full = Look();
        Assert.Contains("TotalCost \"Итого: 100\"", full);
        Assert.Contains("Name \"Гоблин\"\n        Cost \"10g\"\n        Count \"0\"", full);

        // Cancelling and planning again starts from a zero total.
        Do("click Cancel", "click Play");
        Assert.Contains("TotalCost \"Итого: 0\"", Look());
    }

    [Fact]
    public void Wave_SpawnsWalksCostsHealthAndEndsWithBonus()
    {
        // Two goblins cost 20, leaving 80; the first appears between 2.4 and 2.6 seconds after Go,
        // near x 0.
        StartGame("click Play", "click + 1", "click + 1", "click Go", "wait 2.4");
        Assert.DoesNotContain("Enemy(Clone)", Look());
        Do("wait 0.2");
        Assert.Contains("Enemy(Clone) at (0.", Look());
        Do("wait 1.5");
        string walking = Look();
        // After 1.5 seconds more both are out, and the first has walked to x 3 and a bit.
        Assert.Equal(2, Count(walking, "Enemy(Clone)"));
        Assert.Contains("Enemy(Clone) at (3.", walking);

        // At 10.4 seconds the first has reached the end and cost 1 HP, while the second is still
        // walking.
        Do("wait 6.3");
        string last = Look();
        Assert.Contains("HP: 99", last);
        Assert.Contains("StateText \"Волна идёт\"", last);
        Do("wait 1.5");
        string done = Look();
        Assert.DoesNotContain("Enemy(Clone)", done);
        Assert.Contains("HP: 98", done);
        // With no towers nothing is killed, so 105 is the 80 left plus 25 paid when the wave ends.
        Assert.Contains("GoldText \"Золото: 105\"", done);
        Assert.Contains("StateText \"Режим обороны\"", done);
        Assert.Contains("WaveText \"Волна: 1\"", done);
        Assert.Contains("TowerButton(Clone)", done);
    }

    [Fact]
    public void Hud_GameOverStopsTime_AndItsButtonLeadsToANewGame()
    {
        StartGame();
        string hud = Look();
        Assert.Contains("HealthText \"HP: 100\"\n  GoldText \"Золото: 100\"\n  WaveText \"Волна: 0\"\n  StateText \"Режим обороны\"", hud);
        Assert.DoesNotContain("GameOverPanel", hud);

        // One HP lets the first goblin that reaches the end finish the game; timeScale 0 then
        // freezes it in place, so it is still listed.
        GameManager.Instance.health = 1;
        Do("click Play", "click + 1", "click + 1", "click Go", "wait 12");
        string over = Look();
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("GameOverPanel", over);
        Assert.Contains("Enemy(Clone)", over);

        // Menu, then the menu's Play and the side panel's Play; an enemy appearing within 3
        // seconds shows that the new game runs with time moving again.
        Do("click Menu", "click Play", "click Play", "click + 1", "click Go", "wait 3");
        Assert.Contains("Enemy(Clone)", Look());
    }

    [Fact]
    public void Towers_ListSelectBuildFireAndPayByProgress()
    {
        StartGame();
        string list = Look();
        // The > marks the selected tower; at 100 gold the 150 cannon button cannot be clicked.
        Assert.Contains("TowerButton(Clone)\n        Label \"> Лучник 50g\"", list);
        Assert.Contains("TowerButton(Clone) (not clickable)\n        Label \"Пушка 150g\"", list);
        GameManager.Instance.gold = 200;
        // With 200 gold the cannon button becomes clickable; the number after the name picks the
        // second of the buttons with that name.
        Do("click Play", "click Cancel", "click TowerButton(Clone) 2");
        Assert.Contains("Label \"> Пушка 150g\"", Look());
        // The archer is built at Spot1's position for 50, leaving 150.
        Do("click TowerButton(Clone) 1", "enter Spot1", "key B");
        Assert.Contains("ArcherTower(Clone) at (5.00, 1.00, 0.00)", Look());
        Assert.Equal(150, GameManager.Instance.gold);

        // One goblin leaves 140; each pass of the loop runs wait 0 once until the enemy tests
        // false, so progress keeps the value read before the enemy's last step.
        Do("click Play", "click + 1", "click Go", "wait 2.6");
        EnemyMover enemy = Object.FindObjectsOfType<EnemyMover>().Single();
        var bullets = new HashSet<Bullet>();
        var shotFrames = new List<int>();
        float progress = 0f;
        for (int frame = 0; enemy; frame++)
        {
            progress = enemy.GetPathProgress();
            Do("wait 0");
            // HashSet.Add is true only for a bullet not seen before, so a frame is recorded when
            // at least one new bullet exists.
            if (Object.FindObjectsOfType<Bullet>().Count(bullets.Add) > 0)
            {
                shotFrames.Add(frame);
            }
        }
        // Two hits kill a goblin, half a second apart at two shots a second; the reward is paid on
        // the progress of its last step.
        Assert.Equal(2, bullets.Count);
        // 29 to 31 frames for half a second fits steps of about 1/60 second.
        Assert.InRange(shotFrames[1] - shotFrames[0], 29, 31);
        // 140 is the 200 less the archer's 50 and the goblin's 10, so the rest is the kill reward.
        int reward = GameManager.Instance.gold - 140;
        // The reward lies between 20 × progress and 20 × (progress + 0.01), truncated: at progress
        // 0.3 both bounds give 6.
        Assert.InRange(reward, (int)(10 * progress * 2f), (int)(10 * (progress + 0.01f) * 2f));
        Assert.InRange(reward, 1, 9);
    }

    [Fact]
    public void Towers_BulletsHittingInOneFrame_KillAndPayOnce()
    {
        // Two towers on one spot fire together, so the orc's third pair of hits lands in one frame.
        StartGame();
        // 175 pays for two archers at 50 and one orc at 25, leaving 50.
        GameManager.Instance.gold = 175;
        Do("enter Spot2", "key B", "key B", "click Play", "click + 2", "click Go", "wait 2.6");
        int deaths = 0;
        // Counts deaths through the orc's OnDied event, so a double hit in one frame would show as
        // 2.
        Object.FindObjectsOfType<EnemyHealth>().Single().OnDied += () => deaths++;
        Do("wait 16");
        Assert.Equal(1, deaths);
        // Taking away the 50 left and the 25 paid at wave end leaves the kill reward, expected
        // between 1 and 40.
        Assert.InRange(GameManager.Instance.gold - 50 - 25, 1, 40);
    }

    [Fact]
    public void Towers_RefuseShortGold_AndIgnoreEnemiesOutOfRange()
    {
        // Six goblins cost 60, leaving 40, short of the archer's 50, so nothing is built and the
        // gold is kept.
        StartGame("click Play", "click + 1", "click + 1", "click + 1", "click + 1", "click + 1", "click + 1", "click Go",
            "enter Spot1", "key B");
        Assert.DoesNotContain("ArcherTower", Look());
        Assert.Equal(40, GameManager.Instance.gold);

        GameManager.Instance.gold = 100;
        // A tower at Spot2 is expected to reach no enemy in the first 3 seconds, so no bullet
        // exists although an enemy is out.
        Do("enter Spot2", "key B", "wait 3");
        Assert.Contains("Enemy(Clone)", Look());
        Assert.Empty(Object.FindObjectsOfType<Bullet>());
    }

    [Fact]
    public void KeyTrigger_FiresOnlyWhileAColliderIsInside()
    {
        // Pressing B before entering Spot1 or after leaving it builds nothing.
        StartGame("key B", "enter Spot1", "leave Spot1", "key B");
        Assert.DoesNotContain("ArcherTower", Look());
        // Only a press while a collider is inside Spot2 builds, at that spot's position.
        Do("enter Spot2", "key B");
        Assert.Contains("ArcherTower(Clone) at (9.00, 5.00, 0.00)", Look());
    }
}
