// Starts the bundle in this process as Activity1 does, with its storage in a temporary folder,
// steps it one frame at a time and presses buttons on virtual pads.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using CylaVio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Ouya.Console.Api;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Bundle : IDisposable
{
    public readonly string StorageRoot;
    public readonly MasterMenu Game;
    public readonly VirtualPad[] Pads;
    readonly object platform;

    public Bundle(int pads = 1, string storageRoot = null)
    {
        StorageRoot = storageRoot ?? Directory.CreateTempSubdirectory("bundle").FullName;
        Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", StorageRoot);
        // A fresh process: the statics that a start sets up are set up again.
        Purchasing.TrialController.PurchasingManager = new CylaVio.Purchasing.PurchaseManager();
        Torrinix.Global.SoundManager = new Torrinix.SoundFX();
        Torrinix.Global.DisplayMenuIndex = 0;
        // What Activity1.OnCreate does before it runs the launcher.
        Activity1.PurchaseFacade = new PurchaseFacade();
        Torrinix.Global.Assets = new Android.App.Activity().Assets;
        Game = new MasterMenu();
        platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
        Pads = Enumerable.Range(0, pads).Select(i => new VirtualPad()).ToArray();
    }

    // What the launcher keeps in its own fields.
    public T Field<T>(string name) => Private<T>(Game, name);

    // A private field of the object or of one of its base classes.
    public static T Private<T>(object o, string name)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (field != null)
                return (T)field.GetValue(o);
        }
        throw new MissingFieldException(o.GetType().Name, name);
    }

    // Once the launcher has asked to exit, MonoGame's run loop ends.
    public bool Exited => (int)platform.GetType().GetField("_isExiting", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(platform) > 0;

    // Each frame is what MonoGame's run loop does: read SDL's events (the pads among them), then
    // one Update and one Draw, about 16 ms of game time.
    public void Frames(int count)
    {
        MethodInfo events = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
        for (int i = 0; i < count && !Exited; i++)
        {
            events.Invoke(platform, null);
            Game.RunOneFrame();
        }
    }

    // Runs frames for that long in real time, which the game's clock follows (a slow frame runs
    // several updates).
    public void Wait(int milliseconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.ElapsedMilliseconds < milliseconds && !Exited)
            Frames(1);
    }

    public void Until(Func<bool> done, int milliseconds = 4000, string what = "the state")
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < milliseconds)
            Frames(1);
        Assert.True(done(), "timed out waiting for " + what);
    }

    // Holds a button until the game has acted on it, then lets go.
    public void Hold(Buttons button, Func<bool> done, int pad = 0)
    {
        Pads[pad].Set(button, true);
        Until(done);
        Pads[pad].Set(button, false);
        Frames(2);
    }

    public void Press(Buttons button, int pad = 0, int holdframes = 4)
    {
        Pads[pad].Set(button, true);
        Frames(holdframes);
        Pads[pad].Set(button, false);
        Frames(2);
    }

    // On the launcher's menu: right on the pad up to that box, then A until its game is loaded.
    public void Start(int box)
    {
        while (Field<int>("selection") < box)
        {
            int next = Field<int>("selection") + 1;
            Hold(Buttons.DPadRight, () => Field<int>("selection") == next);
        }
        Hold(Buttons.A, () => Field<int>("rendergame") != 0);
    }

    // The frame as the launcher drew it, 1280x720, before it is scaled to the screen.
    public Color[] Screen()
    {
        Color[] pixels = new Color[1280 * 720];
        Field<RenderTarget2D>("backbuffer").GetData(pixels);
        return pixels;
    }

    public Color Pixel(int x, int y) => Screen()[y * 1280 + x];

    // A placeholder texture is one plain colour.
    public Color ColourOf(string texture)
    {
        Color[] pixel = new Color[1];
        Game.Content.Load<Texture2D>(texture).GetData(0, new Rectangle(0, 0, 1, 1), pixel, 0, 1);
        return pixel[0];
    }

    // True when most of the frame is that texture, as a full-screen background is.
    public bool Shows(string texture)
    {
        Color colour = ColourOf(texture);
        Color[] screen = Screen();
        int samples = 0, matching = 0;
        for (int i = 0; i < screen.Length; i += 97, samples++)
            if (screen[i] == colour)
                matching++;
        return matching * 2 > samples;
    }

    public string SavedFile(string container, string file) => Path.Combine(StorageRoot, container, file);

    public void Dispose()
    {
        Game.Dispose();
    }
}
