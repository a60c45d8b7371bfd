/*
 * Runs the whole game as a screen state machine keyed on displaymenuindex. Initialize builds every
 * menu and level once through LoadContent and hands them one shared gamer-services manager. Update
 * runs only the current screen, which can change the index through its ref parameters, and Draw
 * renders that same screen inside one SpriteBatch Begin/End pair. When a screen moves the index,
 * this class usually resets the destination screen so it starts fresh on the next frame. The
 * storage-device screen creates the SavesManager that the levels and menus share. A paused flag
 * and a buttondelay countdown are shared across all levels, and Update returns false when the game
 * should end.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using Secret_Santa.Code.Menus;
using Secret_Santa.Code.Levels;

namespace Secret_Santa
{
    public class SecretSantaGame
    {
        private GamerServicesManager gamerservicesmanager;
        private Texture2D texturepausemenu;
        private GraphicsDeviceManager graphics;
        private SoundManager soundfxmanager;
        private SpriteBatch spriteBatch;
        private SplashScreen splashscreen;
        private ContentManager Content;
        private LevelOne level1;
        private MainMenu mainmenu;
        private MultiplayerMenu multiplayermenu;
        private Multiplayer_Turns levelmultiplayerturns;
        private Multiplayer_Race levelmultiplayerrace;
        private MultiplayerRaceMenu multiplayerracemenu;
        private OnePlayerRush oneplayerrushlevel;
        private PurchaseMenu purchasemenu;
        private Promotions_Panel.Promotions promotionsmenu;
        private StorageMenu storagedevicemenu;
        private SavesManager savesmanager;
        private SinglePlayerMenu singleplayermenu;
        private MultiplayerGameMenu multiplayergameselectionmenu;
        /// <summary>
        /// Index of the active screen, read by both Update and Draw. The values handled are 0 main
        /// menu, 1 single-player level, 2 two-player menu, 3 two-player level, 4 splash, 5
        /// purchase, 6 promotions, 7 rush level, 8 storage device, 9 single-player menu, 10
        /// multiplayer game selection, 11 race menu and 12 race level. The main menu setting -1
        /// ends the game.
        /// </summary>
        private int displaymenuindex;
        /// <summary>
        /// One pause flag shared by every level screen and passed by ref into each level's
        /// GetUserInput. While it is true, the level is drawn with the pause overlay and its Update
        /// is skipped.
        /// </summary>
        private bool paused;
        /// <summary>
        /// Countdown in milliseconds that Update lowers every frame and clamps at 0. It is set to
        /// 1000 when a multiplayer level starts and is passed by ref to the levels' GetUserInput.
        /// </summary>
        private int buttondelay;

        public SecretSantaGame(GraphicsDeviceManager graphics, SpriteBatch spriteb, ContentManager content)
        {
            this.graphics = graphics;
            spriteBatch = spriteb;
            Content = content;
            // Fixed 1280x720 windowed back buffer. DrawPauseMenu centres on (640, 360), the middle
            // of this size, so the two must change together.
            this.graphics.PreferredBackBufferWidth = 1280;
            this.graphics.PreferredBackBufferHeight = 720;
            this.graphics.IsFullScreen = false;
        }

        public void Initialize()
        {
            // Every screen field stays null until LoadContent runs, so Initialize must be called
            // before the first Update or Draw.
            LoadContent();
        }

        private void LoadContent()
        {
            gamerservicesmanager = new GamerServicesManager(this);
            soundfxmanager = new SoundManager();
            soundfxmanager.LoadSoundEffects("Sounds", Content);
            mainmenu = new MainMenu(Content);
            level1 = new LevelOne(Content);
            multiplayermenu = new MultiplayerMenu(Content);
            levelmultiplayerturns = new Multiplayer_Turns(Content);
            splashscreen = new SplashScreen(3000, Content);
            // Start on screen 4, so the splash screen is the first thing shown.
            displaymenuindex = 4;
            oneplayerrushlevel = new OnePlayerRush(Content);
            multiplayerracemenu = new MultiplayerRaceMenu(Content);
            levelmultiplayerrace = new Multiplayer_Race(Content);
            soundfxmanager.ChangeBackgroundTrack("jinglebells", Content);
            texturepausemenu = Content.Load<Texture2D>("SantaDash/Menus/pausemenu");
            // The purchase menu is built only when trial mode is reported at load time.
            if (gamerservicesmanager.IsTrialMode)
            {
                purchasemenu = new PurchaseMenu(Content);
            }
            storagedevicemenu = new StorageMenu(Content);
            singleplayermenu= new SinglePlayerMenu(Content);
            multiplayergameselectionmenu = new MultiplayerGameMenu(Content);
            // Every one of these menus and levels gets the same GamerServicesManager instance, so
            // trial-mode and guide checks agree across screens.
            singleplayermenu.GamerServicesManager = gamerservicesmanager;
            multiplayergameselectionmenu.GamerServicesManager = gamerservicesmanager;
            mainmenu.GamerServicesManager = gamerservicesmanager;
            level1.GamerServicesManager = gamerservicesmanager;
            levelmultiplayerturns.GamerServicesManager = gamerservicesmanager;
            oneplayerrushlevel.GamerServicesManager = gamerservicesmanager;
            levelmultiplayerrace.GamerServicesManager = gamerservicesmanager;
        }

        public void UnloadContent()
        {
        }

        /// <summary>
        /// Advances one frame of the current screen. It returns false only when the main menu
        /// reports -1, and true in every other case.
        /// </summary>
        public bool Update(GameTime gameTime)
        {
            Torrinix.Global.SoundManager.DoSoundFX();
            // Counts the delay down by the frame time and stops at zero. For example, 1000 ms at
            // 16 ms per frame is 8 after 62 frames, and the next frame gives -8, which is clamped
            // to 0.
            if (buttondelay > 0)
            {
                buttondelay -= gameTime.ElapsedGameTime.Milliseconds;
                if (buttondelay < 0)
                {
                    buttondelay = 0;
                }
            }
            switch (displaymenuindex)
            {
                case 0:
                    // A false result paired with an index of -1 means the main menu asked to quit.
                    if(!mainmenu.Update(gameTime.ElapsedGameTime.Milliseconds,ref displaymenuindex))
                    {
                        if(displaymenuindex==-1)
                        {
                            return false;
                        }
                    }

                    // Controllers one to four are checked in order, and the first one that makes a
                    // selection returns at once, so later pads are not read that frame. The four
                    // blocks are identical, so a change to one must be copied to the others.
                    if (mainmenu.CheckInput(PlayerIndex.One, ref displaymenuindex, gameTime.ElapsedGameTime.Milliseconds))
                    {
                        // The index now holds the chosen destination, and that destination is
                        // reset before it runs. In trial mode, choices 2 and 10 are redirected to
                        // the purchase screen 5.
                        switch (displaymenuindex)
                        {
                            case -1:
                                return false;
                            case 9:
                                singleplayermenu.Reset();
                                break;
                            case 2:
                                if (gamerservicesmanager.IsTrialMode)
                                {
                                    purchasemenu.Reset();
                                    displaymenuindex = 5;
                                }
                                else
                                {
                                    multiplayergameselectionmenu.Reset();
                                    
                                }
                                break;
                            case 5:
                                purchasemenu.Reset();
                                break;
                            case 6:
                                promotionsmenu.Reset();
                                break;
                            case 10:
                                if (gamerservicesmanager.IsTrialMode)
                                {
                                    purchasemenu.Reset();
                                    displaymenuindex = 5;
                                }
                                else
                                {
                                    multiplayergameselectionmenu.Reset();
                                }
                                break;
                        }
                        return true;
                    }
                    // Same handling as player one's block, for controller two.
                    if (mainmenu.CheckInput(PlayerIndex.Two, ref displaymenuindex, gameTime.ElapsedGameTime.Milliseconds))
                    {
                        switch (displaymenuindex)
                        {
                            case -1:
                                return false;
                            case 9:
                                singleplayermenu.Reset();
                                break;
                            case 2:
                                if (gamerservicesmanager.IsTrialMode)
                                {
                                    purchasemenu.Reset();
                                    displaymenuindex = 5;
                                }
                                else
                                {
                                    multiplayergameselectionmenu.Reset();

                                }
                                break;
                            case 5:
                                purchasemenu.Reset();
                                break;
                            case 6:
                                promotionsmenu.Reset();
                                break;
                            case 10:
                                if (gamerservicesmanager.IsTrialMode)
                                {
                                    purchasemenu.Reset();
                                    displaymenuindex = 5;
                                }
                                else
                                {
                                    multiplayergameselectionmenu.Reset();
                                }
                                break;
                        }
                        return true;
                    }
                    // Same handling as player one's block, for controller three.
                    if (mainmenu.CheckInput(PlayerIndex.Three, ref displaymenuindex, gameTime.ElapsedGameTime.Milliseconds))
                    {
                        switch (displaymenuindex)
                        {
                            case -1:
                                return false;
                            case 9:
                                singleplayermenu.Reset();
                                break;
                            case 2:
                                if (gamerservicesmanager.IsTrialMode)
                                {
                                    purchasemenu.Reset();
                                    displaymenuindex = 5;
                                }
                                else
                                {
                                    multiplayergameselectionmenu.Reset();

                                }
                                break;
                            case 5:
                                purchasemenu.Reset();
                                break;
                            case 6:
                                promotionsmenu.Reset();
                                break;
                            case 10:
                                if (gamerservicesmanager.IsTrialMode)
                                {
                                    purchasemenu.Reset();
                                    displaymenuindex = 5;
                                }
                                else
                                {
                                    multiplayergameselectionmenu.Reset();
                                }
                                break;
                        }
                        return true;
                    }
                    // Same handling as player one's block, for controller four.
                    if (mainmenu.CheckInput(PlayerIndex.Four, ref displaymenuindex, gameTime.ElapsedGameTime.Milliseconds))
                    {
                        switch (displaymenuindex)
                        {
                            case -1:
                                return false;
                            case 9:
                                singleplayermenu.Reset();
                                break;
                            case 2:
                                if (gamerservicesmanager.IsTrialMode)
                                {
                                    purchasemenu.Reset();
                                    displaymenuindex = 5;
                                }
                                else
                                {
                                    multiplayergameselectionmenu.Reset();
                                }
                                break;
                            case 5:
                                purchasemenu.Reset();
                                break;
                            case 6:
                                promotionsmenu.Reset();
                                break;
                            case 10:
                                if (gamerservicesmanager.IsTrialMode)
                                {
                                    purchasemenu.Reset();
                                    displaymenuindex = 5;
                                }
                                else
                                {
                                    multiplayergameselectionmenu.Reset();
                                }
                                break;
                        }
                        return true;
                    }
                    break;
                case 1: // Sledge Santa 1 Player
                    // GetUserInput returning true with index 0 means the player left the level.
                    // Vibration is stopped, trial mode is sent to the purchase screen, and the
                    // music returns to track 0. Only the else branch updates the level, so it does
                    // not advance on the exit frame.
                    if (level1.GetUserInput(ref displaymenuindex, soundfxmanager, ref paused, ref buttondelay, Content) && displaymenuindex == 0)
                    {
                        level1.SwitchOffVibrate();
                        if (gamerservicesmanager.IsTrialMode)
                        {
                            purchasemenu.Reset();
                            displaymenuindex = 5;
                        }
                        level1.ChangeMusicTrack(soundfxmanager, 0, Content);
                    }
                    else
                    {
                        // conditions to check if we should be in pause mode
                        if (gamerservicesmanager.IsGuideVisible)
                        {
                            paused = true;
                        }
                        if (paused)
                        {
                            // This check runs after the guide check, so a level reporting
                            // GameplayState 2 clears the pause on the same frame. Even with the
                            // guide visible, paused becomes true and then false, and the level
                            // keeps updating.
                            if (level1.GameplayState == 2)
                            {
                                paused = false;
                            }
                        }
                        // if we are in gameplay then only lets update!
                        if (!paused)
                        {
                            // A false result means the level has finished, and the level's Update
                            // may already have changed displaymenuindex through its ref argument.
                            // Trial mode then moves to the purchase screen, and otherwise the main
                            // menu is reset.
                            if (!level1.Update(gameTime.ElapsedGameTime.Milliseconds, ref displaymenuindex, soundfxmanager, Content))
                            {
                                if (gamerservicesmanager.IsTrialMode)
                                {
                                    displaymenuindex = 5;
                                    purchasemenu.Reset();
                                }
                                else
                                {
                                    mainmenu.Reset();
                                }
                            }
                        }
                        else
                        {
                            // While paused, the level is not updated, and DoVibrate(false) is
                            // called on every frame.
                            level1.DoVibrate(false);
                        }
                    }
                    break;
                
                case 2: // Main Sledge Santa Multiplayer(two player) menu
                    // Only controller one drives this menu. The break after a switch to 0 or 3
                    // skips multiplayermenu.Update for that frame.
                    if (multiplayermenu.CheckInput(PlayerIndex.One, ref displaymenuindex, gameTime.ElapsedGameTime.Milliseconds, ref levelmultiplayerturns))
                    {
                        if (displaymenuindex == 0)
                        {
                            mainmenu.Reset();
                            break;
                        }
                        else if (displaymenuindex == 3)
                        {
                            // Starting the two-player level sets a one-second delay, which the
                            // countdown at the top of Update runs back to 0. The level's
                            // GetUserInput receives it by ref.
                            buttondelay = 1000;
                            levelmultiplayerturns.Reset();
                            break;
                        }
                    }
                    multiplayermenu.Update(gameTime.ElapsedGameTime.Milliseconds, ref displaymenuindex);
                    break;

                case 3: // Sledge Santa Multiplayer(two player) 
                    // Unlike screens 1 and 7, only a switch to 0 stops this frame here. After a
                    // switch to 5, the purchase menu is reset, but the pause and update block
                    // below still runs for this level on the same frame.
                    if (levelmultiplayerturns.GetUserInput(ref displaymenuindex, soundfxmanager, ref paused, ref buttondelay, Content))
                    {
                        if (displaymenuindex == 0)
                        {
                            levelmultiplayerturns.SwitchOffVibrate();
                            levelmultiplayerturns.ChangeMusicTrack(soundfxmanager, 0, Content);
                            mainmenu.Reset();
                            break;
                        }
                        else if (displaymenuindex == 5)
                        {
                            purchasemenu.Reset();
                        }
                    }
                    // conditions to check if we should be in pause mode
                    if (gamerservicesmanager.IsGuideVisible)
                    {
                        paused = true;
                    }
                    if (paused)
                    {
                        if (levelmultiplayerturns.GameplayState== 2)
                        {
                            paused = false;
                        }
                    }
                    // if we are in gameplay then only lets update!
                    if (!paused)
                    {
                        if (!levelmultiplayerturns.Update(gameTime.ElapsedGameTime.Milliseconds, ref displaymenuindex, soundfxmanager, Content))
                        {
                            mainmenu.Reset();
                        }
                    }
                    else
                    {
                        levelmultiplayerturns.DoVibrate(false);
                    }
                    break;

                case 4:
                    // When the splash reports it is done, its reference is dropped, a collection
                    // is forced and the storage menu is reset. From then on, index 4 must not be
                    // reached again, because Update and Draw would use the null field.
                    if (splashscreen.Update(gameTime.ElapsedGameTime.Milliseconds, ref displaymenuindex))
                    {
                        splashscreen = null;
                        GC.Collect();
                        storagedevicemenu.Reset();
                    }
                    break;

                case 5: // Key Unlock Code
                    // The purchase menu sets the index itself through ref. A true result only
                    // resets the main menu.
                    if (purchasemenu.Update(ref displaymenuindex, gameTime.ElapsedGameTime.Milliseconds))
                    {
                        mainmenu.Reset();
                    }
                    break;
                case 6: //Promotions
                    // The promotions screen's Update takes no index, so this code sets the return
                    // to the main menu (0) itself.
                    if (promotionsmenu.Update(gameTime.ElapsedGameTime.Milliseconds))
                    {
                        mainmenu.Reset();
                        displaymenuindex = 0;
                    }
                    break;

                case 7: // Sledge Santa 1 Player (Rapid Advance)
                    // Same flow as screen 1, applied to the rush level.
                    if (oneplayerrushlevel.GetUserInput(ref displaymenuindex, soundfxmanager, ref paused, ref buttondelay, Content) && displaymenuindex == 0)
                    {
                        oneplayerrushlevel.SwitchOffVibrate();
                        if (gamerservicesmanager.IsTrialMode)
                        {
                            purchasemenu.Reset();
                            displaymenuindex = 5;
                        }
                        oneplayerrushlevel.ChangeMusicTrack(soundfxmanager, 0, Content);
                    }
                    else
                    {
                        // conditions to check if we should be in pause mode
                        if (gamerservicesmanager.IsGuideVisible)
                        {
                            paused = true;
                        }
                        if (paused)
                        {
                            if (oneplayerrushlevel.GameplayState == 2)
                            {
                                paused = false;
                            }
                        }
                        // if we are in gameplay then only lets update!
                        if (!paused)
                        {
                            if (!oneplayerrushlevel.Update(gameTime.ElapsedGameTime.Milliseconds, ref displaymenuindex, soundfxmanager, Content))
                            {
                                if(gamerservicesmanager.IsTrialMode)
                                {
                                    displaymenuindex = 5;
                                    purchasemenu.Reset();
                                }
                                else
                                {
                                    mainmenu.Reset();
                                }
                            }
                        }
                        else
                        {
                            oneplayerrushlevel.DoVibrate(false);
                        }
                    }
                    break;

                case 8: //storage device screen
                        // Only controller one can confirm a storage device. Confirming is the
                        // point where the levels and menus below receive a SaveManager.
                        storagedevicemenu.Update(gameTime.ElapsedGameTime.Milliseconds, ref displaymenuindex);
                        if (storagedevicemenu.CheckInput(PlayerIndex.One, ref displaymenuindex, gameTime.ElapsedGameTime.Milliseconds))
                        {
                            mainmenu.Reset();
                            // One SavesManager is created on the chosen device and loaded once,
                            // and that same instance is shared by six screens.
                            savesmanager = new SavesManager(storagedevicemenu.SelectedStorageDevice);
                            savesmanager.LoadFiles();
                            level1.SaveManager = savesmanager;
                            oneplayerrushlevel.SaveManager = savesmanager;
                            singleplayermenu.SaveManager = savesmanager;
                            multiplayergameselectionmenu.SaveManager = savesmanager;
                            levelmultiplayerrace.SaveManager = savesmanager;
                            levelmultiplayerturns.SaveManager = savesmanager;
                        }
                    break;

                case 9: // single player menu
                    singleplayermenu.Update(gameTime.ElapsedGameTime.Milliseconds, ref displaymenuindex);
                    // All four pads are read. The pad that makes a selection becomes the
                    // controller of the chosen level through SetController, which runs before the
                    // music change and the Reset.
                    for (int index = 0; index < 4; index++)
                    {
                        if (singleplayermenu.CheckInput((PlayerIndex)index, ref displaymenuindex, gameTime.ElapsedGameTime.Milliseconds))
                        {
                            switch (displaymenuindex)
                            {
                                case 5:
                                    purchasemenu.Reset();
                                    displaymenuindex = 5;
                                    break;
                                case 1:
                                    level1.SetController((PlayerIndex)index);
                                    level1.ChangeMusicTrack(soundfxmanager, 0, Content);
                                    level1.Reset();
                                    break;
                                case 7:
                                    oneplayerrushlevel.SetController((PlayerIndex)index);
                                    oneplayerrushlevel.ChangeMusicTrack(soundfxmanager, 0, Content);
                                    oneplayerrushlevel.Reset();
                                    break;
                                case 0:
                                    mainmenu.Reset();
                                    break;
                            }
                        }
                    }
                    break;
                case 10:// multiplayer game selection screen
                    multiplayergameselectionmenu.Update(gameTime.ElapsedGameTime.Milliseconds, ref displaymenuindex);

                    // All four pads can choose here. The destination screen (0, 2 or 11) is reset
                    // after each selection.
                    for (int index = 0; index < 4; index++)
                    {
                        if (multiplayergameselectionmenu.CheckInput((PlayerIndex)index, ref displaymenuindex, gameTime.ElapsedGameTime.Milliseconds))
                        {
                            switch (displaymenuindex)
                            {
                                case 0:
                                    mainmenu.Reset();
                                    break;
                                case 2:
                                    multiplayermenu.Reset();
                                    break;
                                case 11:
                                    multiplayerracemenu.Reset();
                                    break;
                            }
                        }
                    }
                    break;
                case 11: // Main Sledge Santa Multiplayer(4 player race) menu
                    // Same flow as screen 2, for the race menu and race level, with 12 as the
                    // level index.
                    if (multiplayerracemenu.CheckInput(PlayerIndex.One, ref displaymenuindex, gameTime.ElapsedGameTime.Milliseconds, ref levelmultiplayerrace))
                    {
                        if (displaymenuindex == 0)
                        {
                            mainmenu.Reset();
                            break;
                        }
                        else if (displaymenuindex == 12)
                        {
                            buttondelay = 1000;
                            levelmultiplayerrace.Reset();
                            break;
                        }
                    }
                    multiplayerracemenu.Update(gameTime.ElapsedGameTime.Milliseconds, ref displaymenuindex);
                    break;

                case 12: // Sledge Santa Multiplayer(4 player race) 
                    // Same flow as screen 3, applied to the race level.
                    if (levelmultiplayerrace.GetUserInput(ref displaymenuindex, soundfxmanager, ref paused, ref buttondelay, Content))
                    {
                        if (displaymenuindex == 0)
                        {
                            levelmultiplayerrace.SwitchOffVibrate();
                            levelmultiplayerrace.ChangeMusicTrack(soundfxmanager, 0, Content);
                            mainmenu.Reset();
                            break;
                        }
                        else if (displaymenuindex == 5)
                        {
                            purchasemenu.Reset();
                        }
                    }
                    // conditions to check if we should be in pause mode
                    if (gamerservicesmanager.IsGuideVisible)
                    {
                        paused = true;
                    }
                    if (paused)
                    {
                        if (levelmultiplayerrace.GameplayState == 2)
                        {
                            paused = false;
                        }
                    }
                    // if we are in gameplay then only lets update!
                    if (!paused)
                    {
                        if (!levelmultiplayerrace.Update(gameTime.ElapsedGameTime.Milliseconds, ref displaymenuindex, soundfxmanager, Content))
                        {
                            mainmenu.Reset();
                        }
                    }
                    else
                    {
                        levelmultiplayerrace.DoVibrate(false);
                    }
                    break;
            }
            return true;
        }

        protected void DrawPauseMenu()
        {
            // The source rectangle is the whole texture. The destination places the texture's
            // centre at (640, 360) at its natural size, so a 400x200 texture would be drawn at
            // (440, 260).
            Rectangle sourcerect = new Rectangle(0, 0, texturepausemenu.Width, texturepausemenu.Height);
            Rectangle destrect = new Rectangle(640 - (texturepausemenu.Width / 2), 360 - (texturepausemenu.Height / 2), texturepausemenu.Width, texturepausemenu.Height);
            spriteBatch.Draw(texturepausemenu, destrect, sourcerect, Color.White);
        }

        /// <summary>
        /// All drawing happens between one Begin and End. On the level screens 1, 3, 7 and 12, the
        /// pause overlay is drawn after the level so that it appears on top.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            switch (displaymenuindex)
            {
                case 0:
                    mainmenu.Draw(spriteBatch);
                    break;
                case 1:
                    level1.Draw(spriteBatch);
                    if (paused)
                    {
                        DrawPauseMenu();
                    }
                    break;
                case 2:
                    multiplayermenu.Draw(spriteBatch);
                    break;
                case 3:
                    levelmultiplayerturns.Draw(spriteBatch);
                    if (paused)
                    {
                        DrawPauseMenu();
                    }
                    break;
                case 4:
                    splashscreen.Draw(spriteBatch);
                    break;
                case 5:
                    purchasemenu.Draw(spriteBatch);
                    break;
                case 6:
                    promotionsmenu.Draw(spriteBatch);
                    break;
                case 7:
                    oneplayerrushlevel.Draw(spriteBatch);
                    if (paused)
                    {
                        DrawPauseMenu();
                    }
                    break;
                case 8:
                    storagedevicemenu.Draw(spriteBatch);
                    break;
                case 9:
                    singleplayermenu.Draw(spriteBatch);
                    break;
                case 10:
                    multiplayergameselectionmenu.Draw(spriteBatch);
                    break;
                case 11:
                    multiplayerracemenu.Draw(spriteBatch);
                    break;
                case 12:
                    levelmultiplayerrace.Draw(spriteBatch);
                    if (paused)
                    {
                        DrawPauseMenu();
                    }
                    break;
            }
            spriteBatch.End();
        }
    }
}
