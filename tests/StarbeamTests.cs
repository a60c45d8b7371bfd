// Starbeam (box 2) as the launcher runs it: each job from the splash back to the launcher, then
// the rules they rest on (the high-score table, the controller, the menus' bounds).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using CylaVio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Ouya.Console.Api;
using Purchasing;
using Torrinix;
using Xunit;

/// <summary>
/// Each test opens its own Bundle and drives the game only through pad input, frame counts and
/// timed waits. It then checks shared Global state and private fields read through Bundle.Private.
/// Because Global is static, every assertion reads whatever the running Bundle has just set up.
/// </summary>
public class StarbeamTests
{
    /// <summary>
    /// This is the product identifier the purchase tests register, either as a priced Product (the
    /// trial test) or as a Receipt; with that receipt added before start,
    /// TrialController.IsTrialMode reads false.
    /// </summary>
    const string Unlock = "lwcclassicsvol1_unlock";

    // A on the launcher's third box.
    static void StartStarbeam(Bundle bundle) => bundle.Start(2);

    /// <summary>
    /// Waits up to 8000 ms for the title (index 5), then holds A on the given pad until the main
    /// menu (index 1) shows. The pad that presses A becomes Global.Controller, so pad 1 makes
    /// PlayerIndex.Two drive every later menu.
    /// </summary>
    static void ToMainMenu(Bundle bundle, int pad = 0)
    {
        StartStarbeam(bundle);
        bundle.Until(() => Global.DisplayMenuIndex == 5, 8000);
        bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex == 1, pad);
    }

    // Start New Game, and A past the briefing.
    static void ToLevelOne(Bundle bundle)
    {
        ToMainMenu(bundle);
        bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex == 11);
        bundle.Hold(Buttons.A, () => !Global.LevelOne.ShowingIntro);
    }

    // Tilts the left stick up or down until the menu highlights the row wanted.
    static void Select(Bundle bundle, object menu, string field, int row)
    {
        // Moves one frame at a time and rereads the row after each frame. When the current row is
        // below the target, the stick is pushed to Y = -1, which raises the row: from row 0
        // towards 2 it pushes down until the field reads 2. After 4000 ms it gives up and the
        // assert reports the row it reached.
        Stopwatch clock = Stopwatch.StartNew();
        while (Bundle.Private<int>(menu, field) != row && clock.ElapsedMilliseconds < 4000)
        {
            bundle.Pads[0].LeftStick(0, Bundle.Private<int>(menu, field) < row ? -1 : 1);
            bundle.Frames(1);
        }
        // The stick is centred and two frames are run, so the next Hold or Select starts with no
        // direction still held.
        bundle.Pads[0].LeftStick(0, 0);
        bundle.Frames(2);
        Assert.Equal(row, Bundle.Private<int>(menu, field));
    }

    /// <summary>
    /// Scans the whole frame for any pixel in the colour Bundle.ColourOf gives for that texture.
    /// </summary>
    static bool Drawn(Bundle bundle, string texture) => bundle.Screen().Contains(bundle.ColourOf(texture));

    // True when anything but the background is drawn in that strip of the frame.
    static bool DrawnOver(Bundle bundle, string background, int x, int y, int width)
    {
        Color colour = bundle.ColourOf(background);
        // The frame is read as row-major and 1280 pixels wide, so pixel (x, y) sits at y * 1280 +
        // x. For (450, 268, 100) that is index 343,490 plus the next 99 pixels, covering x 450 to
        // 549 on row 268.
        return bundle.Screen().Skip(y * 1280 + x).Take(width).Any(c => c != colour);
    }

    // The save manager as the title makes it, on the device the selector gives.
    static GameSave OpenSaves()
    {
        // A new GameSave is given the device from a selector begun and ended at once with no
        // callback, then loaded from it. Every call builds a fresh instance, so a second call
        // rereads what an earlier one wrote.
        GameSave save = new GameSave();
        save.SetDevice(StorageDevice.EndShowSelector(StorageDevice.BeginShowSelector(null, null)));
        save.LoadData();
        return save;
    }

    [Fact]
    public void TheSplashLeadsToTheTitleWhereAPicksThePadAndOpensTheSavesForTheMainMenu()
    {
        using Bundle bundle = new Bundle();
        StartStarbeam(bundle);
        bundle.Until(() => bundle.Shows("Starbeam/MainMenu/lwclogo"));
        Assert.Equal(0, Global.DisplayMenuIndex);
        bundle.Until(() => Global.DisplayMenuIndex == 5, 8000);
        bundle.Frames(2);
        Assert.True(bundle.Shows("Starbeam/MainMenu/background"));
        Assert.Equal("mainmenu", Global.SoundManager.MusicNowPlaying);
        // Until A is pressed on the title, nothing has been written to StarbeamSaves yet.
        Assert.False(File.Exists(bundle.SavedFile("StarbeamSaves", "highscores.dat")));

        bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex == 1);
        Assert.Equal(PlayerIndex.One, Global.Controller);
        // The chosen storage is opened and the (empty) table and settings written to it.
        Assert.True(File.Exists(bundle.SavedFile("StarbeamSaves", "highscores.dat")));
        Assert.True(File.Exists(bundle.SavedFile("StarbeamSaves", "settings.dat")));
        // After 300 ms the menu index is checked again, so the main menu must hold rather than
        // move on at once.
        bundle.Wait(300);
        Assert.Equal(1, Global.DisplayMenuIndex);
        Assert.True(bundle.Shows("Starbeam/MainMenu/background"));
    }

    [Fact]
    public void StartNewGamePlaysLevelOneWhereTheLaserFiresEnemiesComeAndBuildingsStand()
    {
        using Bundle bundle = new Bundle();
        ToMainMenu(bundle);
        bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex == 11);
        Assert.Equal(1, Global.LevelLoaded);
        Assert.Equal("level1", Global.SoundManager.MusicNowPlaying);
        bundle.Frames(2);
        Assert.True(bundle.Shows("Starbeam/Level1/briefingscreen"));

        bundle.Hold(Buttons.A, () => !Global.LevelOne.ShowingIntro);
        bundle.Wait(500);
        // The first five buildings each start with 150 life.
        Assert.True(Global.Buildings.Take(5).All(b => b.Life == 150));
        Assert.True(Drawn(bundle, "Starbeam/Level1/building"));
        Assert.True(Drawn(bundle, "Starbeam/Units/ship"));
        bundle.Hold(Buttons.A, () => Drawn(bundle, "Starbeam/Level1/laser"));
        // The first round starts after its 5 s banner and sends the saucers.
        bundle.Until(() => Global.AI.CheckForActiveEnemies() > 0, 12000);
        Assert.Equal(11, Global.DisplayMenuIndex);
    }

    [Fact]
    public void StartPausesAndThePauseMenuReturnsOpensSoundOptionsAndExitsToGameOver()
    {
        using Bundle bundle = new Bundle();
        ToLevelOne(bundle);
        // Start moves to the pause menu (index 3) and sets Global.Pause to 1. A on its first row
        // resumes play (index 11) and clears it.
        bundle.Hold(Buttons.Start, () => Global.DisplayMenuIndex == 3);
        Assert.Equal(1, Global.Pause);
        Assert.True(Drawn(bundle, "Starbeam/MainMenu/pause"));
        bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex == 11);
        Assert.Equal(0, Global.Pause);

        bundle.Hold(Buttons.Start, () => Global.DisplayMenuIndex == 3);
        Select(bundle, Global.PauseScreen, "SelectedItem", 1);
        bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex == 6);
        // Right on the effects row: one step of 5.
        bundle.Pads[0].LeftStick(1, 0);
        // The effects volume starts at 50. The stick is centred as soon as it changes, so only one
        // step is taken, and 55 shows the step is 5.
        bundle.Until(() => Bundle.Private<int>(Global.SoundMenu, "SoundVol") != 50);
        bundle.Pads[0].LeftStick(0, 0);
        bundle.Frames(2);
        Assert.Equal(55, Bundle.Private<int>(Global.SoundMenu, "SoundVol"));
        // Row 2 of the sound menu is OK. Opened from the pause menu, it returns there (index 3),
        // and the SoundManager then holds the new 55.
        Select(bundle, Global.SoundMenu, "MenuOption", 2);
        bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex == 3);
        Assert.Equal(55, Global.SoundManager.SoundFXVolume);

        Select(bundle, Global.PauseScreen, "SelectedItem", 2);
        bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex == 2);
        bundle.Frames(2);
        Assert.True(bundle.Shows("Starbeam/MainMenu/gameover"));
        Assert.Equal("gameover", Global.SoundManager.MusicNowPlaying);
        Assert.Equal("You Deserted Your Post", Bundle.Private<string>(Global.GameEnd, "Reason"));
    }

    [Fact]
    public void GameOverSavesTheScoreAndTheNextStartShowsItInHighScores()
    {
        string storage;
        using (Bundle bundle = new Bundle())
        {
            // The storage root is kept so the second Bundle reads the files the first one wrote,
            // as a restart would.
            storage = bundle.StorageRoot;
            ToLevelOne(bundle);
            // The score is set directly rather than earned. Exit Game then ends the run with it,
            // and A on game over returns to the main menu after the save.
            Global.PlayerInfo.Score = 4321;
            bundle.Hold(Buttons.Start, () => Global.DisplayMenuIndex == 3);
            Select(bundle, Global.PauseScreen, "SelectedItem", 2);
            bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex == 2);
            bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex == 1);
            string saved = File.ReadAllText(bundle.SavedFile("StarbeamSaves", "highscores.dat"));
            Assert.Contains("<Name>Unknown Hero</Name>", saved);
            Assert.Contains("<Score>4321</Score>", saved);
        }
        using (Bundle bundle = new Bundle(storageRoot: storage))
        {
            ToMainMenu(bundle);
            // The main menu stays for 3000 ms without input, then switches to high scores (index
            // 7) by itself within another 5000 ms.
            bundle.Wait(3000);
            Assert.Equal(1, Global.DisplayMenuIndex);
            bundle.Until(() => Global.DisplayMenuIndex == 7, 5000);
            bundle.Frames(2);
            Assert.True(bundle.Shows("Starbeam/MainMenu/highscores"));
            Assert.Equal(4321, Global.SaveFileManager.Save[0].Score);
            // The first row's score is drawn (at 500, 260), the second row is empty.
            Assert.True(DrawnOver(bundle, "Starbeam/MainMenu/highscores", 450, 268, 100));
            // The second row's strip is 30 pixels lower (y 298); no drawing there shows the table
            // holds only one entry.
            Assert.False(DrawnOver(bundle, "Starbeam/MainMenu/highscores", 450, 298, 100));
        }
    }

    [Fact]
    public void PurchaseGameInTrialAsksTheStoreAndRefusedStaysInTrial()
    {
        using Bundle bundle = new Bundle();
        // A price of 199 cents is formatted by GetPrice as "$1.99".
        Activity1.PurchaseFacade.Products.Add(new Product { Identifier = Unlock, PriceInCents = 199 });
        ToMainMenu(bundle);
        Select(bundle, Global.mainMenu, "CurrentSelect", 2);
        bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex == 10);
        bundle.Frames(2);
        Assert.True(bundle.Shows("Starbeam/MainMenu/purchaseme"));
        Assert.Equal("$1.99", TrialController.PurchasingManager.GetPrice(Unlock));

        // The store refuses: the menu hears it and goes back to the main menu.
        bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex == 1);
        Assert.True(TrialController.IsTrialMode);
        Assert.False(Global.PurchaseScreen.ContinueOnPurchase);
    }

    [Fact]
    public void ExitGameGivesControlBackToTheLauncher()
    {
        using Bundle bundle = new Bundle();
        ToMainMenu(bundle);
        Select(bundle, Global.mainMenu, "CurrentSelect", 3);
        // Exit Game ends when the launcher's rendergame field reads 0 and starbeamgame is null.
        // The launcher's background and selectionmenu music then come back, and Exited stays false
        // because the app itself is still running.
        bundle.Hold(Buttons.A, () => bundle.Field<int>("rendergame") == 0);
        Assert.Null(bundle.Field<Starbeam>("starbeamgame"));
        Assert.Equal(0, Global.DisplayMenuIndex);
        bundle.Wait(200);
        Assert.True(bundle.Shows("Menu/background"));
        Assert.Equal("selectionmenu", Global.SoundManager.MusicNowPlaying);
        Assert.False(bundle.Exited);
    }

    [Fact]
    public void LevelOnesEndBuildsLevelTwoInTheFullVersion()
    {
        using Bundle bundle = new Bundle();
        Activity1.PurchaseFacade.Receipts.Add(new Receipt { Identifier = Unlock });
        ToLevelOne(bundle);
        Assert.False(TrialController.IsTrialMode);
        // GotoNextlevel is called directly instead of finishing the level. In the full version it
        // sets index 12 and LevelLoaded 2 at once, and LevelOne is null after two frames.
        Global.LevelOne.GotoNextlevel();
        Assert.Equal(12, Global.DisplayMenuIndex);
        Assert.Equal(2, Global.LevelLoaded);
        bundle.Frames(2);
        Assert.Null(Global.LevelOne);
        Assert.True(bundle.Shows("Starbeam/Level2/briefingscreen"));
        Assert.Equal("level2", Global.SoundManager.MusicNowPlaying);
    }

    [Fact]
    public void LevelOnesEndInTrialShowsTrialModeCompleted()
    {
        using Bundle bundle = new Bundle();
        ToLevelOne(bundle);
        // Without a receipt, the same call goes to game over (index 2) with the trial reason.
        Global.LevelOne.GotoNextlevel();
        Assert.Equal(2, Global.DisplayMenuIndex);
        bundle.Frames(2);
        Assert.True(bundle.Shows("Starbeam/MainMenu/gameover"));
        Assert.Equal("Trial Mode Has Been Completed", Bundle.Private<string>(Global.GameEnd, "Reason"));
    }

    [Fact]
    public void TheFullVersionsMainMenuOffersHighScoresInPlaceOfPurchaseGame()
    {
        using Bundle bundle = new Bundle();
        Activity1.PurchaseFacade.Receipts.Add(new Receipt { Identifier = Unlock });
        ToMainMenu(bundle);
        // With the receipt, row 2 of the main menu opens high scores (index 7), where the trial
        // opens the purchase screen (index 10).
        Select(bundle, Global.mainMenu, "CurrentSelect", 2);
        bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex == 7);
        bundle.Frames(2);
        Assert.True(bundle.Shows("Starbeam/MainMenu/highscores"));
        // An empty table draws no row.
        Assert.False(DrawnOver(bundle, "Starbeam/MainMenu/highscores", 450, 268, 100));
        bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex == 1);
    }

    // Rules the jobs rest on.

    [Fact]
    public void AFullTableIsRankedLosesItsLowestIsReadAtStartAndShownOnTwoPages()
    {
        using Bundle bundle = new Bundle();
        GameSave save = OpenSaves();
        // Scores 100 to 2000 fill 20 entries, then "Late" with 150 is added.
        for (int score = 100; score <= 2000; score += 100)
            save.SaveNewScore("P" + score, score);
        save.SaveNewScore("Late", 150);
        // The expected table is 2000 down to 200 (19 scores) followed by 150: the new score ranks
        // last and the lowest, 100, is dropped.
        int[] ranked = Enumerable.Range(2, 19).Select(i => i * 100).Reverse().Append(150).ToArray();
        Assert.Equal(ranked, OpenSaves().Save.Select(r => r.Score));

        ToMainMenu(bundle);
        // The game's own save manager reads the same ranking when it starts.
        Assert.Equal(ranked, Global.SaveFileManager.Save.Select(r => r.Score));
        bundle.Until(() => Global.DisplayMenuIndex == 7, 7000);
        // Without input, high scores shows DisplayFrom 0, then DisplayFrom 10 for the second page
        // of ten, then returns to the main menu.
        Assert.Equal(0, Bundle.Private<int>(Global.HighScoresMenu, "DisplayFrom"));
        bundle.Until(() => Bundle.Private<int>(Global.HighScoresMenu, "DisplayFrom") == 10, 7000);
        Assert.Equal(7, Global.DisplayMenuIndex);
        bundle.Until(() => Global.DisplayMenuIndex == 1, 7000);
    }

    [Fact]
    public void ThePadThatPressesAOnTheTitleDrivesTheMenus()
    {
        using Bundle bundle = new Bundle(pads: 2);
        ToMainMenu(bundle, pad: 1);
        Assert.Equal(PlayerIndex.Two, Global.Controller);
        // Pad 0 is held down for 500 ms and leaves the selection at 0. Only pad 1, the one that
        // pressed A, moves it.
        bundle.Pads[0].LeftStick(0, -1);
        bundle.Wait(500);
        bundle.Pads[0].LeftStick(0, 0);
        Assert.Equal(0, Bundle.Private<int>(Global.mainMenu, "CurrentSelect"));
        bundle.Pads[1].LeftStick(0, -1);
        bundle.Until(() => Bundle.Private<int>(Global.mainMenu, "CurrentSelect") == 1);
        bundle.Pads[1].LeftStick(0, 0);
    }

    [Fact]
    public void HoldingDownInThePauseMenuStopsOnExitGame()
    {
        using Bundle bundle = new Bundle();
        ToLevelOne(bundle);
        bundle.Hold(Buttons.Start, () => Global.DisplayMenuIndex == 3);
        // Down is held for 1500 ms. A then reaches game over (index 2), so the selection ended on
        // Exit Game (row 2).
        bundle.Pads[0].LeftStick(0, -1);
        bundle.Wait(1500);
        bundle.Pads[0].LeftStick(0, 0);
        bundle.Frames(2);
        bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex == 2);
    }

    [Fact]
    public void TheVolumesStopAt0And100AndOkFromTheMainMenuReturnsThere()
    {
        using Bundle bundle = new Bundle();
        ToMainMenu(bundle);
        Select(bundle, Global.mainMenu, "CurrentSelect", 1);
        bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex == 6);
        // Right is held for 2 s on row 0 (effects), then left for 2 s on row 1 (music). The
        // results, 100 and 0, show both holds end at the bounds.
        bundle.Pads[0].LeftStick(1, 0);
        bundle.Wait(2000);
        bundle.Pads[0].LeftStick(0, 0);
        bundle.Frames(2);
        Select(bundle, Global.SoundMenu, "MenuOption", 1);
        bundle.Pads[0].LeftStick(-1, 0);
        bundle.Wait(2000);
        bundle.Pads[0].LeftStick(0, 0);
        bundle.Frames(2);
        Select(bundle, Global.SoundMenu, "MenuOption", 2);
        // The Hold waits for any index other than 6, so a wrong destination fails the next assert
        // instead of timing out.
        bundle.Hold(Buttons.A, () => Global.DisplayMenuIndex != 6);
        Assert.Equal(1, Global.DisplayMenuIndex);
        Assert.Equal(100, Global.SoundManager.SoundFXVolume);
        Assert.Equal(0, Global.SoundManager.MusicVolume);
    }

    [Fact]
    public void ABoulderHitsWhereItsScaledBoxIsAndTheRumbleEndsOnTime()
    {
        using Bundle bundle = new Bundle();
        ToLevelOne(bundle);
        Player player = Global.PlayerInfo;
        // Invulnerable is cleared so the boulder's hit counts against Life.
        player.Invulnerable = false;
        Rectangle box = player.CollisionBox;
        int life = player.Life;
        // A half-size boulder's box is (19, 19, 29, 27) from its corner: the ship just below it
        // is missed, the ship inside it is hit.
        clsBoulders boulder = new clsBoulders();
        boulder.CreateBoulder(Vector2.Zero, new Vector2(1000, 100), 0.5f);
        // Taking box as an offset from Position, the ship's box is centred at x 1030 with its top
        // at y 150. The boulder at (1000, 100), scaled 0.5, spans x 1019 to 1047 and y 119 to 145,
        // so the ship is missed. Moving the top to y 140 puts it inside, and the hit costs 5 life.
        player.Position = new Vector2(1030 - box.Left - box.Width / 2, 150 - box.Top);
        boulder.MoveBoulderAsh(720, Global.AI.MapMaxWidth, 0);
        Assert.Equal(life, player.Life);
        player.Position.Y = 140 - box.Top;
        boulder.MoveBoulderAsh(720, Global.AI.MapMaxWidth, 0);
        Assert.Equal(life - 5, player.Life);

        // A hit's rumble stops once its 500 ms have run, to the millisecond.
        Assert.Equal(0.25f, bundle.Pads[0].Rumble, 0.01f);
        // After a hit the rumble is 0.25. Updating with 300 ms leaves 200 ms, and updating with
        // 200 ms reaches exactly 500 ms, so the rumble stops at 0.
        Global.DoUpdateVibrate(300);
        Global.DoUpdateVibrate(200);
        Assert.Equal(0f, bundle.Pads[0].Rumble);
    }
}
