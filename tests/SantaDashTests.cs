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
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using CylaVio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Ouya.Console.Api;
using Secret_Santa;
using Secret_Santa.Code.Save;
using Xunit;

public class SantaDashTests
{
    static readonly Buttons[] Answers = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y };

    // A private field of the object or of one of its base classes.
    static T Get<T>(object o, string name)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (f != null)
                return (T)f.GetValue(o);
        }
        throw new MissingFieldException(o.GetType().Name, name);
    }

    static SecretSantaGame Dash(Bundle b) => b.Field<SecretSantaGame>("santadashgame");
    static int Screen(Bundle b) => Get<int>(Dash(b), "displaymenuindex");
    static HangBase Level(Bundle b, string name) => Get<HangBase>(Dash(b), name);
    static SwingingSanta Santa(HangBase level, int slot = 0) => Get<SwingingSanta[]>(level, "player")[slot];

    static void Until(Bundle b, Func<bool> done, int ms, string what)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.ElapsedMilliseconds < ms, "timed out waiting for " + what);
            b.Frames(1);
        }
    }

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

    // Chooses the middle box on the launcher and starts it. Presses last one frame where a menu's
    // input delay could run out while a button is held.
    static void Launch(Bundle b)
    {
        Until(b, () => b.Field<int>("inputdelay") == 0, 5000, "the launcher's input");
        b.Press(Buttons.DPadRight, 0, 1);
        Until(b, () => b.Field<int>("selection") == 1 && b.Field<int>("inputdelay") == 0, 5000, "the launcher's input");
        b.Press(Buttons.A, 0, 1);
    }

    // Starts Santa Dash from the launcher and waits for its main menu to take input.
    static Bundle StartDash(int pads = 1, bool full = false, bool priced = false, string storage = null)
    {
        Bundle b = new Bundle(pads, storage);
        if (full)
            Activity1.PurchaseFacade.Receipts.Add(new Receipt { Identifier = "lwcclassicsvol1_unlock" });
        if (priced)
            Activity1.PurchaseFacade.Products.Add(new Product { Identifier = "lwcclassicsvol1_unlock", PriceInCents = 199 });
        Launch(b);
        Until(b, () => Dash(b) != null && Screen(b) == 0, 10000, "the main menu");
        Ready(b);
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
        Until(b, () => Get<int>(menu == null ? Dash(b) : Get<object>(Dash(b), menu), delay) == 0, 5000, "input to be read");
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
        Until(b, () => Screen(b) == screen, 3000, "screen " + screen);
        if (screen >= 0)
            Ready(b);
    }

    // Waits for a prompt inside the frame that this slot has not answered yet; null once the
    // level's play has ended.
    static ClickObject Prompt(Bundle b, HangBase level, int slot = 0)
    {
        ClickObject prompt = null;
        Until(b, () => level.GameplayState != 0 || (prompt = Get<ButtonScroller>(level, "buttonevents").ButtonsList
            .FirstOrDefault(c => c.Position > 500 && c.Position < 640 && !c.UsedByPlayer[slot])) != null, 20000, "a prompt");
        return prompt;
    }

    [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

    // VirtualPad has no triggers: SDL's axes 4 and 5, at their minimum when released.
    static void Trigger(VirtualPad pad, Buttons trigger, bool down) =>
        SDL_JoystickSetVirtualAxis(Get<IntPtr>(pad, "joystick"), trigger == Buttons.LeftTrigger ? 4 : 5, down ? short.MaxValue : short.MinValue);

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
            Trigger(b.Pads[pad], button, true);
            b.Frames(3);
            Trigger(b.Pads[pad], button, false);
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
        Launch(b);
        Until(b, () => Dash(b) != null, 5000, "Santa Dash");
        b.Frames(1);
        Assert.True(b.Shows("SantaDash/Menus/lwclogo"));
        Until(b, () => MainMenuShown(b), 8000, "the main menu");
        Assert.NotNull(Get<SavesManager>(Dash(b), "savesmanager"));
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
        Until(b, () => Santa(level).Moving == 0, 3000, "the move");
        Assert.True(Santa(level).Position.X >= x + 100);
        while (Santa(level).Mistakes < 4)
            Answer(b, level, right: false);
        Until(b, () => level.GameplayState == 2, 5000, "the fall");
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
        Until(b, () => b.Shows("SantaDash/Menus/purchase"), 2000, "the purchase screen");
    }

    [Fact]
    public void TheRushEndsWhenItsTimeRunsOutAndSavesTheDistance()
    {
        using Bundle b = StartDash();
        Choose(b, 0, 9);
        Choose(b, 1, 7);
        HangBase level = Level(b, "oneplayerrushlevel");
        Stopwatch clock = Stopwatch.StartNew();
        Until(b, () => level.GameplayState == 2, 80000, "the end of the rush");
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

    [Fact]
    public void CoopPlayTakesTurnsAndSavesTheTeamsDistance()
    {
        using Bundle b = StartDash(pads: 2, full: true);
        Choose(b, 1, 10);
        Choose(b, 1, 2);
        b.Press(Buttons.A, 0, 1);
        b.Press(Buttons.A, 1, 1);
        b.Press(Buttons.X, 0, 1);
        Until(b, () => Screen(b) == 3, 2000, "the coop level");
        HangBase level = Level(b, "levelmultiplayerturns");
        for (int pad = 0; pad < 2; pad++)
        {
            float x = Santa(level).Position.X;
            Answer(b, level, right: true, pad: pad);
            Until(b, () => Santa(level).Moving == 0, 3000, "the move");
            Assert.True(Santa(level).Position.X >= x + 100);
        }
        Until(b, () => level.GameplayState == 2, 20000, "the fall after missed prompts");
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
        Until(b, () => Screen(b) == 12, 2000, "the race");
        HangBase level = Level(b, "levelmultiplayerrace");
        // The racers are seen as they walk the first roof, side by side (the last drawn on top),
        // before the race has set their Alpha.
        Until(b, () => Santa(level, 2).Moving == 2, 2000, "the roof walk");
        Assert.True(Count(b, new Rectangle(0, 0, 1280, 720), b.ColourOf("SantaDash/Units/Player3/walkingsanta")) > 2000);
        // Pad Two answers every prompt (LT/RT from round 2, the stick too from round 3): pad
        // Three falls behind at each house.
        while (level.GameplayState == 0)
            Answer(b, level, right: true, pad: 1, slot: 1);
        Assert.Equal(0, Santa(level, 2).Lives);
        Until(b, () => level.GameplayState == 2, 3000, "the winner");
        Assert.Equal(b.ColourOf("SantaDash/Menus/youwin"), b.Pixel(360, 230));
        TimeSaveStruct winner = Saved<GameSave>(b, "multirace.dat").saveditems[0];
        Assert.Equal("Player 2", winner.Name);
        Assert.Equal((int)Santa(level, 1).Position.X / 100, winner.Distance);
    }

    // A pad that tells the rumble the game asks of it, which VirtualPad cannot: an SDL virtual
    // game controller with a rumble callback. Attached after the Bundle's own pads, it is the
    // next PlayerIndex. Dispose it before the Bundle, while SDL still runs.
    sealed class RumblePad : IDisposable
    {
        [StructLayout(LayoutKind.Sequential)]
        struct Desc
        {
            public ushort version, type, naxes, nbuttons, nhats, vendor_id, product_id, padding;
            public uint button_mask, axis_mask;
            public IntPtr name, userdata, update, setplayerindex, rumble, rumbletriggers, setled, sendeffect;
        }
        delegate int RumbleCallback(IntPtr userdata, ushort low, ushort high);

        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickAttachVirtualEx(ref Desc desc);
        [DllImport("libSDL2-2.0.so.0")] static extern IntPtr SDL_JoystickOpen(int index);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport("libSDL2-2.0.so.0")] static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickDetachVirtual(int index);

        readonly RumbleCallback callback;
        readonly int index;
        readonly IntPtr joystick;
        public float Strength;

        public RumblePad()
        {
            callback = (userdata, low, high) => { Strength = low / 65535f; return 0; };
            Desc desc = new Desc { version = 1, type = 1, naxes = 6, nbuttons = 15, button_mask = 0x7fff, axis_mask = 0x3f,
                                   name = Marshal.StringToHGlobalAnsi("Rumble Pad"), rumble = Marshal.GetFunctionPointerForDelegate(callback) };
            index = SDL_JoystickAttachVirtualEx(ref desc);
            joystick = SDL_JoystickOpen(index);
        }

        public void Dispose()
        {
            SDL_JoystickClose(joystick);
            SDL_JoystickDetachVirtual(index);
        }

        // SDL's order: A, B, X, Y, Back, Guide, Start.
        public void Press(Bundle b, Buttons button)
        {
            int index = Array.IndexOf(new[] { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start }, button);
            SDL_JoystickSetVirtualButton(joystick, index, 1);
            b.Frames(3);
            SDL_JoystickSetVirtualButton(joystick, index, 0);
            b.Frames(2);
        }
    }

    [Fact]
    public void ThePadThatStartsSantaDashIsHisToAnswerRumbleAndEndWith()
    {
        using Bundle b = StartDash(full: true);
        using RumblePad two = new RumblePad();
        Choose(b, 0, 9);
        two.Press(b, Buttons.A);
        Until(b, () => Screen(b) == 1, 3000, "the level");
        HangBase level = Level(b, "level1");
        // It rumbles only while Santa has mistakes to make good: harder with each, less with each
        // made good.
        Buttons wrong() => Answers.First(x => x != Prompt(b, level).Button);
        Prompt(b, level);
        Assert.Equal(0f, two.Strength);
        two.Press(b, wrong());
        Assert.Equal(0.25f, two.Strength, 0.01f);
        two.Press(b, wrong());
        Assert.Equal(0.5f, two.Strength, 0.01f);
        two.Press(b, Prompt(b, level).Button);
        Assert.Equal(0.25f, two.Strength, 0.01f);
        while (Santa(level).Mistakes < 4)
            two.Press(b, wrong());
        Until(b, () => level.GameplayState == 2, 5000, "the landing");
        Assert.Equal(0f, two.Strength);
        Assert.Equal("Player 2", Saved<GameSave>(b, "singlesaves.dat").saveditems[0].Name);
        // Game over: pad One is not heard; pad Two's X, after a second, starts again.
        Until(b, () => Get<int>(level, "keydelay") == 0, 3000, "the game over's input");
        b.Press(Buttons.X, 0, 3);
        Assert.Equal(2, level.GameplayState);
        two.Press(b, Buttons.X);
        Assert.Equal(0, level.GameplayState);
        Assert.True(Santa(level).Position.X < 100);
    }

    [Fact]
    public void CoopPausesOnStartOnlyAfterTheStartDelayThenAResumesAndBLeaves()
    {
        using Bundle b = StartDash(pads: 2, full: true);
        Choose(b, 1, 10);
        Choose(b, 1, 2);
        b.Press(Buttons.A, 0, 1);
        b.Press(Buttons.A, 1, 1);
        // Start is held on the turn's pad from the start of play: the 1 s delay that keeps the
        // start press out of the level holds it off.
        b.Pads[0].Set(Buttons.Start, true);
        b.Pads[0].Set(Buttons.X, true);
        Until(b, () => Screen(b) == 3, 2000, "the coop level");
        b.Pads[0].Set(Buttons.X, false);
        Assert.True(Get<int>(Dash(b), "buttondelay") > 0);
        Assert.False(Get<bool>(Dash(b), "paused"));
        Until(b, () => Get<bool>(Dash(b), "paused"), 3000, "the pause");
        b.Pads[0].Set(Buttons.Start, false);
        Assert.Equal(b.ColourOf("SantaDash/Menus/pausemenu"), b.Pixel(640, 360));
        Ready(b);
        b.Press(Buttons.A, 1, 1);
        Assert.False(Get<bool>(Dash(b), "paused"));
        // Start on the other joined pad pauses too; B leaves for the main menu.
        b.Press(Buttons.Start, 1, 1);
        Assert.True(Get<bool>(Dash(b), "paused"));
        Ready(b);
        b.Press(Buttons.B, 1, 1);
        Until(b, () => MainMenuShown(b), 2000, "the main menu");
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
            Until(b, () => Get<int>(level, "delayinputtimer") > 0, 2000, "the lockout");
            b.Pads[0].Set(wrong, false);
            if (i < 5)
                Until(b, () => Get<int>(level, "delayinputtimer") == 0, 2000, "the lockout's end");
        }
        Assert.Equal(0, level.GameplayState);
        // The right button held in the sixth lockout is heard once it is over.
        b.Pads[0].Set(prompt.Button, true);
        while (Get<int>(level, "delayinputtimer") > 0)
        {
            Assert.Equal(x, Santa(level).Position.X);
            b.Frames(1);
        }
        Until(b, () => Santa(level).Position.X >= x + 100, 3000, "the move");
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
        Assert.Equal(1f, Get<Vector4>(Get<object>(Dash(b), "multiplayerracemenu"), "enabledplayers").Y);
        // B on pad One, which has not joined, leaves.
        b.Press(Buttons.B, 0, 1);
        Until(b, () => Screen(b) == 0, 2000, "the main menu");
        Ready(b);
        Choose(b, 1, 10);
        Choose(b, 0, 11);
        Assert.Equal(0f, Get<Vector4>(Get<object>(Dash(b), "multiplayerracemenu"), "enabledplayers").Y);
    }
}
