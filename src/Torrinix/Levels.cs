/*
 * Runs one level of a side-scrolling shooter whose world wraps around horizontally every MapWidth
 * pixels: it steps the simulation, moves the camera and draws the scene, HUD and radar. Initialize
 * must run first. It builds the bullet and laser pools and the AI manager, and calls the virtual
 * hooks that a subclass overrides to supply content, buildings, rounds and extra layers. Each
 * Update handles the intro and pause states, advances the round timer and checks the two game-over
 * conditions. It then runs the player, bullets, buildings, AI and explosions in fixed 15 ms steps
 * and finally eases the camera toward the player. Draw paints everything back to front in one
 * SpriteBatch pass, placing world objects through DrawItem, which turns a world X into a
 * camera-relative X across the wrap seam, while most shared state is read from and written to
 * Global.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using Microsoft.Xna.Framework.Media;

namespace Torrinix
{
    /// <summary>
    /// Subclasses supply level-specific behaviour by overriding the empty virtual hooks; the shared
    /// loop, camera and drawing code below calls them at fixed points.
    /// </summary>
    public class Levels
    {
        public GraphicsDeviceManager graphics;
        /// <summary>
        /// Every draw method here issues sprite calls on this batch and relies on Draw having begun
        /// it; it must be assigned before the first Draw.
        /// </summary>
        public SpriteBatch spriteBatch;
        /// <summary>
        /// Handed to AI.DoAI on every 15 ms simulation step.
        /// </summary>
        public ContentManager Content;

        /// <summary>
        /// Sky fills the whole game window, Mountains is the scrolling backdrop, Projectile is the
        /// 8x8 player bullet and LaserTexture the player laser strip; the ones drawn here must be
        /// set before the first Draw.
        /// </summary>
        public Texture2D Floor;
        public Texture2D Sky;
        public Texture2D Mountains;
        public Texture2D BuildingTexture;
        public Texture2D Projectile;
        public Texture2D LaserTexture;

        /// <summary>
        /// Together with the time passed to CalculateGameWindow it caps how far the camera slides
        /// per call at ScrollRate * timems / 60; with the 15 ms that Update always passes, the cap
        /// is 120 * 0.25 = 30 pixels.
        /// </summary>
        private const float ScrollRate = 120f; //max movement in pixels per second

        /// <summary>
        /// While ShowingIntro is true, Update and Draw hand control to IntroScreen only; once its
        /// Update returns true the flag clears and the screen reference is dropped.
        /// </summary>
        public clsLevelInfo IntroScreen;
        public bool ShowingIntro;

        /// <summary>
        /// The camera, DrawItem, DrawPlayer, the radar and ShortestRoute wrap X positions by adding
        /// or subtracting this value once.
        /// </summary>
        public int MapWidth; //How wide the map is along the X

        /// <summary>
        /// Milliseconds of elapsed time not yet consumed by a 15 ms simulation step; Update stores
        /// the remainder back here, so after each unpaused Update it is at most 14.
        /// </summary>
        public float LastTime = 0;

        /// <summary>
        /// Refreshed from Global.AI at the start of each Update (after the intro) and each Draw, so
        /// the new AIManager made by RestartLevel is picked up on the next call.
        /// </summary>
        public AIManager AI;

        /// <summary>
        /// World-space view. Left is the wrapped scroll position that CalculateGameWindow keeps
        /// between 0 and MapWidth, and the 1280 by 600 size from Initialize sets how much world is
        /// visible and the radar's vertical scale.
        /// </summary>
        public Rectangle CameraWindow;
        /// <summary>
        /// Both are copied from Global at the start of each Draw. GameWindow is the on-screen area
        /// the scene is stretched into and the bounds for culling sprites; DisplayWindow bounds
        /// floor tiles and the HUD panel's left edge.
        /// </summary>
        public Rectangle GameWindow;
        public Rectangle DisplayWindow;

        /// <summary>
        /// Counts completed rounds from 0; a completion while Round is 2 ends the level through
        /// GotoNextlevel.
        /// </summary>
        public int Round = 0; //The round the user is currently at (These rounds allow you to collect the 4 parts of the bullet

        /// <summary>
        /// Milliseconds left before StartNextRound is called. While it is above zero the
        /// round-complete check is skipped and DrawRoundWindow is shown; Initialize and
        /// RestartLevel set it to 5000, so the first round starts after five seconds.
        /// </summary>
        public int RoundTimeOut; //The delay between rounds

        /// <summary>
        /// -1 means no death is in progress. On the first Update with Life below 1 it is set to
        /// 2000 and then counted down, and the game-over screen appears once it drops below 0.
        /// </summary>
        private int DeadTimer = 0; //This detects when the ship is dead and pauses the game for a bit

        /// <summary>
        /// Update keeps the player above FloorHeight - 32 and bounds bullets by it, and the radar
        /// draws every building marker at this height.
        /// </summary>
        public int FloorHeight; //How this floor for this game

        public Rectangle PlayerLaserRect;

        /// <summary>
        /// When false, the AI round-complete check is skipped entirely, so rounds never advance
        /// through this class's own check.
        /// </summary>
        public bool DoStandardRounds;

        /// <summary>
        /// Created in Initialize, then updated every Update and drawn over the scene each Draw.
        /// </summary>
        public clsInfoManager Information;

        /// <summary>
        /// Called in Initialize right after the camera and information manager are set up, so
        /// anything it sets, such as MapWidth, is in place before buildings are generated and the
        /// AIManager is built.
        /// </summary>
        public virtual void LoadLevelContent()
        {
        }

        /// <summary>
        /// Called with StartX 0, MaxWidth = MapWidth and Floor = CameraWindow.Bottom - 32, which is
        /// 568 for the 600-high camera.
        /// </summary>
        public virtual void GenerateBuildings(int StartX, int MaxWidth, int Floor)
        {
        }

        /// <summary>
        /// Called from Update once RoundTimeOut counts down to zero.
        /// </summary>
        public virtual void StartNextRound()
        {
        }

        /// <summary>
        /// Called from Update when a round completes while Round is 2; Update returns immediately
        /// after it.
        /// </summary>
        public virtual void GotoNextlevel()
        {
        }

        /// <summary>
        /// Drawn after the mountains and the extra background layer and before lasers, buildings
        /// and sprites, so it lies behind all of them.
        /// </summary>
        public virtual void DrawFloor()
        {
        }

        /// <summary>
        /// Drawn only while RoundTimeOut is above zero, after the whole scene and before the
        /// information overlay.
        /// </summary>
        public virtual void DrawRoundWindow()
        {
        }

        /// <summary>
        /// Called once per 15 ms simulation step with time 15, after bullets move and before
        /// buildings animate.
        /// </summary>
        public virtual void UpdateExtras(int time)
        {
        }

        /// <summary>
        /// Drawn after saucers, supply balloons and crates, and before explosions, bullets and the
        /// player.
        /// </summary>
        public virtual void DrawExtras()
        {
        }

        /// <summary>
        /// The last step of Initialize, after the pools, buildings and AIManager exist.
        /// </summary>
        public virtual void LastMinuteInitialisation()
        {
        }

        /// <summary>
        /// Drawn between the scrolling mountains and the floor.
        /// </summary>
        public virtual void DrawExtraBackgroundLayer()
        {
        }

        /// <summary>
        /// Resets the level in place. Bullets and lasers are deactivated by zeroing Range and
        /// LifeSpan rather than reallocated, so Initialize must already have filled both pools.
        /// Buildings are regenerated, a fresh AIManager replaces Global.AI, and the player returns
        /// to the origin with full life and three quantum bombs.
        /// </summary>
        public virtual void RestartLevel()
        {
            for (var i = 0; i < 50; i++) Global.Bullets[i].Range = 0;

            for (var i = 0; i < 10; i++) Global.LaserShots[i].LifeSpan = 0;

            GenerateBuildings(0, MapWidth, CameraWindow.Bottom - 32);
            AI = null;
            Global.AI = new AIManager(MapWidth, Global.TextureManager.Saucer_Bomber, Global.TextureManager.Saucer_Fighter, Global.TextureManager.Crate, Global.TextureManager.MineLayer, Global.TextureManager.Drone, Global.TextureManager.CloakedTexture,999);
            Round = 0;
            RoundTimeOut = 5000;
            // Back to -1 so that a new death starts a fresh 2000 ms timer.
            DeadTimer = -1;
            Global.PlayerInfo.Position.X = 0;
            Global.PlayerInfo.Position.Y = 0;
            Global.PlayerInfo.Life = 100;
            Global.PlayerInfo.QuantumBombs = 3;
            Global.PlayerInfo.Direction = 1;
            Global.PlayerInfo.QuantumBombDelay = 2000;
        }


        /// <summary>
        /// Must run before Update or Draw. It sets the camera, creates the information manager,
        /// runs LoadLevelContent, allocates 50 projectiles and 10 lasers, generates buildings,
        /// builds the AIManager and finally calls LastMinuteInitialisation.
        /// </summary>
        public void Initialize()
        {
            CameraWindow = new Rectangle(0, 0, 1280, 600);
            Information = new clsInfoManager();
            LoadLevelContent();
            // A new 50-slot bullet pool replaces Global.Bullets; every per-frame loop over bullets
            // assumes exactly 50 entries.
            var Bullets = new Projectile[50];

            //Load the weapons
            for (var i = 0; i < 50; i++) Bullets[i] = new Projectile();
            Global.Bullets = Bullets;

            // Unlike the bullet pool, the laser array itself is not created here, so
            // Global.LaserShots must already hold at least 10 slots.
            for (var i = 0; i < 10; i++) Global.LaserShots[i] = new Laser();

            GenerateBuildings(0, MapWidth, CameraWindow.Bottom - 32);

            Global.AI = new AIManager(MapWidth, Global.TextureManager.Saucer_Bomber, Global.TextureManager.Saucer_Fighter, Global.TextureManager.Crate, Global.TextureManager.MineLayer, Global.TextureManager.Drone, Global.TextureManager.CloakedTexture,999);
            Round = 0;
            RoundTimeOut = 5000;
            DeadTimer = -1;
            // Records the score at level start, before any points from this level are added.
            Global.PlayerInfo.LevelStartScore = Global.PlayerInfo.Score;

            LastMinuteInitialisation();
        }

        /// <summary>
        /// gameTime is the elapsed milliseconds since the previous call. Checks run in a fixed
        /// order and most return early: intro, pause, round timer, all buildings destroyed, ship
        /// destroyed. Only after these does the simulation advance and the camera move.
        /// </summary>
        public void Update(int gameTime)
        {
            if (ShowingIntro)
            {
                // The frame on which the intro reports it is finished only clears the intro; play
                // starts on the next call.
                if (IntroScreen.Update(gameTime))
                {
                    ShowingIntro = false;
                    IntroScreen = null;
                    return;
                }
                else return;
            }

            AI = Global.AI;

            #region "Handle Pause"

            // While paused nothing advances, LastTime included, so no time builds up to be
            // replayed on resume.
            if (Global.Pause == 1)
            {
                return;
            }

            // Opening the system guide overlay forces the pause menu (menu index 3) and sets the
            // quantum-bomb delay to 1000 ms.
            if (Guide.IsVisible)
            {
                Global.Pause = 1;
                Global.DisplayMenuIndex = 3;
                Global.PauseScreen.ResetForm();
                Global.AI.TerminateAudio(); // media player must be paused bfore disabling vibration.
                Global.DisableVibrate();
                Global.PlayerInfo.QuantumBombDelay = 1000;

                return;
            }

            #endregion

            #region "Check for Round Complete"

            // Example with 16 ms frames: from 5000 it is down to 8 after 312 frames and drops
            // below 1 on the 313th, which clamps it to 0 and calls StartNextRound once; after that
            // this branch is skipped.
            if (RoundTimeOut > 0)
            {
                RoundTimeOut -= gameTime; //If in a pause, count down this delay and display the next round
                if (RoundTimeOut < 1)
                {
                    RoundTimeOut = 0;
                    StartNextRound(); //Setup the next round
                }
            }
            else
            {
                //Otherwise, cause the Round to complete by gathering all the artifacts
                if (DoStandardRounds)
                {
                    // Each completed round scores 1000 for every building still standing among the
                    // 10 slots. Rounds 0 and 1 advance and restart the 5000 ms break; on Round 2
                    // vibration stops and the level ends, so three completions finish a level.
                    if (AI.CheckForRoundComplete() == 1)
                    {
                        for (var i = 0; i < 10; i++) if (Global.Buildings[i].Life > 0) Global.PlayerInfo.Score += 1000;
                        switch (Round)
                        {
                            case 0:
                                Round = 1;
                                RoundTimeOut = 5000;
                                break;
                            case 1:
                                Round = 2;
                                RoundTimeOut = 5000;
                                break;
                            case 2:
                                Global.DisableVibrate();
                                GotoNextlevel();
                                return;
                        } //Each round, we add one artifact
                    }
                }
            }

            #endregion

            #region "Check if all Buildings are dead"

            // Counts the living buildings among the 10 slots; f1 is reused below as the
            // simulation-step counter.
            float f1 = 0;

            for (var i = 0; i < 10; i++)
                if (Global.Buildings[i].Life > 0)
                    f1 = f1 + 1;

            if (f1 == 0)
            {
                // Menu 2 is chosen when no continues remain and menu 8 otherwise; the game-over
                // text is the same either way.
                if (Global.Continues == 0)
                {
                    Global.DisplayMenuIndex = 2;
                    Global.DisableVibrate();
                }
                else
                {
                    Global.DisplayMenuIndex = 8;
                    Global.DisableVibrate();
                }

                Global.GameEnd.SetGameOverDisplay("Game Over", "You failed to defend your buildings", Global.PlayerInfo.Score.ToString());

                return;
            }

            #endregion

            #region "Check if Ship is dead"

            // Death takes more than one frame. The first Update with life below 1 stops the ship,
            // spawns an explosion, plays the sound and vibrates. Later Updates count the 2000 ms
            // down while the simulation below keeps running, then show the game-over screen.
            if (Global.PlayerInfo.Life < 1)
            {
                if (DeadTimer == -1)
                {
                    DeadTimer = 2000;
                    Global.PlayerInfo.Motion.X = 0;
                    Global.PlayerInfo.Motion.Y = 0;
                    Global.CreateExplosion(Global.PlayerInfo.Position, new Vector2(64, 32));
                    Global.SoundManager.CreateSoundClip("explosion");
                    Global.AddVibrate(1.0f, 1000);
                }
                else
                {
                    DeadTimer = DeadTimer - gameTime;
                    if (DeadTimer < 0)
                    {
                        if (Global.Continues == 0)
                        {
                            Global.DisplayMenuIndex = 2;
                        }
                        else
                        {
                            Global.DisplayMenuIndex = 8;
                        }

                        Global.GameEnd.SetGameOverDisplay("Game Over", "Your Ship Was Destroyed", Global.PlayerInfo.Score.ToString());

                        Global.DisableVibrate();
                        return;
                    }
                }
            }

            #endregion

            // Vibration, the information panel and the time accumulator advance by the real
            // elapsed time; everything in the loop below advances in whole 15 ms steps.
            Global.DoUpdateVibrate(gameTime);

            Information.Update(gameTime);

            LastTime += gameTime;

            // A step runs while more than 14 ms remain. Example: 8 ms carried over plus a 33 ms
            // frame gives 41, so steps run at 41 and 26, and 11 ms is carried into LastTime. If
            // the total is 14 or less, no step runs this frame.
            for (f1 = LastTime; f1 > 14; f1 = f1 - 15) //Move at fixed 15ms intervals
            {
                // Within a step the order is input, player movement, bullets, level extras,
                // buildings, player bullet checks, AI, collisions, then explosions, so collisions
                // see positions after everything has moved.
                Global.PlayerInfo.CheckUserInput(15, AI); //Move Using the force of the user

                Global.PlayerInfo.MovePlayer(MapWidth, FloorHeight - 32, 15); //Apply any Movement

                for (var i = 0; i < 50; i++)
                    if (Global.Bullets[i].Range > 0)
                    {
                        Global.Bullets[i].Move(0, MapWidth, 0, FloorHeight, 15);
                        // Range drops by one per step after the move unless Move has already
                        // cleared it; once it reaches 0 the slot counts as free and is no longer
                        // drawn.
                        if (Global.Bullets[i].Range > 0) Global.Bullets[i].Range--;
                    }

                UpdateExtras(15);

                for (var i = 0; i < 10; i++) if (Global.Buildings[i].Life > 0) Global.Buildings[i].Animate(15);

                Global.PlayerInfo.CheckBullets(MapWidth);
                AI.DoAI(Global.PlayerInfo.Position, 15, CameraWindow.Height - 32, Content);

                AI.CheckForCollisions(Global.PlayerInfo);

                for (var i = 0; i < 50; i++) if (Global.Explosions[i].Active == 1) Global.Explosions[i].Animate(15);
            }

            // The camera moves once per Update, after all steps, and always with a 15 ms budget
            // whatever the real elapsed time.
            CalculateGameWindow((int)(Global.PlayerInfo.Position.X), 15);

            // f1 now holds the leftover time, below 15 ms.
            LastTime = f1;
        }

        /// <summary>
        /// Runs one SpriteBatch pass with default settings, so sprites appear in call order and
        /// later draws cover earlier ones. While the intro is showing, only the intro is drawn.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            if (ShowingIntro)
            {
                IntroScreen.Draw(gameTime);
                return;
            }

            AI = Global.AI;

            // Taken from Global each frame; every draw method below uses these copies.
            GameWindow = Global.GameWindow;
            DisplayWindow = Global.DisplayWindow;

            spriteBatch.Begin();

            DrawBackGround(GameWindow);

            if (RoundTimeOut > 0) DrawRoundWindow();

            Information.Draw(spriteBatch);

            spriteBatch.End();
        }

        /// <summary>
        /// Maps the camera's position on the map onto the Mountains texture, so the backdrop
        /// repeats once per MapWidth, then draws CameraWindow.Width texels from that point and
        /// splits them into two draws where the texture ends. Example: MapWidth 5120 and a
        /// 2560-wide texture give f1 0.5, and camera Left 3000 gives i 1500. Because 1500 + 1280
        /// passes 2560, texels 1500 to 2560 are drawn first and texels 0 to 220 follow to their
        /// right.
        /// </summary>
        public void DrawMovingBackdrop()
        {
            float f1 = (float)(1f / MapWidth) * Mountains.Width;
            var i = (int)(CameraWindow.Left * f1);

            // This branch is reached only when Left lies past MapWidth. It wraps i back once and
            // adds Resolution.W to each part's drawn width.
            if (i > Mountains.Width)
            {
                i = i - Mountains.Width;
                Rectangle Portion = new Rectangle(i, 0, Mountains.Width - i, Mountains.Height);
                Rectangle DrawRect = new Rectangle(GameWindow.Left, GameWindow.Top, (int)(Portion.Width * Global.Resolution.Z + Global.Resolution.W), GameWindow.Height);

                spriteBatch.Draw(Mountains, DrawRect, Portion, Color.White);
                Portion = new Rectangle(0, 0, CameraWindow.Width - Portion.Width, Mountains.Height);
                DrawRect = new Rectangle(DrawRect.Right, GameWindow.Top, (int)(Portion.Width * Global.Resolution.Z + Global.Resolution.W), GameWindow.Height);
                spriteBatch.Draw(Mountains, DrawRect, Portion, Color.White);
            }
            else if (i + CameraWindow.Width > Mountains.Width)
            {
                Rectangle Portion = new Rectangle(i, 0, Mountains.Width - i, Mountains.Height);
                // Each part's on-screen width is its texel width scaled by Resolution.Z, and the
                // second part starts at the first part's right edge so the two pieces meet.
                Rectangle DrawRect = new Rectangle(GameWindow.Left, GameWindow.Top, (int)(Portion.Width * Global.Resolution.Z), GameWindow.Height);
                spriteBatch.Draw(Mountains, DrawRect, Portion, Color.White);
                Portion = new Rectangle(0, 0, CameraWindow.Width - Portion.Width, Mountains.Height);
                DrawRect = new Rectangle(DrawRect.Right, GameWindow.Top, (int)(Portion.Width * Global.Resolution.Z), GameWindow.Height);
                spriteBatch.Draw(Mountains, DrawRect, Portion, Color.White);
            }
            else
            {
                // With no seam in view, the 1280-texel slice is stretched over the whole game
                // window.
                Rectangle Portion = new Rectangle(i, 0, CameraWindow.Width, Mountains.Height);
                Rectangle DrawRect = new Rectangle(GameWindow.Left, GameWindow.Top, GameWindow.Width, GameWindow.Height);
                spriteBatch.Draw(Mountains, DrawRect, Portion, Color.White);
            }
        }

        /// <summary>
        /// Paints the full frame back to front: sky, mountains, level layer, floor, player laser,
        /// buildings with saucer beams, saucers, balloons and crates, level extras, explosions,
        /// bullets, the player, and then the HUD below the game window. Reordering these calls
        /// changes what covers what.
        /// </summary>
        public void DrawBackGround (Rectangle Window)
        {
            // The whole Sky texture is stretched over the game window without scrolling.
            Rectangle SrcRect = new Rectangle(0, 0, Sky.Width, Sky.Height);
            Rectangle DestRect = new Rectangle(GameWindow.Left, GameWindow.Top, GameWindow.Width, GameWindow.Height);

            spriteBatch.Draw(Sky, DestRect, SrcRect, Color.White);

            DrawMovingBackdrop(); //This is he total "width" of all textures
            DrawExtraBackgroundLayer();
            DrawFloor();
            DrawLaser(); //Player Laser
            DrawBuildings();
            DrawSaucers();
            DrawBalloon();
            DrawExtras(); //Amm Boxes, etc
            DrawExplosions();
            DrawBullets(); //This is the Player Bullet
            DrawPlayer();

            DestRect = new Rectangle(GameWindow.Left, GameWindow.Top, GameWindow.Width, GameWindow.Height);
            DrawHUD(DestRect);
        }

        /// <summary>
        /// Tiles a floor texture horizontally from StartPos.X, shifted by Resolution.W, up to EndX.
        /// Each tile is Source scaled by SizeMod and Resolution.Z, but the step between tiles uses
        /// the full FloorTexture width, so tiles meet edge to edge only when Source is as wide as
        /// the texture. SrcRect is the screen rectangle here, and a tile is drawn only if it
        /// overlaps DisplayWindow horizontally.
        /// </summary>
        public void DrawFloor(Vector2 StartPos, int EndX, float SizeMod, Rectangle Source, Texture2D FloorTexture)
        {
            float f1 = StartPos.X+Global.Resolution.W;
            Rectangle SrcRect;

            while (f1 < EndX)
            {
                SrcRect = new Rectangle((int)(f1), (int)StartPos.Y, 
                    (int)(Source.Width*SizeMod*Global.Resolution.Z), 
                    (int)(Source.Height*SizeMod*Global.Resolution.Z));

                if (SrcRect.Left > DisplayWindow.Left - SrcRect.Width && 
                    SrcRect.Right - SrcRect.Width < DisplayWindow.Right)
                {
                    spriteBatch.Draw(FloorTexture, SrcRect, Source, Color.White);
                }

                f1 = f1 + FloorTexture.Width*SizeMod*Global.Resolution.Z;
            }
        }

        /// <summary>
        /// Draws the status area under the game window: a health or invulnerability bar, a
        /// quantum-bomb gauge, the HUD_Bottom panel and then the radar. Each 1x1 source rect picks
        /// one texel of Extra_Colors and stretches it into a solid block. The panel is drawn after
        /// the bars, so it is layered over them.
        /// </summary>
        public void DrawHUD(Rectangle InterfaceRect)
        {
            Rectangle DestRect;
            Rectangle SourceRect;

            float f1;

            const int Width = 1280;
            const int Height = 720;

            if (Global.PlayerInfo.Invulnerable == true)
            {
                // While the player is invulnerable, the bar shows a 3-texel-high strip from row 29
                // stretched to the full 1149 pixels. The strip loses one texel of width per
                // InvulnFrame, so each remaining texel covers more of the bar as InvulnFrame
                // rises.
                SourceRect = new Rectangle(0,29,32-Global.PlayerInfo.InvulnFrame,3);
                DestRect = new Rectangle(126, InterfaceRect.Bottom+12, 1149, 15);
                spriteBatch.Draw(Global.TextureManager.Extra_Colors, DestRect, SourceRect, Color.White);
            }
            else
            {
                SourceRect = new Rectangle(3, 0, 1, 1);
                DestRect = new Rectangle(126, InterfaceRect.Bottom+10, 1149, 15);
                spriteBatch.Draw(Global.TextureManager.Extra_Colors, DestRect, SourceRect, Color.White);

                SourceRect = new Rectangle(0, 0, 1, 1);
                // Health is 10 pixels per life point over a backing bar: Life 100 gives 1000
                // pixels and Life 45 gives 450.
                f1 = Global.PlayerInfo.Life * (10f);
                DestRect = new Rectangle(126, InterfaceRect.Bottom+10, (int)f1, 15);
                spriteBatch.Draw(Global.TextureManager.Extra_Colors, DestRect, SourceRect, Color.White);
            }

            // The bomb gauge is a 114-pixel backing with 38 pixels per bomb, so the 3 bombs a
            // level starts with fill it exactly.
            DestRect = new Rectangle(1155, InterfaceRect.Bottom + 40, 114, 30);
            SourceRect = new Rectangle(3, 0, 1, 1);
            spriteBatch.Draw(Global.TextureManager.Extra_Colors, DestRect, SourceRect, Color.White);

            DestRect = new Rectangle(1155, InterfaceRect.Bottom + 40, 38 * Global.PlayerInfo.QuantumBombs, 28);
            SourceRect = new Rectangle(0, 0, 1, 1);
            spriteBatch.Draw(Global.TextureManager.Extra_Colors, DestRect, SourceRect, Color.White);

            SourceRect = new Rectangle(0,0,Global.TextureManager.HUD_Bottom.Width, Global.TextureManager.HUD_Bottom.Height);
            // Width and Height are the fixed 1280x720 layout. The panel's height is whatever
            // remains below the game window, for example 720 - 600 = 120 when InterfaceRect ends
            // at 600.
            DestRect = new Rectangle(DisplayWindow.Left, InterfaceRect.Bottom, Width, Height-InterfaceRect.Bottom);
            spriteBatch.Draw(Global.TextureManager.HUD_Bottom,DestRect,SourceRect,Color.White);

            DrawRadar(new Rectangle(135, 25+InterfaceRect.Bottom, 1010, 55));
        }

        /// <summary>
        /// Turns a world X into an X relative to the camera's left edge. When the view runs past
        /// the map end, anything left of CameraWindow.Left is treated as lying in the wrapped part
        /// past the seam. Example: MapWidth 5120 and Left 4500 give a view of 4500 to 5120 and then
        /// 0 to 660; X 300 maps to 5120 - 4200 = 920 and X 4600 maps to 100. Otherwise the result
        /// is plain PosX - Left, which can be negative or beyond the view; DrawItem culls those.
        /// </summary>
        public int ConvertToScreenPos(int PosX)
        {
            int returner;

            if (CameraWindow.Left + CameraWindow.Width > MapWidth)
            {
                if (CameraWindow.Left - PosX > 0)
                {
                    returner = (MapWidth - (CameraWindow.Left - PosX));
                    return returner;
                }
                else
                {
                    returner = (- (CameraWindow.Left - PosX));
                    return returner;
                }
            }
            else
            {
                returner = PosX - CameraWindow.Left;
                return returner;
            }
        }

        /// <summary>
        /// Common path for world sprites. It converts Destination.Left to screen space, wraps once
        /// more at the seam, culls against GameWindow, then draws rotated by Angle in degrees about
        /// (OriginX, OriginY).
        /// </summary>
        public void DrawItem(Rectangle Source, Texture2D Texture, Rectangle Destination, int Angle = 0, int OriginX = 0, int OriginY = 0)
        {
            Rectangle  SrcRect;
            Vector2 Origin = new Vector2(OriginX, OriginY);
            int i;

            i = ConvertToScreenPos(Destination.Left);

            // Example: camera Left 0 and a 64-wide object at X 5100 on a 5120 map give 5100; since
            // 5164 > 5120 this becomes -20, and the object is drawn straddling the left edge of
            // the view.
            if ((i + Destination.Width) > MapWidth) //Handles wrap of X
            {
                
                i = i - MapWidth;
            }

            // SpriteBatch places the origin point at the destination position. Adding the origin
            // here keeps the unrotated sprite's top-left at the intended spot, so the sprite
            // rotates in place about that point.
            SrcRect = new Rectangle((i + OriginX), (Destination.Top + OriginY), Destination.Width, Destination.Height);

            if (SrcRect.Right > GameWindow.Left && SrcRect.Left < GameWindow.Right)
            {
                spriteBatch.Draw(
                Texture,
                SrcRect,
                Source,
                Color.White,
                MathHelper.ToRadians(Angle),
                Origin,
                SpriteEffects.None,
                0f);
            }
        }

        /// <summary>
        /// Draws nothing once Life is below 1. Facing right uses row 0 of the fighter sheet and
        /// facing left uses row 32. The 32x16 engine frame is chosen by AnimationSourceIndex,
        /// placed at an offset from the hull and rotated by an angle picked from AnimationFrame,
        /// with mirrored angles and pivots for the two directions.
        /// </summary>
        public void DrawPlayer()
        {
            Rectangle Source;

            if (Global.PlayerInfo.Life < 1) return;

            int PosX, Angle;

            if (Global.PlayerInfo.Direction == 1)
            {
                PosX =(int)(Global.PlayerInfo.Position.X);

                // Wraps back into the map once; the left-facing branch wraps negative positions
                // forward instead.
                if (PosX > MapWidth) PosX -= MapWidth;

                Source = new Rectangle(0, 0, 64, 32);

                DrawItem(Source, Global.TextureManager.Player_Fighter, new Rectangle(PosX, (int)Global.PlayerInfo.Position.Y, 64, 32)); //draw the player

                // Frames 1 to 4 map to 315, 0, 45 and 90 degrees; any other frame uses 270.
                switch (Global.PlayerInfo.AnimationFrame)
                {
                    case 1:
                        Angle = 315;
                        break;
                    case 2:
                        Angle = 0;
                        break;
                    case 3:
                        Angle = 45;
                        break;
                    case 4:
                        Angle = 90;
                        break;
                    default:
                        Angle = 270;
                        break;
                }

                // Right-facing flame frames sit in the left 32-pixel column; the left-facing
                // branch uses the column at 32.
                Source = new Rectangle(0, (Global.PlayerInfo.AnimationSourceIndex * 16), 32, 16);

                // The flame is rotated about (24, 8) within its 32x16 frame. DrawItem adds that
                // pivot to the position, so before rotation the flame's top-left stays at PosX +
                // 11, Y + 11.
                DrawItem(Source, Global.TextureManager.Player_Engine, new Rectangle(PosX + 11, (int)Global.PlayerInfo.Position.Y + 11, 32, 16),
                    Angle, 24, 8);

                return;
            }

            //If facing left
            PosX = (int)(Global.PlayerInfo.Position.X);

            if (PosX < 0) PosX += MapWidth;

            Source = new Rectangle(0, 32, 64, 32);

            DrawItem(Source, Global.TextureManager.Player_Fighter, new Rectangle(PosX, (int)Global.PlayerInfo.Position.Y, 64, 32)); //draw the player

            // Left-facing angles mirror the right-facing ones: 45, 0, 315 and 180 for frames 1 to
            // 4, and 90 otherwise.
            switch (Global.PlayerInfo.AnimationFrame)
            {
                case 1:
                    Angle = 45;
                    break;
                case 2:
                    Angle = 0;
                    break;
                case 3:
                    Angle = 315;
                    break;
                case 4:
                    Angle = 180;
                    break;
                default:
                    Angle = 90;
                    break;
            }

            Source = new Rectangle(32, (Global.PlayerInfo.AnimationSourceIndex * 16), 32, 16);

            DrawItem(Source, Global.TextureManager.Player_Engine, new Rectangle(PosX + 21, (int)Global.PlayerInfo.Position.Y + 11, 32, 16),
                Angle, 7, 8);
        }

        /// <summary>
        /// Eases CameraWindow.Left toward a target that keeps the player near the trailing edge of
        /// the view. It takes the shorter way round the wrapped map and moves at most ScrollRate *
        /// timems / 60 pixels per call. Example with timems 15: the cap is 30 pixels, so a target
        /// 100 pixels away is reached in four calls of 30, 30, 30 and 10. The camera's Top and size
        /// are kept.
        /// </summary>
        public void CalculateGameWindow(int Position, int timems)
        {
            int NewPos, TempVal, swit;
            float MaxPix;

            MaxPix = (1 / 60f) * timems;
            int Range = 0;

            if (Global.PlayerInfo.Direction == 1)
            {
                // Facing right, the target puts the player 96 pixels from the left edge, leaving
                // most of the 1280-pixel view ahead.
                NewPos = (int)(Global.PlayerInfo.Position.X - 96);

                if (NewPos < 0) NewPos = NewPos + MapWidth;

                // Range stays 0 when ShortestRoute returns 0, because it writes Range only when a
                // move is needed.
                TempVal = ShortestRoute(CameraWindow.Left, NewPos, ref Range);
                switch (TempVal)
                {
                    case 0: //already present
                        NewPos = CameraWindow.Left;
                        break;
                    case 1: //Right 
                        // For 15 ms the threshold (ScrollRate - 1) * MaxPix is 29.75. Distances up
                        // to 29 are closed in one call, and anything larger moves the full 30.
                        if (Range > (ScrollRate - 1) * MaxPix) NewPos = CameraWindow.Left + (int)(ScrollRate * MaxPix);
                        else NewPos = CameraWindow.Left + (int)Range;
                        // Wraps only when NewPos goes strictly past MapWidth, so Left may equal
                        // MapWidth.
                        if (NewPos > MapWidth) NewPos = NewPos - MapWidth;
                        break;
                    case -1: //Left
                        if (Range > (ScrollRate - 1) * MaxPix) NewPos = CameraWindow.Left - (int)(ScrollRate * MaxPix);
                        else NewPos = CameraWindow.Left - (int)Range;
                        if (NewPos < 0) NewPos = NewPos + MapWidth;
                        break;
                }

                CameraWindow = new Rectangle(NewPos, CameraWindow.Top, CameraWindow.Width, CameraWindow.Height);

                return;
            }
            else
            {

            // Facing left, the target puts the player 170 pixels from the view's right edge.
            NewPos = ((int)(Global.PlayerInfo.Position.X) + 170 - CameraWindow.Width);

            if (NewPos < 0) NewPos = NewPos + MapWidth;

            TempVal = ShortestRoute(CameraWindow.Left, NewPos, ref Range);
            swit = TempVal;
            switch (swit)
            {
                case 0: //already present
                    NewPos = CameraWindow.Left;
                    break;

                case 1: //Right 
                    if (Range > (ScrollRate - 1) * MaxPix) NewPos = CameraWindow.Left + (int)(ScrollRate * MaxPix);
                    else NewPos = CameraWindow.Left + (int)Range;
                    if (NewPos > MapWidth) NewPos = NewPos - MapWidth;
                    break;

                case -1:
                    if (Range > (ScrollRate - 1) * MaxPix) NewPos = CameraWindow.Left - (int)(ScrollRate * MaxPix);
                    else NewPos = CameraWindow.Left - (int)Range; //Left
                    if (NewPos < 0) NewPos = NewPos + MapWidth;

                    break;
            }

            CameraWindow = new Rectangle(NewPos, CameraWindow.Top, CameraWindow.Width, CameraWindow.Height);
            }
        }

        /// <summary>
        /// Draws each of the 10 laser shots with a non-zero LifeSpan as an 8-pixel-high strip
        /// centred on its Y. The 900 texels come from one of two sheet rows chosen by direction and
        /// are stretched to the shot's Size.X. LifeSpan is decremented here once per drawn shot per
        /// Draw. When QuantumFlash is positive, the flash texture is stretched over the whole game
        /// window; in that call SrcRect holds the destination and DestRect the source.
        /// </summary>
        public void DrawLaser()
        {
            int i;
            Rectangle SrcRect,DestRect;

            for (i = 0; i < 10; i++)
                if (Global.LaserShots[i].LifeSpan != 0)
                {
                    int swit=Global.LaserShots[i].Direction;
                    switch (swit)
                    {
                        case 1:
                            SrcRect = new Rectangle(0, 0, 900, 16);
                            break;
                        default:
                            SrcRect = new Rectangle(124, 16, 900, 16);
                            break;
                    }

                    DestRect = new Rectangle((int)(Global.LaserShots[i].Position.X), (int)(Global.LaserShots[i].Position.Y-4),
                        (int)(Global.LaserShots[i].Size.X), (int)(8));

                    DrawItem(SrcRect, LaserTexture, DestRect);

                    Global.LaserShots[i].LifeSpan -= 1;
                }

            if (Global.PlayerInfo.QuantumFlash > 0) 
            {
                SrcRect = GameWindow;
                DestRect = new Rectangle(0, 0, (int)Global.TextureManager.QuantumFlash.Width, (int)Global.TextureManager.QuantumFlash.Height);

                spriteBatch.Draw(Global.TextureManager.QuantumFlash, SrcRect, DestRect, Color.White);
            }
        }

        /// <summary>
        /// Draws every bullet with non-zero Range as an 8x8 sprite. Each is shifted up and left by
        /// half of its Source width and height times SizeMod, which is truncated to an int before
        /// the multiply.
        /// </summary>
        public void DrawBullets()
        {
            int i;
            int PosX, PosY;

            for (i = 0; i < 50; i++)
                if (Global.Bullets[i].Range != 0)
                {
                    PosX = (int)Global.Bullets[i].Position.X - (Global.Bullets[i].Source.Width * (int)Global.Bullets[i].SizeMod / 2);
                    PosY = (int)Global.Bullets[i].Position.Y - (Global.Bullets[i].Source.Height * (int)Global.Bullets[i].SizeMod / 2);

                    DrawItem(new Rectangle(0, 0,8,8),
                        Projectile,
                        new Rectangle(PosX, PosY,8,8));
                }
        }

        /// <summary>
        /// Draws the first 5 building slots whatever their Life, taking the sheet column from
        /// DamageFrame and the row from AnimationFrame, each frame TextureSize in size. It then
        /// draws the beam of each live flying saucer whose LaserActive is 1 as a 32x128 frame
        /// chosen by LaserFrame, hung from the saucer's LaserEmit point 3 pixels to the left. This
        /// runs before DrawSaucers, so the beams lie under the saucers.
        /// </summary>
        public void DrawBuildings()
        {
            Rectangle SrcRect, DestRect;

            for (int i = 0; i < 5; i++)
            {
                SrcRect = new Rectangle((int)(Global.Buildings[i].DamageFrame * Global.Buildings[i].TextureSize.X), (int)(Global.Buildings[i].AnimationFrame * Global.Buildings[i].TextureSize.Y),
                    (int)Global.Buildings[i].TextureSize.X, (int)Global.Buildings[i].TextureSize.Y);

                DestRect = new Rectangle((int)Global.Buildings[i].Position.X, (int)Global.Buildings[i].Position.Y, SrcRect.Width, SrcRect.Height);

                DrawItem(SrcRect, Global.Buildings[i].Texture, 
                    DestRect);
            }

            for (int i = 0; i < 50; i++)
            {
                if (AI.FlyingSaucers[i].Life > 0 &&
                    AI.FlyingSaucers[i].LaserActive == 1)
                {
                    SrcRect = new Rectangle((AI.FlyingSaucers[i].LaserFrame * 32), 0, 32, 128);
                    DestRect = new Rectangle((int)(AI.FlyingSaucers[i].Position.X + AI.FlyingSaucers[i].LaserEmit.X) - 3, 
                        (int)(AI.FlyingSaucers[i].Position.Y + AI.FlyingSaucers[i].LaserEmit.Y), 32, 128);
                    DrawItem(SrcRect, Global.TextureManager.AlienLaser, DestRect);
                }

        }
        }

        /// <summary>
        /// Draws the active entries among 5 supply slots and 5 drop-crate slots. Supplies animate
        /// across sheet columns by AnimationFrame; crates always use the first frame.
        /// </summary>
        private void DrawBalloon()
        {
            Rectangle SrcRect, DestRect;

            for (int i = 0; i < 5; i++)
            {
                if (AI.Supplies[i].Active == 1)
                {
                    SrcRect = new Rectangle((int)(AI.Supplies[i].AnimationFrame * AI.Supplies[i].TextureSize.X), (int)(0),
                        (int)AI.Supplies[i].TextureSize.X, (int)AI.Supplies[i].TextureSize.Y);

                    DestRect = new Rectangle((int)AI.Supplies[i].Position.X, (int)AI.Supplies[i].Position.Y, SrcRect.Width, SrcRect.Height);

                    DrawItem(SrcRect, AI.Supplies[i].Texture, DestRect);
                }

                if (AI.DropCrate[i].Active == 1)
                {
                    SrcRect = new Rectangle((int)(0), (int)(0),
                        (int)AI.DropCrate[i].TextureSize.X, (int)AI.DropCrate[i].TextureSize.Y);

                    DestRect = new Rectangle((int)AI.DropCrate[i].Position.X, (int)AI.DropCrate[i].Position.Y, SrcRect.Width, SrcRect.Height);

                    DrawItem(SrcRect, AI.DropCrate[i].Texture, DestRect);
                }
            }
        }

        /// <summary>
        /// Draws each of the 50 explosion slots that is active, using the source and destination
        /// rectangles the explosion computes for itself.
        /// </summary>
        private void DrawExplosions()
        {
            int i;
            Rectangle SrcRect, DestRect;


            for (i = 0; i < 50; i++)
                if (Global.Explosions[i].Active == 1)
                {
                    SrcRect = Global.Explosions[i].GetSourceRect();
                    DestRect = Global.Explosions[i].GetDestinationRect();

                    DrawItem(SrcRect, Global.TextureManager.Explosion, DestRect);
                }
        }

        /// <summary>
        /// Draws live saucers from four 50-slot pools, then 10 mine layers. TextureSize.X and Y
        /// give the sheet frame size and Z and W the drawn size, so a sprite can be scaled; the
        /// frame column is AnimationFrame.
        /// </summary>
        private void DrawSaucers()
        {
            Rectangle SrcRect, DestRect;

            for (int i = 0; i < 50; i++)
            {
                if (AI.FlyingSaucers[i].Life > 0)
                {
                    SrcRect = new Rectangle((int)(AI.FlyingSaucers[i].AnimationFrame * AI.FlyingSaucers[i].TextureSize.X), 0,
                        (int)AI.FlyingSaucers[i].TextureSize.X, (int)AI.FlyingSaucers[i].TextureSize.Y);

                    DestRect = new Rectangle((int)AI.FlyingSaucers[i].Position.X, (int)AI.FlyingSaucers[i].Position.Y, 
                        (int)AI.FlyingSaucers[i].TextureSize.Z, (int)AI.FlyingSaucers[i].TextureSize.W);

                    DrawItem(SrcRect, AI.FlyingSaucers[i].Texture, DestRect);
                }

                if (AI.FighterSaucers[i].Life > 0)
                {
                    SrcRect = new Rectangle((int)(AI.FighterSaucers[i].AnimationFrame * AI.FighterSaucers[i].TextureSize.X), 0,
                        (int)AI.FighterSaucers[i].TextureSize.X, (int)AI.FighterSaucers[i].TextureSize.Y);

                    DestRect = new Rectangle((int)AI.FighterSaucers[i].Position.X, (int)AI.FighterSaucers[i].Position.Y, 
                        (int)AI.FighterSaucers[i].TextureSize.Z, (int)AI.FighterSaucers[i].TextureSize.W);

                    DrawItem(SrcRect, AI.FighterSaucers[i].Texture, DestRect);
                }

                if (AI.AdvancedFighterSaucers[i].Life > 0)
                {
                    SrcRect = new Rectangle((int)(AI.AdvancedFighterSaucers[i].AnimationFrame * AI.AdvancedFighterSaucers[i].TextureSize.X), 0,
                        (int)AI.AdvancedFighterSaucers[i].TextureSize.X, (int)AI.AdvancedFighterSaucers[i].TextureSize.Y);

                    DestRect = new Rectangle((int)AI.AdvancedFighterSaucers[i].Position.X, (int)AI.AdvancedFighterSaucers[i].Position.Y, 
                        (int)AI.AdvancedFighterSaucers[i].TextureSize.Z, (int)AI.AdvancedFighterSaucers[i].TextureSize.W);

                    DrawItem(SrcRect, AI.AdvancedFighterSaucers[i].Texture, DestRect);
                }

                if (AI.CloakedSaucers[i].Life > 0)
                {
                    // Cloaked states 1 to 3 pick rows 1 to 3 of the sheet and anything else picks
                    // row 0; the row offset is multiplied by TextureSize.X, the frame width.
                    switch (AI.CloakedSaucers[i].Cloaked)
                    {
                        case 3:
                            SrcRect = new Rectangle((int)(AI.CloakedSaucers[i].AnimationFrame * AI.CloakedSaucers[i].TextureSize.X), (int)(3f * AI.CloakedSaucers[i].TextureSize.X),
                        (int)AI.CloakedSaucers[i].TextureSize.X, (int)AI.CloakedSaucers[i].TextureSize.Y);
                            break;
                        case 2:
                            SrcRect = new Rectangle((int)(AI.CloakedSaucers[i].AnimationFrame * AI.CloakedSaucers[i].TextureSize.X), (int)(2f * AI.CloakedSaucers[i].TextureSize.X),
                        (int)AI.CloakedSaucers[i].TextureSize.X, (int)AI.CloakedSaucers[i].TextureSize.Y);
                            break;
                        case 1:
                            SrcRect = new Rectangle((int)(AI.CloakedSaucers[i].AnimationFrame * AI.CloakedSaucers[i].TextureSize.X), (int)(1f * AI.CloakedSaucers[i].TextureSize.X),
                        (int)AI.CloakedSaucers[i].TextureSize.X, (int)AI.CloakedSaucers[i].TextureSize.Y);
                            break;
                        default:
                            SrcRect = new Rectangle((int)(AI.CloakedSaucers[i].AnimationFrame * AI.CloakedSaucers[i].TextureSize.X), 0,
                        (int)AI.CloakedSaucers[i].TextureSize.X, (int)AI.CloakedSaucers[i].TextureSize.Y);
            break;
                    }

                    DestRect = new Rectangle((int)AI.CloakedSaucers[i].Position.X, (int)AI.CloakedSaucers[i].Position.Y,
                        (int)AI.CloakedSaucers[i].TextureSize.Z, (int)AI.CloakedSaucers[i].TextureSize.W);

                    DrawItem(SrcRect, AI.CloakedSaucers[i].Texture, DestRect);
                }
            }

            for (int i = 0; i < 10; i++)
                if (AI.MineLayer[i].Life > 0)
                {
                    SrcRect = new Rectangle((int)(AI.MineLayer[i].AnimationFrame * AI.MineLayer[i].TextureSize.X), 0,
                        (int)AI.MineLayer[i].TextureSize.X, (int)AI.MineLayer[i].TextureSize.Y);

                    DestRect = new Rectangle((int)AI.MineLayer[i].Position.X, (int)AI.MineLayer[i].Position.Y,
                        (int)AI.MineLayer[i].TextureSize.Z, (int)AI.MineLayer[i].TextureSize.W);

                    // Mine layers rotate by RotAngle about their centre, half of Z and W. DrawItem
                    // offsets the position by the same amount, so they spin in place.
                    DrawItem(SrcRect, AI.MineLayer[i].Texture, DestRect,
                        AI.MineLayer[i].RotAngle, (int)(AI.MineLayer[i].TextureSize.Z/2), (int)(AI.MineLayer[i].TextureSize.W/2));
                }
        }

        /// <summary>
        /// Returns the direction from FromX to ToX on the wrapped map, 1 for right and -1 for left,
        /// and writes the distance that way into rtnRange. When the two points coincide it returns
        /// 0 and leaves rtnRange untouched. Both inputs are first wrapped once into 0 to MapWidth.
        /// </summary>
        public int ShortestRoute(int FromX, int ToX, ref int rtnRange)
        {
            #region "Normalise values"

            if (FromX > MapWidth) FromX -= MapWidth;
            if (FromX < 0) FromX += MapWidth;

            if (ToX > MapWidth) ToX -= MapWidth;
            if (ToX < 0) ToX += MapWidth;

            #endregion

            if (ToX == FromX) return (0);

            // a is the distance going the other way across the seam and b the direct distance; the
            // shorter one wins, and a tie takes the wrapped route. Example with MapWidth 5120:
            // from 5000 to 100 gives a = 100 + 120 = 220 against b = 4900, so the result is 1 with
            // a range of 220.
            if ((ToX - FromX) < 0) //Go Left
            {
                var a = ToX + (MapWidth - FromX);
                var b = FromX - ToX;
                if (a > b)
                {
                    rtnRange = b;
                    return -1;
                }
                else
                {
                    rtnRange = a;
                    return 1;
                }
            }
            else //Go Right
            {
                // Mirror case: from 100 to 5000 gives a = 100 + 120 = 220 and b = 4900, so the
                // result is -1 with a range of 220, crossing 0 leftward.
                var a = FromX + (MapWidth - ToX);
                var b = ToX - FromX;

                if (a > b)
                {
                    rtnRange = b;
                    return 1;
                }
                else
                {
                    rtnRange = a;
                    return -1;
                }
            }
        }

        /// <summary>
        /// Runs during garbage collection and only drops this object's references to some textures,
        /// the batch, the device manager and the intro screen; it disposes nothing.
        /// </summary>
        ~Levels()
        {
            Sky=null;
            Floor=null;
            Mountains=null;
            Projectile=null;
            BuildingTexture=null;
            spriteBatch=null;
            graphics=null;
            IntroScreen=null;
        }

        /// <summary>
        /// Draws a whole-map radar inside RadarBox. The player is fixed at the horizontal centre,
        /// and every other object is placed by its X offset from the player, scaled to the box and
        /// wrapped once so the map reads as a loop. Heights are scaled from the camera height, and
        /// colours come from single Extra_Colors texels, with flashing objects switching between
        /// two texels by a flag.
        /// </summary>
        private void DrawRadar(Rectangle RadarBox)
        {
            Rectangle SrcRect;

            int PosX;

            SrcRect = new Rectangle(5, 0, 1, 1);
            spriteBatch.Draw(Global.TextureManager.Extra_Colors, RadarBox, SrcRect, Color.Black);

            Rectangle sRect;

            // Example: a 1010-wide box on a 5120 map gives a ScaleX of about 0.197. A building
            // 1000 pixels right of the player lands at 197 + 505 = 702, and one 4000 pixels left
            // lands at -789 + 505 = -284, which wraps to 726.
            float ScaleX = (RadarBox.Width) / (float)MapWidth;
            float ScaleY = (RadarBox.Height) / (float)CameraWindow.Height;

            SrcRect = new Rectangle(12, 0, 1, 1);

            // The player marker is 5x5, centred by the -2 offset, at the player's scaled height.
            sRect = new Rectangle((RadarBox.Width / 2) + RadarBox.Left-2, (int)(Global.PlayerInfo.Position.Y * ScaleY) + RadarBox.Top, 5, 5);
            spriteBatch.Draw(Global.TextureManager.Extra_Colors, sRect, SrcRect, Color.White);

            SrcRect = new Rectangle(12, 0, 1, 1);

            for (int i = 0; i < 10; i++)
                if (Global.Buildings[i].Life > 0)
                {
                    // Buildings are measured from their horizontal centre and drawn on the
                    // FloorHeight row rather than at their own Y.
                    PosX = (int)Global.Buildings[i].Position.X + (int)(Global.Buildings[i].TextureSize.X / 2)-(int)Global.PlayerInfo.Position.X;

                    PosX = (int)(PosX * ScaleX);

                    PosX = PosX + (RadarBox.Width / 2);

                    if (PosX < 0) PosX = PosX + RadarBox.Width;
                    if (PosX > RadarBox.Width) PosX = PosX - RadarBox.Width;

                    sRect = new Rectangle((int)(PosX) + RadarBox.Left-2, (int)(FloorHeight * ScaleY) + RadarBox.Top, 4, 4);

                    spriteBatch.Draw(Global.TextureManager.Extra_Colors, sRect, SrcRect, Color.White);
                }

            SrcRect = new Rectangle(12, 0, 1, 1);
            for (int i = 0; i < 10; i++)
                if (AI.BuildingBoulders[i].Enabled)
                {
                    // Boulder markers switch between two texels depending on FlashRadar.
                    PosX = (int)AI.BuildingBoulders[i].Position.X - (int)(Global.PlayerInfo.Position.X-AI.BuildingBoulders[i].Size.X/2);

                    PosX = (int)(PosX * ScaleX);

                    PosX = PosX + (RadarBox.Width / 2);

                    if (PosX < 0) PosX = PosX + RadarBox.Width;
                    if (PosX > RadarBox.Width) PosX = PosX - RadarBox.Width;

                    if (AI.BuildingBoulders[i].FlashRadar == 0)
                    {
                        SrcRect = new Rectangle(7, 0, 1, 1);
                    }
                    else
                    {
                        SrcRect = new Rectangle(3, 0, 1, 1);
                    }

                    sRect = new Rectangle((int)(PosX) + RadarBox.Left-2, (int)((AI.BuildingBoulders[i].Position.Y + AI.BuildingBoulders[i].Size.Y / 2) * ScaleY) + RadarBox.Top, 4, 4);

                    spriteBatch.Draw(Global.TextureManager.Extra_Colors, sRect, SrcRect, Color.White);
                }


            for (int i = 0; i < 50; i++)
                if (AI.FlyingSaucers[i].Life > 0)
                {
                    PosX = (int)AI.FlyingSaucers[i].Position.X - (int)(Global.PlayerInfo.Position.X - (AI.FlyingSaucers[i].TextureSize.Z / 2));

                    PosX = (int)(PosX * ScaleX);

                    PosX = PosX + (RadarBox.Width / 2);

                    if (PosX < 0) PosX = PosX + RadarBox.Width;
                    if (PosX > RadarBox.Width) PosX = PosX - RadarBox.Width;

                    // Flying saucers firing their beam alternate colour with RadarBlink; idle ones
                    // use the steady texel.
                    if (AI.FlyingSaucers[i].LaserActive == 1)
                    {
                        if (AI.FlyingSaucers[i].RadarBlink == 0)
                        {
                            SrcRect = new Rectangle(7, 0, 1, 1);
                            sRect = new Rectangle((int)(PosX) + RadarBox.Left-2, (int)((AI.FlyingSaucers[i].Position.Y + AI.FlyingSaucers[i].TextureSize.Y / 2) * ScaleY) + RadarBox.Top, 4, 4);
                        }
                        else
                        {
                            SrcRect = new Rectangle(3, 0, 1, 1);
                            sRect = new Rectangle((int)(PosX) + RadarBox.Left-2, (int)((AI.FlyingSaucers[i].Position.Y + AI.FlyingSaucers[i].TextureSize.Y / 2) * ScaleY) + RadarBox.Top, 4, 4);
                        }
                    }
                    else
                    {
                        SrcRect = new Rectangle(3, 0, 1, 1);
                        sRect = new Rectangle((int)(PosX) + RadarBox.Left-2, (int)((AI.FlyingSaucers[i].Position.Y + AI.FlyingSaucers[i].TextureSize.Y / 2) * ScaleY) + RadarBox.Top, 4, 4);
                    }

                    spriteBatch.Draw(Global.TextureManager.Extra_Colors, sRect, SrcRect, Color.White);
                }


            // Both fighter pools share one texel and are placed by their top-left corner rather
            // than their centre.
            SrcRect = new Rectangle(6, 0, 1, 1);
            for (int i = 0; i < 50; i++)
                if (AI.FighterSaucers[i].Life > 0)
                {
                    PosX = (int)AI.FighterSaucers[i].Position.X - (int)(Global.PlayerInfo.Position.X);

                    PosX = (int)(PosX * ScaleX);

                    PosX = PosX + (RadarBox.Width / 2);

                    if (PosX < 0) PosX = PosX + RadarBox.Width;
                    if (PosX > RadarBox.Width) PosX = PosX - RadarBox.Width;

                    sRect = new Rectangle((int)(PosX) + RadarBox.Left-2, (int)(AI.FighterSaucers[i].Position.Y * ScaleY) + RadarBox.Top, 4, 4);

                    spriteBatch.Draw(Global.TextureManager.Extra_Colors, sRect, SrcRect, Color.White);
                }

            for (int i = 0; i < 50; i++)
                if (AI.AdvancedFighterSaucers[i].Life > 0)
                {
                    PosX = (int)AI.AdvancedFighterSaucers[i].Position.X - (int)(Global.PlayerInfo.Position.X);

                    PosX = (int)(PosX * ScaleX);

                    PosX = PosX + (RadarBox.Width / 2);

                    if (PosX < 0) PosX = PosX + RadarBox.Width;
                    if (PosX > RadarBox.Width) PosX = PosX - RadarBox.Width;

                    sRect = new Rectangle((int)(PosX) + RadarBox.Left-2, (int)(AI.AdvancedFighterSaucers[i].Position.Y * ScaleY) + RadarBox.Top, 4, 4);

                    spriteBatch.Draw(Global.TextureManager.Extra_Colors, sRect, SrcRect, Color.White);
                }


            // Mine layers, supplies and crates use smaller 3x3 markers, centred with a -1 offset.
            SrcRect = new Rectangle(0, 0, 1, 1);
            for (int i = 0; i < 10; i++)
                if (AI.MineLayer[i].Life > 0)
                {
                    PosX = (int)AI.MineLayer[i].Position.X - (int)(Global.PlayerInfo.Position.X);

                    PosX = (int)(PosX * ScaleX);

                    PosX = PosX + (RadarBox.Width / 2);

                    if (PosX < 0) PosX = PosX + RadarBox.Width;
                    if (PosX > RadarBox.Width) PosX = PosX - RadarBox.Width;

                    sRect = new Rectangle((int)(PosX) + RadarBox.Left-1, (int)(AI.MineLayer[i].Position.Y * ScaleY) + RadarBox.Top, 3, 3);

                    spriteBatch.Draw(Global.TextureManager.Extra_Colors, sRect, SrcRect, Color.White);
                }

            for (int i = 0; i < 5; i++)
            {
                if (AI.Supplies[i].Active == 1)
                {
                    PosX = (int)AI.Supplies[i].Position.X - (int)(Global.PlayerInfo.Position.X);

                    PosX = (int)(PosX * ScaleX);

                    PosX = PosX + (RadarBox.Width / 2);

                    if (PosX < 0) PosX = PosX + RadarBox.Width;
                    if (PosX > RadarBox.Width) PosX = PosX - RadarBox.Width;

                    SrcRect = new Rectangle(13, 0, 1, 1);

                    sRect = new Rectangle((int)(PosX) + RadarBox.Left - 1, (int)(AI.Supplies[i].Position.Y * ScaleY) + RadarBox.Top, 3, 3);

                    spriteBatch.Draw(Global.TextureManager.Extra_Colors, sRect, SrcRect, Color.White);
                }

                if (AI.DropCrate[i].Active == 1)
                {
                    PosX = (int)AI.DropCrate[i].Position.X - (int)(Global.PlayerInfo.Position.X);

                    PosX = (int)(PosX * ScaleX);

                    PosX = PosX + (RadarBox.Width / 2);

                    if (PosX < 0) PosX = PosX + RadarBox.Width;
                    if (PosX > RadarBox.Width) PosX = PosX - RadarBox.Width;

                    SrcRect = new Rectangle(13, 0, 1, 1);

                    sRect = new Rectangle((int)(PosX) + RadarBox.Left - 1, (int)(AI.DropCrate[i].Position.Y * ScaleY) + RadarBox.Top, 3, 3);

                    spriteBatch.Draw(Global.TextureManager.Extra_Colors, sRect, SrcRect, Color.White);
                }
            }
        }
    }
}
