/*
 * Runs a launcher that shows three game boxes, lets any of four gamepads pick one, then passes
 * Update and Draw to the chosen game until that game's Update returns false, after which Reset
 * brings the menu back. rendergame selects what runs: 0 is the menu, 1 is Torrinix.Starbeam, 2 is
 * StarbeamDefender and 3 is SecretSantaGame. loadingscreendisplay orders a launch: pressing A sets
 * it to 1, Draw paints the loading screen and sets 2, and the next Update calls LoadGame, so the
 * loading screen is shown before the blocking load begins. Every frame is drawn into a fixed
 * 1280x720 render target and then stretched onto the real back buffer by the saved screen scale.
 * Settings load once a storage device is picked and are saved each time the screen size menu
 * closes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using System;
using StarbeamDefenderGame;
using StarbeamDefenderGame.Saves;
namespace CylaVio
{
	public class MasterMenu : Game
	{
		GraphicsDeviceManager graphics;
		SpriteBatch spriteBatch;
		SpriteFont font;
        ScreenSize screensizemenu;
        RALDADEXMasterSave settings;
        StorageDevice storage;
        IAsyncResult storageresult;
        bool showscreensizemenu;
        Texture2D starbeambox;
        Texture2D aliensiegebox;
        Texture2D santadashbox;
        Texture2D backgroundtexture;
        Texture2D loadingtexture;
        /// <summary>
        /// Index of the highlighted box: 0 left, 1 middle, 2 right. DoControllerInput clamps it to
        /// 0–2, and LoadGame uses it to choose which game to build.
        /// </summary>
        int selection;
        /// <summary>
        /// Pulse factor for the highlighted box, kept between 0.95 and 1.05 by DoUpdate. It starts
        /// at 0 and is pulled up to 0.95 on the first menu update.
        /// </summary>
        float scalemod;
        /// <summary>
        /// +1 while the pulse grows and -1 while it shrinks; it flips at each end of the range.
        /// </summary>
        int direction;
        Torrinix.Starbeam starbeamgame;
        Secret_Santa.SecretSantaGame santadashgame;
        StarbeamDefender aliensiegegame;
        int loadingscreendisplay;
        /// <summary>
        /// Milliseconds left before the pads are read again. Each accepted press sets it to 333,
        /// and Reset sets a longer 500.
        /// </summary>
        int inputdelay;
        int rendergame;
        /// <summary>
        /// Fixed 1280x720 target that the menu and every sub-game draw into, whatever the real
        /// screen size.
        /// </summary>
        RenderTarget2D backbuffer;

        public MasterMenu()
        {
	        graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            
	        graphics.IsFullScreen= true;
	        graphics.PreferredBackBufferWidth = 1280;
	        graphics.PreferredBackBufferHeight= 720;
            graphics.SupportedOrientations = DisplayOrientation.LandscapeLeft;
            selection = 0;
            rendergame = 0;
            direction = 1;
            inputdelay = 333;
            screensizemenu = new ScreenSize();
            settings = new RALDADEXMasterSave();
            // The selector reports back through DeviceSelected, and storage stays unset until that
            // callback runs.
            storageresult = StorageDevice.BeginShowSelector(DeviceSelected, null);
        }
        /// <summary>
        /// Loads the save from the chosen device and copies its ScreenScale into the screen size
        /// menu, which Draw reads as the output scale.
        /// </summary>
        void DeviceSelected(IAsyncResult result)
        {
            storage = StorageDevice.EndShowSelector(result);
            settings.LoadFromStorage(storage);
            screensizemenu.GetScreenSizeMod = settings.ScreenScale;
        }
        /// <summary>
        /// Stops the shared music when the menu object is finalized.
        /// </summary>
        ~MasterMenu()
        {
            Torrinix.Global.SoundManager.StopMusic();
        }
        protected override void Initialize()
        {
            global::Purchasing.TrialController.Initialise();
			base.Initialize();
        }
        /// <summary>
        /// Restores the menu state, both at startup from LoadContent and after a sub-game ends:
        /// first box selected, menu track playing, no game running, loading sequence cleared and a
        /// 500 ms input pause.
        /// </summary>
        void Reset()
        {
            selection = 0;
            Torrinix.Global.SoundManager.ChangeBackgroundTrack("selectionmenu", Content);
            rendergame = 0;
            inputdelay = 500;
            loadingscreendisplay = 0;
        }
        /// <summary>
        /// Music stops while the window is inactive and resumes on reactivation; both handlers skip
        /// the call if the shared sound manager is null.
        /// </summary>
        protected override void OnDeactivated(object sender, EventArgs args)
        {
            base.OnDeactivated(sender,args);
            if(Torrinix.Global.SoundManager!=null)
                Torrinix.Global.SoundManager.StopMusic();
        }
        protected override void OnActivated(object sender, EventArgs args)
        {
            base.OnActivated(sender, args);
           if (Torrinix.Global.SoundManager != null)
                Torrinix.Global.SoundManager.ResumeMusic();
        }
        protected override void LoadContent()
        {        
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Made the same size as the preferred back buffer set in the constructor; Draw
            // rebuilds it if it is missing.
            backbuffer = new RenderTarget2D(GraphicsDevice, 1280, 720, false, GraphicsDevice.DisplayMode.Format, DepthFormat.None);
            
            Torrinix.Global.SoundManager.LoadSoundEffects("Sounds", Content);
            font = Content.Load<SpriteFont>("spriteFont1");  
            
            santadashbox= Content.Load<Texture2D>("Menu/santadash");
            aliensiegebox = Content.Load<Texture2D>("Menu/aliensiege");
            starbeambox = Content.Load<Texture2D>("Menu/starbeam");
			loadingtexture = Content.Load<Texture2D>("Menu/loading");
            backgroundtexture = Content.Load<Texture2D>("Menu/background");
            screensizemenu.LoadContent(Content, "Menu/");
            // Called last so the menu track starts only after sounds and textures are loaded.
            Reset();
        }
        protected override void Update(GameTime gameTime)
        {
            // Sound and purchasing upkeep runs every frame in every state, including while a
            // sub-game is running.
            Torrinix.Global.SoundManager.SoundCheck();
            global::Purchasing.TrialController.PurchasingManager.DoUpdate();
            switch (rendergame)
            {
                case 0:
                    // State 1 is left out on purpose: nothing updates until Draw has shown the
                    // loading screen and moved the state to 2.
                    switch (loadingscreendisplay)
                    {
                        case 0:
                            DoUpdate(gameTime);
                            break;
                        case 2:
                            // LoadGame switches rendergame away from 0, so this branch runs only
                            // once per launch.
                            LoadGame();
                            break;
                    }
                    break;
                case 1:
                    // A sub-game signals its end by returning false. The instance is dropped and
                    // the menu reset, so the next launch builds a fresh game.
                    if (!starbeamgame.Update(gameTime))
                    {
                        starbeamgame = null;
                        Reset();
                    }
                    break;
                case 2:
                    if (!aliensiegegame.Update(gameTime))
                    {                       
                        aliensiegegame = null;
                        Reset();
                    }
                    break;
                case 3:
                    if (!santadashgame.Update(gameTime))
                    {
                        santadashgame = null;
                        Reset();
                    }
                    break;
            }
            base.Update(gameTime);
        }
        void DoUpdate(GameTime gameTime)
        {
            // While the screen size menu is open it takes all input, and the box pulse is paused.
            if (showscreensizemenu)
            {
                // A result of 1 closes the menu, copies the chosen scale into settings and saves
                // them to the selected device.
                if (screensizemenu.DoGameUpdate(gameTime.ElapsedGameTime.Milliseconds, PlayerIndex.One) == 1)
                {
                    showscreensizemenu = false;
                    settings.ScreenScale = screensizemenu.GetScreenSizeMod;
                    settings.SaveToStorage(storage);
                    return;
                }
            }
            else
            {
                DoControllerInput(gameTime.ElapsedGameTime.Milliseconds);
                // Changes by 0.0002 per millisecond, so 16 ms adds 0.0032 and a full sweep from
                // 0.95 to 1.05 takes about 500 ms.
                scalemod += 0.001f * gameTime.ElapsedGameTime.Milliseconds * 0.2f * direction;
                if (scalemod > 1.05f)
                {
                    scalemod = 1.05f;
                    direction = -1;
                    return;
                }
                else if (scalemod < 0.95f)
                {
                    scalemod = 0.95f;
                    direction = 1;
                }
			}
        }
        protected override void Draw(GameTime gameTime)
        {
             if (backbuffer != null)
                GraphicsDevice.SetRenderTarget(backbuffer);
            else
            {
                backbuffer = new RenderTarget2D (GraphicsDevice, 1280, 720, false, GraphicsDevice.DisplayMode.Format, DepthFormat.None);
                GraphicsDevice.SetRenderTarget(backbuffer);
            }
            graphics.GraphicsDevice.Clear(Color.CornflowerBlue);
            switch (rendergame)
            {
                case 0:
                    // State 1 shows the loading screen instead of the menu; DrawLoadingScreen then
                    // moves the state on to 2.
                    if (loadingscreendisplay == 1)
                    {
                        DrawLoadingScreen();
                    }
                    else
                    {
                        DrawMenu();
                    }
                    break;
                case 1:
                    starbeamgame.Draw(gameTime);
                    break;
                case 2:
                    aliensiegegame.Draw(gameTime);
                    break;
                case 3:
                    santadashgame.Draw(gameTime);
                    break;
            }          
            base.Draw(gameTime);
			
            // Switches back to the real screen so the finished 1280x720 frame can be drawn onto
            // it.
            GraphicsDevice.SetRenderTarget(null);
			GraphicsDevice.Clear(Color.Black);
			
            spriteBatch.Begin();
            // source covers the whole buffer, so everything the menu or a sub-game drew is
            // stretched into target.
            Rectangle source = new Rectangle(0, 0, 1280, 720);
            // Output is scaled against the screen's back buffer; on a 1920x1080 screen with factor
            // 0.9 the target is 1728x972 at (96, 54).
            PresentationParameters screen = GraphicsDevice.PresentationParameters;
            int width = (int)(screen.BackBufferWidth * screensizemenu.GetScreenSizeMod);
            int height = (int)(screen.BackBufferHeight * screensizemenu.GetScreenSizeMod);
            Rectangle target = new Rectangle((screen.BackBufferWidth - width) / 2, (screen.BackBufferHeight - height) / 2, width, height);
            spriteBatch.Draw(backbuffer, target , source, Color.White);
            spriteBatch.End();
            base.Draw(gameTime);
        }
        void DrawMenu()
        {
            if (showscreensizemenu)
            {
                spriteBatch.Begin();
                screensizemenu.Draw(spriteBatch);
                spriteBatch.End();
            }
            else
            {
                spriteBatch.Begin();
                spriteBatch.Draw(backgroundtexture, new Rectangle(0, 0, 1280, 720), Color.White);
                // The selected box is scaled by scalemod around its own centre. At 1.05 the
                // 292x350 box becomes 306x367 and shifts left by 7 and up by 8 ((306.6-292)/2 =
                // 7.3, (367.5-350)/2 = 8.75, both truncated), so it grows evenly on every side.
                // Unselected boxes keep their base size and are darkened; their x positions 102,
                // 494 and 886 leave 100 px between boxes.
                if (selection == 0)
                    spriteBatch.Draw(aliensiegebox, new Rectangle(102 - (int)(((292 * scalemod) - 292) / 2), 200 - (int)(((350 * scalemod) - 350) / 2), (int)(292 * scalemod), (int)(350 * scalemod)), Color.White);
                else
                    spriteBatch.Draw(aliensiegebox, new Rectangle(102, 200, 292, 350), Color.DarkGray);

                if (selection == 1)
                    spriteBatch.Draw(santadashbox, new Rectangle(494 - (int)(((292 * scalemod) - 292) / 2), 200 - (int)(((350 * scalemod) - 350) / 2), (int)(292 * scalemod), (int)(350 * scalemod)), Color.White);
                else
                    spriteBatch.Draw(santadashbox, new Rectangle(494, 200, 292, 350), Color.DarkGray);

                if (selection == 2)
                    spriteBatch.Draw(starbeambox, new Rectangle(886 - (int)(((292 * scalemod) - 292) / 2), 200 - (int)(((350 * scalemod) - 350) / 2), (int)(292 * scalemod), (int)(350 * scalemod)), Color.White);
                else
                    spriteBatch.Draw(starbeambox, new Rectangle(886, 200, 292, 350), Color.DarkGray);
                spriteBatch.End();
            }
        }
        /// <summary>
        /// The elapsed time is subtracted from inputdelay. Only when the result drops below zero is
        /// it clamped to 0 and the pads read; otherwise the method returns at once.
        /// </summary>
        public void DoControllerInput(int timems)
        {
            inputdelay -= timems;
            if (inputdelay < 0)
                inputdelay = 0;
            else
                return;
            for (int i = 0; i < 4; i++)
            {
                // Once a press on one pad resets inputdelay, later pads in the loop are skipped,
                // so only one pad's input is taken per pause.
                if (inputdelay == 0)
                {
                    GamePadState gamepadstate = GamePad.GetState((PlayerIndex)i);
                    // Starts the launch sequence for the current selection; Draw shows the loading
                    // screen on the next frame.
                    if (gamepadstate.IsButtonDown(Buttons.A))
                    {
                        Torrinix.Global.SoundManager.CreateSoundClip("ping");
                        loadingscreendisplay = 1;
                        inputdelay = 333;
                    }
                    if (gamepadstate.IsButtonDown(Buttons.B))
                    {
                        Torrinix.Global.SoundManager.StopMusic();
                        Exit();
                        return;
                    }
                    if (gamepadstate.IsButtonDown(Buttons.Y))
                    {
                        // Opens the screen size menu at the currently saved scale; it stays open
                        // until DoUpdate sees it close.
                        showscreensizemenu = true;
                        screensizemenu.Setup(settings.ScreenScale);
                        inputdelay = 333;
                        return;
                    }
                    // A stick past 0.2 on either stick, or the d-pad, steps the selection. It
                    // stops at the ends rather than wrapping.
                    if (gamepadstate.ThumbSticks.Left.X > .2f || gamepadstate.ThumbSticks.Right.X > .2f || gamepadstate.DPad.Right == ButtonState.Pressed)
                    {
                        selection++;
                        if (selection > 2)
                            selection = 2;
                        inputdelay = 333;
                        Torrinix.Global.SoundManager.CreateSoundClip("click");
                    }
                    if (gamepadstate.ThumbSticks.Left.X < -.2f || gamepadstate.ThumbSticks.Right.X < -.2f || gamepadstate.DPad.Left == ButtonState.Pressed)
                    {
                        selection--;
                        if (selection < 0)
                           selection = 0;
                        Torrinix.Global.SoundManager.CreateSoundClip("click");
                        inputdelay = 333;
                    }
                }
            }
        }
        /// <summary>
        /// Draws the chosen box centred (494 + 292/2 = 640) between two centred lines of text, then
        /// sets loadingscreendisplay to 2. That change is what makes the next Update load the game
        /// after this frame has been drawn.
        /// </summary>
        void DrawLoadingScreen()
        {
            spriteBatch.Begin();
            Rectangle backgroundrect = new Rectangle(0, 0, 1280, 720);
            spriteBatch.Draw(loadingtexture, backgroundrect, backgroundrect, Color.White);
            Rectangle boxrect = new Rectangle(494, 185, 292, 350);
            Vector2 messagesize = font.MeasureString("Loading...");
            // Centring: x = 640 minus half the measured text width.
            spriteBatch.DrawString(font, "Loading...", new Vector2(1280/2 - messagesize.X / 2, 100), Color.White);
            switch (selection)
            {
                case 0:
                    spriteBatch.Draw(aliensiegebox, boxrect, Color.White);
                    break;
                case 1:
                    spriteBatch.Draw(santadashbox, boxrect, Color.White);
                    break;
                case 2:
                    spriteBatch.Draw(starbeambox, boxrect, Color.White);
                    break;
            }
            messagesize = font.MeasureString("Please Wait");
            spriteBatch.DrawString(font, "Please Wait", new Vector2(1280/2 - messagesize.X / 2, 600), Color.White);
            spriteBatch.End();
            loadingscreendisplay = 2;
        }
        /// <summary>
        /// Builds the chosen game on the shared graphics manager, sprite batch and content manager.
        /// The selection order differs from the rendergame numbers: selection 0 gives rendergame 2,
        /// 1 gives 3 and 2 gives 1. Starbeam is also passed 1920 and 1080.
        /// </summary>
        void LoadGame()
        {
            switch (selection)
            {
                case 0:
                    aliensiegegame = new StarbeamDefenderGame.StarbeamDefender(graphics,spriteBatch,Content);
                    rendergame = 2;
                    aliensiegegame.Initialize();
                    break;
                case 1:
                    santadashgame = new Secret_Santa.SecretSantaGame(graphics, spriteBatch, Content);
                    rendergame = 3;
                    santadashgame.Initialize();
                    break;
                case 2:
                    starbeamgame = new Torrinix.Starbeam(graphics, spriteBatch, Content, 1920, 1080);
                    rendergame = 1;
                    starbeamgame.Initialize();
                    break;
            }
            // The value stays 2 until Reset clears it. It is not read in the meantime because
            // rendergame is no longer 0.
            loadingscreendisplay = 2;
        }
	}
}
