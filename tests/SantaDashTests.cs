// Santa Dash's jobs, reached from the launcher's middle box as a player does, with its saves in
// the temporary storage root; then the rules they rest on. The game runs in real time and frames
// are slow under Xvfb (many updates to a frame), so the tests wait for a state, never for a count
// of frames, and press a menu's button for one frame once its input delay has run out. The button
// art is one plain colour, so the button a prompt asks for is read from the level's scroller, and
// Santa's place from the level.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using CylaVio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Ouya.Console.Api;
using Secret_Santa;
using Secret_Santa.Code.Save;
using Xunit;

public class SantaDashTests
{
    static readonly Buttons[] Answers = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y };

    static SecretSantaGame Dash(Bundle b) => b.Field<SecretSantaGame>("santadashgame");
    static int Screen(Bundle b) => Bundle.Private<int>(Dash(b), "displaymenuindex");
    static HangBase Level(Bundle b, string name) => Bundle.Private<HangBase>(Dash(b), name);
    static SwingingSanta Santa(HangBase level, int slot = 0) => Bundle.Private<SwingingSanta[]>(level, "player")[slot];

    // Pixels of that colour in the frame's area: text is drawn in plain Red or Yellow.
    static int Count(Bundle b, Rectangle area, Color colour)
    {
        Color[] screen = b.Screen();
        int n = 0;
        for (int y = area.Top; y < area.Bottom; y++)
            for (int x = area.Left; x < area.Right; x++)
                if (screen[y * 1280 + x] == colour)
                    n++;
        return n;
    }

    // Starts Santa Dash from the launcher and waits for its main menu to take input.
    static Bundle StartDash(int pads = 1, bool full = false, bool priced = false, string storage = null)
    {
        Bundle b = new Bundle(pads, storage);
        if (full)
            Activity1.PurchaseFacade.Receipts.Add(new Receipt { Identifier = "lwcclassicsvol1_unlock" });
        if (priced)
            Activity1.PurchaseFacade.Products.Add(new Product { Identifier = "lwcclassicsvol1_unlock", PriceInCents = 199 });
        try
        {
            b.Start(1);
            b.Until(() => Dash(b) != null && Screen(b) == 0, 10000, "the main menu");
            Ready(b);
        }
        catch
        {
            // Disposed here, as no using holds it yet, so that the next test's pads are its own.
            b.Dispose();
            throw;
        }
        return b;
    }

    // Waits until the screen reads input again: a menu's own delay, or the game's in a level.
    static void Ready(Bundle b)
    {
        (string menu, string delay) = Screen(b) switch
        {
            0 => ("mainmenu", "delay"), 9 => ("singleplayermenu", "delay"), 10 => ("multiplayergameselectionmenu", "delay"),
            5 => ("purchasemenu", "KeyDelay"), _ => (null, "buttondelay")
        };
        b.Until(() => Bundle.Private<int>(menu == null ? Dash(b) : Bundle.Private<object>(Dash(b), menu), delay) == 0, 5000, "input to be read");
    }

    // Moves a menu's highlight down n times, then chooses the entry, and waits for the next screen
    // (and for its input if it is a menu).
    static void Choose(Bundle b, int down, int screen, int pad = 0)
    {
        for (int i = 0; i < down; i++)
        {
            b.Press(Buttons.DPadDown, pad, 1);
            Ready(b);
        }
        b.Press(Buttons.A, pad, 1);
        b.Until(() => Screen(b) == screen, 3000, "screen " + screen);
        if (screen >= 0)
            Ready(b);
    }

    // Waits for a prompt inside the frame that this slot has not answered yet; null once the
    // level's play has ended.
    static ClickObject Prompt(Bundle b, HangBase level, int slot = 0)
    {
        ClickObject prompt = null;
        b.Until(() => level.GameplayState != 0 || (prompt = Bundle.Private<ButtonScroller>(level, "buttonevents").ButtonsList
            .FirstOrDefault(c => c.Position > 500 && c.Position < 640 && !c.UsedByPlayer[slot])) != null, 20000, "a prompt");
        return prompt;
    }

    // Answers the next prompt on the pad, rightly (with the stick's direction when one is asked
    // for: 1 up, 2 right, 3 down, 4 left) or with another button.
    static void Answer(Bundle b, HangBase level, bool right, int pad = 0, int slot = 0)
    {
        ClickObject prompt = Prompt(b, level, slot);
        if (prompt == null)
            return;
        Buttons button = right ? prompt.Button : Answers.First(x => x != prompt.Button);
        Vector2 stick = right ? new[] { Vector2.Zero, Vector2.UnitY, Vector2.UnitX, -Vector2.UnitY, -Vector2.UnitX }[prompt.thumbstickdir] : Vector2.Zero;
        b.Pads[pad].LeftStick(stick.X, stick.Y);
        if (button == Buttons.LeftTrigger || button == Buttons.RightTrigger)
        {
            b.Pads[pad].Trigger(button, true);
            b.Frames(3);
            b.Pads[pad].Trigger(button, false);
            b.Frames(2);
        }
        else
            b.Press(button, pad, 3);
        b.Pads[pad].LeftStick(0, 0);
    }

    static T Saved<T>(Bundle b, string file)
    {
        using FileStream stream = File.OpenRead(b.SavedFile("SantaDashII", file));
        return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
    }

    static bool MainMenuShown(Bundle b) =>
        b.Shows("SantaDash/Menus/startmenu") && Count(b, new Rectangle(500, 335, 280, 30), Color.Yellow) > 50;

    [Fact]
    public void TheSplashAndStorageScreensLeadToTheMainMenu()
    {
        using Bundle b = new Bundle();
        b.Start(1);
        b.Until(() => Dash(b) != null, 5000, "Santa Dash");
        b.Frames(1);
        Assert.True(b.Shows("SantaDash/Menus/lwclogo"));
        b.Until(() => MainMenuShown(b), 8000, "the main menu");
        Assert.NotNull(Bundle.Private<SavesManager>(Dash(b), "savesmanager"));
    }

    [Fact]
    public void SantaDashMovesOnRightAnswersFallsOnWrongOnesAndSavesHisDistance()
    {
        using Bundle b = StartDash();
        Choose(b, 0, 9);
        Choose(b, 0, 1);
        HangBase level = Level(b, "level1");
        Prompt(b, level);
        float x = Santa(level).Position.X;
        Answer(b, level, right: true);
        b.Until(() => Santa(level).Moving == 0, 3000, "the move");
        Assert.True(Santa(level).Position.X >= x + 100);
        while (Santa(level).Mistakes < 4)
            Answer(b, level, right: false);
        b.Until(() => level.GameplayState == 2, 5000, "the fall");
        Assert.Equal(b.ColourOf("SantaDash/Menus/gameover"), b.Pixel(360, 230));
        TimeSaveStruct best = Saved<GameSave>(b, "singlesaves.dat").saveditems[0];
        Assert.Equal("Player 1", best.Name);
        Assert.Equal((int)(Santa(level).Position.X / 100), best.Distance);
    }

    [Fact]
    public void StartPausesSantaDashAndBLeavesForThePurchaseScreenInTrial()
    {
        using Bundle b = StartDash();
        Choose(b, 0, 9);
        Choose(b, 0, 1);
        b.Press(Buttons.Start, 0, 1);
        Assert.Equal(b.ColourOf("SantaDash/Menus/pausemenu"), b.Pixel(640, 360));
        float x = Santa(Level(b, "level1")).Position.X;
        Ready(b);
        Assert.Equal(x, Santa(Level(b, "level1")).Position.X);
        b.Press(Buttons.B, 0, 1);
        b.Until(() => b.Shows("SantaDash/Menus/purchase"), 2000, "the purchase screen");
    }

    [Fact]
    public void TheRushEndsWhenItsTimeRunsOutAndSavesTheDistance()
    {
        using Bundle b = StartDash();
        Choose(b, 0, 9);
        Choose(b, 1, 7);
        HangBase level = Level(b, "oneplayerrushlevel");
        Stopwatch clock = Stopwatch.StartNew();
        b.Until(() => level.GameplayState == 2, 80000, "the end of the rush");
        Assert.InRange(clock.ElapsedMilliseconds, 55000, 80000);
        TimeSaveStruct best = Saved<GameSave>(b, "rushsaves.dat").saveditems[0];
        Assert.Equal("Player 1", best.Name);
        Assert.Equal((int)Santa(level).Position.X / 100, best.Distance);
    }

    [Fact]
    public void MultiplayerInTrialOffersThePurchaseWhichTheUnpaidStoreLeavesInTrial()
    {
        using Bundle b = StartDash(priced: true);
        Choose(b, 1, 5);
        Assert.True(b.Shows("SantaDash/Menus/purchase"));
        Choose(b, 0, 0);
        Assert.True(Purchasing.TrialController.IsTrialMode);
        Choose(b, 1, 5);
    }

    [Fact]
    public void ExitGameGivesControlBackToTheLauncher()
    {
        using Bundle b = StartDash();
        for (int i = 0; i < 3; i++)
        {
            b.Press(Buttons.DPadDown, 0, 1);
            Ready(b);
        }
        b.Press(Buttons.A, 0, 1);
        Assert.Null(Dash(b));
        Assert.Equal(0, b.Field<int>("rendergame"));
        Assert.True(b.Shows("Menu/background"));
        Assert.False(b.Exited);
    }

    [Fact]
    public void TheSinglePlayerMenuShowsTheSavedDistance()
    {
        string root = Directory.CreateTempSubdirectory("bundle").FullName;
        GameSave dash = new GameSave();
        dash.AddNewItem("Player 3", 42);
        Directory.CreateDirectory(Path.Combine(root, "SantaDashII"));
        using (FileStream file = File.Create(Path.Combine(root, "SantaDashII", "singlesaves.dat")))
            new XmlSerializer(typeof(GameSave)).Serialize(file, dash);
        using Bundle b = StartDash(full: true, storage: root);
        Choose(b, 0, 9);
        // Dash leaders' rows start at (40, 375), 30 apart, with the distance at x 275.
        Assert.True(Count(b, new Rectangle(275, 375, 60, 28), Color.Red) > 20);
        Assert.Equal(0, Count(b, new Rectangle(45, 410, 300, 20), Color.Red));
        Assert.Equal(0, Count(b, new Rectangle(945, 380, 300, 20), Color.Red));
    }

    // In the full version with two pads: MULTIPLAYER, COOP PLAY, and both pads join.
    static Bundle JoinCoop()
    {
        Bundle b = StartDash(pads: 2, full: true);
        Choose(b, 1, 10);
        Choose(b, 1, 2);
        b.Press(Buttons.A, 0, 1);
        b.Press(Buttons.A, 1, 1);
        return b;
    }

    [Fact]
    public void CoopPlayTakesTurnsAndSavesTheTeamsDistance()
    {
        using Bundle b = JoinCoop();
        b.Press(Buttons.X, 0, 1);
        b.Until(() => Screen(b) == 3, 2000, "the coop level");
        HangBase level = Level(b, "levelmultiplayerturns");
        for (int pad = 0; pad < 2; pad++)
        {
            float x = Santa(level).Position.X;
            Answer(b, level, right: true, pad: pad);
            b.Until(() => Santa(level).Moving == 0, 3000, "the move");
            Assert.True(Santa(level).Position.X >= x + 100);
        }
        b.Until(() => level.GameplayState == 2, 20000, "the fall after missed prompts");
        CoopSaveStruct last = Saved<CoopGameSave>(b, "coopsaves.dat").saveditems[0];
        Assert.Equal(new[] { "Player 1", "Player 2", null, null }, last.Names);
        Assert.Equal((int)Santa(level).Position.X / 100, last.Distance);
    }

    [Fact]
    public void SantaRaceEndsWithOneWinnerWhoIsSaved()
    {
        // Pads Two and Three race; slot 0 stays out, so a Santa's Lives must start at 0 or it is
        // named the winner.
        using Bundle b = StartDash(pads: 3, full: true);
        Choose(b, 1, 10, pad: 1);
        Choose(b, 0, 11, pad: 1);
        b.Press(Buttons.A, 1, 1);
        b.Press(Buttons.A, 2, 1);
        b.Press(Buttons.X, 1, 1);
        b.Until(() => Screen(b) == 12, 2000, "the race");
        HangBase level = Level(b, "levelmultiplayerrace");
        // The racers are seen as they walk the first roof, side by side (the last drawn on top),
        // before the race has set their Alpha.
        b.Until(() => Santa(level, 2).Moving == 2, 2000, "the roof walk");
        Assert.True(Count(b, new Rectangle(0, 0, 1280, 720), b.ColourOf("SantaDash/Units/Player3/walkingsanta")) > 2000);
        // Pad Two answers every prompt (LT/RT from round 2, the stick too from round 3): pad
        // Three falls behind at each house.
        while (level.GameplayState == 0)
            Answer(b, level, right: true, pad: 1, slot: 1);
        Assert.Equal(0, Santa(level, 2).Lives);
        b.Until(() => level.GameplayState == 2, 3000, "the winner");
        Assert.Equal(b.ColourOf("SantaDash/Menus/youwin"), b.Pixel(360, 230));
        TimeSaveStruct winner = Saved<GameSave>(b, "multirace.dat").saveditems[0];
        Assert.Equal("Player 2", winner.Name);
        Assert.Equal((int)Santa(level, 1).Position.X / 100, winner.Distance);
    }

    [Fact]
    public void ThePadThatStartsSantaDashIsHisToAnswerRumbleAndEndWith()
    {
        using Bundle b = StartDash(pads: 2, full: true);
        VirtualPad two = b.Pads[1];
        Choose(b, 0, 9);
        b.Press(Buttons.A, 1, 3);
        b.Until(() => Screen(b) == 1, 3000, "the level");
        HangBase level = Level(b, "level1");
        // It rumbles only while Santa has mistakes to make good: harder with each, less with each
        // made good.
        Buttons wrong() => Answers.First(x => x != Prompt(b, level).Button);
        Prompt(b, level);
        Assert.Equal(0f, two.Rumble);
        b.Press(wrong(), 1, 3);
        Assert.Equal(0.25f, two.Rumble, 0.01f);
        b.Press(wrong(), 1, 3);
        Assert.Equal(0.5f, two.Rumble, 0.01f);
        b.Press(Prompt(b, level).Button, 1, 3);
        Assert.Equal(0.25f, two.Rumble, 0.01f);
        while (Santa(level).Mistakes < 4)
            b.Press(wrong(), 1, 3);
        b.Until(() => level.GameplayState == 2, 5000, "the landing");
        Assert.Equal(0f, two.Rumble);
        Assert.Equal("Player 2", Saved<GameSave>(b, "singlesaves.dat").saveditems[0].Name);
        // Game over: pad One is not heard; pad Two's X, after a second, starts again.
        b.Until(() => Bundle.Private<int>(level, "keydelay") == 0, 3000, "the game over's input");
        b.Press(Buttons.X, 0, 3);
        Assert.Equal(2, level.GameplayState);
        b.Press(Buttons.X, 1, 3);
        Assert.Equal(0, level.GameplayState);
        Assert.True(Santa(level).Position.X < 100);
    }

    [Fact]
    public void CoopPausesOnStartOnlyAfterTheStartDelayThenAResumesAndBLeaves()
    {
        using Bundle b = JoinCoop();
        // Start is held on the turn's pad from the start of play: the 1 s delay that keeps the
        // start press out of the level holds it off.
        b.Pads[0].Set(Buttons.Start, true);
        b.Pads[0].Set(Buttons.X, true);
        b.Until(() => Screen(b) == 3, 2000, "the coop level");
        b.Pads[0].Set(Buttons.X, false);
        Assert.True(Bundle.Private<int>(Dash(b), "buttondelay") > 0);
        Assert.False(Bundle.Private<bool>(Dash(b), "paused"));
        b.Until(() => Bundle.Private<bool>(Dash(b), "paused"), 3000, "the pause");
        b.Pads[0].Set(Buttons.Start, false);
        Assert.Equal(b.ColourOf("SantaDash/Menus/pausemenu"), b.Pixel(640, 360));
        Ready(b);
        b.Press(Buttons.A, 1, 1);
        Assert.False(Bundle.Private<bool>(Dash(b), "paused"));
        // Start on the other joined pad pauses too; B leaves for the main menu.
        b.Press(Buttons.Start, 1, 1);
        Assert.True(Bundle.Private<bool>(Dash(b), "paused"));
        Ready(b);
        b.Press(Buttons.B, 1, 1);
        b.Until(() => MainMenuShown(b), 2000, "the main menu");
    }

    [Fact]
    public void InTheRushAWrongPressLocksInputForAMomentButNeverFellsSanta()
    {
        using Bundle b = StartDash();
        Choose(b, 0, 9);
        Choose(b, 1, 7);
        HangBase level = Level(b, "oneplayerrushlevel");
        ClickObject prompt = Prompt(b, level);
        float x = Santa(level).Position.X;
        Buttons wrong = Answers.First(a => a != prompt.Button);
        for (int i = 0; i < 6; i++)
        {
            b.Pads[0].Set(wrong, true);
            b.Until(() => Bundle.Private<int>(level, "delayinputtimer") > 0, 2000, "the lockout");
            b.Pads[0].Set(wrong, false);
            if (i < 5)
                b.Until(() => Bundle.Private<int>(level, "delayinputtimer") == 0, 2000, "the lockout's end");
        }
        Assert.Equal(0, level.GameplayState);
        // The right button held in the sixth lockout is heard once it is over.
        b.Pads[0].Set(prompt.Button, true);
        while (Bundle.Private<int>(level, "delayinputtimer") > 0)
        {
            Assert.Equal(x, Santa(level).Position.X);
            b.Frames(1);
        }
        b.Until(() => Santa(level).Position.X >= x + 100, 3000, "the move");
        b.Pads[0].Set(prompt.Button, false);
        Assert.Equal(0, Santa(level).Mistakes);
    }

    [Fact]
    public void TheRaceJoinScreenOpensEmptyOnEveryVisit()
    {
        using Bundle b = StartDash(pads: 2, full: true);
        Choose(b, 1, 10);
        Choose(b, 0, 11);
        b.Press(Buttons.A, 1, 1);
        Assert.Equal(1f, Bundle.Private<Vector4>(Bundle.Private<object>(Dash(b), "multiplayerracemenu"), "enabledplayers").Y);
        // Back on pad Two leaves.
        b.Press(Buttons.Back, 1, 1);
        b.Until(() => Screen(b) == 0, 2000, "the main menu");
        Ready(b);
        Choose(b, 1, 10);
        Choose(b, 0, 11);
        Assert.Equal(0f, Bundle.Private<Vector4>(Bundle.Private<object>(Dash(b), "multiplayerracemenu"), "enabledplayers").Y);
    }

    [Fact]
    public void EachSaveReopensTheStorageSoTheNextSaveIsKeptToo()
    {
        string root = Directory.CreateTempSubdirectory("bundle").FullName;
        Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", root);
        SavesManager saves = new SavesManager(StorageDevice.EndShowSelector(StorageDevice.BeginShowSelector(null, null)));
        saves.LoadFiles();
        saves.SinglePlayerScores.AddNewItem("Player 1", 3);
        saves.SaveFiles();
        saves.SinglePlayerScores.AddNewItem("Player 2", 5);
        saves.SaveFiles();
        using FileStream stream = File.OpenRead(Path.Combine(root, "SantaDashII", "singlesaves.dat"));
        TimeSaveStruct[] kept = ((GameSave)new XmlSerializer(typeof(GameSave)).Deserialize(stream)).saveditems;
        Assert.Equal(new[] { "Player 2", "Player 1" }, kept.Take(2).Select(k => k.Name));
    }

    [Fact]
    public void APresentThrownBackwardsLandsOnItsEndX()
    {
        ObjectThrower present = new ObjectThrower(new Vector2(500, 100), new Vector2(300, 400), -7, 0, 0);
        while (!present.MovePresent())
        {
        }
        Assert.Equal(300, present.PosX);
    }
}
