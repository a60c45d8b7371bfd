/*
 * Drives the launcher through Bundle as a player would: moving the selection and exiting, the
 * screen-size menu and its saved factor, how the 1280x720 frame is scaled to the window, and
 * handing control to the first box's game and back.
 */
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using CylaVio;
using StarbeamDefenderGame;
using Xunit;

public class LauncherTests
{
    [Fact]
    public void StartsOnItsMenuInTrialAndThePadMovesTheSelectionAndExits()
    {
        using Bundle bundle = new Bundle();
        // Two frames let the launcher's first updates and draws run before the music, trial state
        // and background are checked.
        bundle.Frames(2);
        Assert.Equal("selectionmenu", Torrinix.Global.SoundManager.MusicNowPlaying);
        Assert.True(Purchasing.TrialController.IsTrialMode);
        Assert.True(bundle.Shows("Menu/background"));
        // The selected box is drawn in its own colour, the others darkened.
        Color aliensiege = bundle.ColourOf("Menu/aliensiege"), santadash = bundle.ColourOf("Menu/santadash");
        Assert.Equal(aliensiege, bundle.Pixel(248, 375));
        Assert.NotEqual(santadash, bundle.Pixel(640, 375));

        // Holding right moves the selection to the middle box, whose own colour then shows at its
        // pixel.
        bundle.Hold(Buttons.DPadRight, () => bundle.Pixel(640, 375) == santadash);
        Assert.NotEqual(aliensiege, bundle.Pixel(248, 375));

        // B on the launcher's own menu asks MonoGame to exit.
        bundle.Hold(Buttons.B, () => bundle.Exited);
    }

    [Fact]
    public void TheScreenSizeChosenWithAIsSavedAndTheNextStartUsesIt()
    {
        string storage;
        float chosen;
        using (Bundle bundle = new Bundle())
        {
            storage = bundle.StorageRoot;
            bundle.Frames(2);
            // A fresh storage root has no mastersave.dat, so the default 0.9 stands.
            Assert.Equal(0.9f, bundle.Field<ScreenSize>("screensizemenu").GetScreenSizeMod);
            bundle.Hold(Buttons.Y, () => bundle.Shows("Menu/screensize"));
            bundle.Pads[0].Set(Buttons.DPadDown, true);
            bundle.Wait(1500);
            bundle.Pads[0].Set(Buttons.DPadDown, false);
            bundle.Wait(200);
            chosen = bundle.Field<ScreenSize>("screensizemenu").GetScreenSizeMod;
            // Each step is 0.01, so the range accepts anything from five steps down (0.85) to the
            // 0.5 floor.
            Assert.InRange(chosen, 0.5f, 0.85f);
            bundle.Hold(Buttons.A, () => bundle.Shows("Menu/background"));
            Assert.True(File.Exists(bundle.SavedFile("RALDADEXMaster", "mastersave.dat")));
        }
        // With the same storage root, a new launcher reads mastersave.dat back and starts with the
        // chosen factor.
        using (Bundle bundle = new Bundle(storageRoot: storage))
        {
            bundle.Frames(2);
            Assert.Equal(chosen, bundle.Field<ScreenSize>("screensizemenu").GetScreenSizeMod);
        }
    }

    [Fact]
    public void BClosesTheScreenSizeMenuWithTheOldSizeAndTheGrowingFactorStopsAtFullScreen()
    {
        using Bundle bundle = new Bundle();
        bundle.Frames(1);
        bundle.Hold(Buttons.Y, () => bundle.Shows("Menu/screensize"));
        bundle.Pads[0].Set(Buttons.DPadUp, true);
        bundle.Wait(2000);
        bundle.Pads[0].Set(Buttons.DPadUp, false);
        bundle.Wait(200);
        // From 0.9, ten steps reach 1 and the Min clamp holds it there, so the value equals 1
        // exactly rather than a sum of float steps.
        Assert.Equal(1f, bundle.Field<ScreenSize>("screensizemenu").GetScreenSizeMod);
        bundle.Hold(Buttons.B, () => bundle.Shows("Menu/background"));
        Assert.Equal(0.9f, bundle.Field<ScreenSize>("screensizemenu").GetScreenSizeMod);
        // B inside the screen-size menu only closes it; the launcher does not exit.
        Assert.False(bundle.Exited);
    }

    [Fact]
    public void TheFrameIsScaledToTheScreensOwnSize()
    {
        // A 1280x720 screen, as the launcher asks for: the frame at factor 0.9 is 1152x648 at
        // (64, 36), with the black border all round. Under Xvfb with no window manager the
        // window stays 800x480, which holds the buffer's bottom left (from y 240, up to x 800).
        using Bundle bundle = new Bundle();
        bundle.Frames(1);
        GraphicsDeviceManager graphics = bundle.Field<GraphicsDeviceManager>("graphics");
        graphics.IsFullScreen = false;
        graphics.ApplyChanges();
        Assert.Equal(1280, bundle.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
        typeof(MasterMenu).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bundle.Game, new object[] { new GameTime() });
        Color[] shown = new Color[1280 * 720];
        bundle.Game.GraphicsDevice.GetBackBufferData(shown);
        // At 0.9 the frame is 1152x648, from (64, 36) to (1216, 684): x 70 lies inside it, while y
        // 690 lies below it in the black border.
        Assert.Equal(bundle.ColourOf("Menu/background"), shown[400 * 1280 + 70]);
        Assert.Equal(Color.Black, shown[690 * 1280 + 400]);
    }

    [Fact]
    public void TheFirstBoxShowsTheLoadingScreenAndGivesControlBack()
    {
        using Bundle bundle = new Bundle();
        bundle.Frames(1);
        // StarbeamDefender's first Update returns false, so the loading screen gives way to the
        // menu again with rendergame back at 0.
        bundle.Hold(Buttons.A, () => bundle.Shows("Menu/loading"));
        bundle.Until(() => bundle.Shows("Menu/background"));
        Assert.Same(bundle.Game.Content, FileAndGamerServices.content);
        Assert.Equal(0, bundle.Field<int>("rendergame"));
    }
}
