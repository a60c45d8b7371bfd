/*
 * Runs the volcano level: a survival countdown, falling ash, and a half-speed background layer
 * with a giant volcano, the boulders and ash it throws, and an animated gun. LoadLevelContent
 * loads the textures, sets MapWidth and FloorHeight, and fills the ash and volcano pools.
 * RestartLevel later only deactivates those pools, so they must be filled before any update or
 * draw touches them. Each frame, UpdateExtras runs the timer, ash, volcano and gun updates.
 * DrawExtraBackgroundLayer draws the background-layer objects, and DrawExtras draws the foreground
 * ash, the boulders and the clock. Losing buildings adds time, and a countdown below zero switches
 * to the game-complete screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;

namespace Torrinix
{
    public class Level4:Levels
    {
        /// <summary>
        /// Pool of foreground ash flakes, reused by toggling active; every loop over it repeats the
        /// fixed count 25.
        /// </summary>
        private clsAsh[] FallingAsh = new clsAsh[25];
        public Texture2D AshTexture;

        /// <summary>
        /// RestartLevel calls Setup again on the instance created by InitialiseVolcanoes rather
        /// than making a new one.
        /// </summary>
        private clsVolcano GiantVolcano = new clsVolcano();
        /// <summary>
        /// Positions are in the half-speed layer's coordinates and are converted by
        /// VolcanoLayerConvertToScreenPos only when drawn.
        /// </summary>
        private clsBouldersBasic[] BackBoulders = new clsBouldersBasic[10];
        private clsVolcanoAsh[] VolcanoAsh = new clsVolcanoAsh[20];

        public Texture2D Volcano;
        public Texture2D BouldersTexture;
        public Texture2D GunTexture;

        /// <summary>
        /// Seconds left to survive: starts at 240, counts down in DoLevelTimer, grows when
        /// buildings fall, and also sets the gun's firing odds.
        /// </summary>
        public float LevelTimeSecs;
        /// <summary>
        /// How many of the first five buildings were standing at the last check; DoLevelTimer
        /// compares against it to find new losses.
        /// </summary>
        private int BuildingsRemain;
        /// <summary>
        /// Column of the gun strip to draw: 0 is idle and 1 to 5 are firing frames.
        /// </summary>
        private int GunFrame;
        /// <summary>
        /// Milliseconds until the next gun roll; it may go negative between calls.
        /// </summary>
        private int GunNextAnim;

        public Level4()
            : base()
        {
        }

        public override void DrawExtraBackgroundLayer()
        {
            DrawVolcanoes();
            DrawGun();
        }

        public void InitialiseVolcanoes()
        {
            GiantVolcano = new clsVolcano();
            // FloorHeight must already be set, as LoadLevelContent does first; the top is placed
            // so the volcano's bottom sits 10 pixels below the floor line.
            GiantVolcano.Setup(new Vector2(0, FloorHeight - GiantVolcano.DestinationSize.Y + 10));

            for (int loop = 0; loop < 10; loop++)
            {
                BackBoulders[loop] = new clsBouldersBasic();
            }

            for (int loop = 0; loop < 20; loop++)
            {
                VolcanoAsh[loop] = new clsVolcanoAsh();
            }
        }
        /// <summary>
        /// Resets for a retry without reallocating: the pools filled by InitialiseAsh and
        /// InitialiseVolcanoes are only deactivated, so LoadLevelContent must have run first or
        /// these element accesses hit null entries.
        /// </summary>
        public override void RestartLevel()
        {
            base.RestartLevel();
            GiantVolcano.Setup(new Vector2(0, FloorHeight - GiantVolcano.DestinationSize.Y + 10));

            for (int loop = 0; loop < 10; loop++)
            {
                BackBoulders[loop].Enabled = false;
            }

            for (int loop = 0; loop < 20; loop++)
            {
                VolcanoAsh[loop].active = false;
            }
            for (int loop = 0; loop < 25; loop++)
            {
                FallingAsh[loop].active = false;
            }

            Global.SoundManager.ChangeBackgroundTrack("level4", Content);

            // Back to 240 s, shown as 4:00 on the clock.
            LevelTimeSecs = 240f;
            Rectangle destinationrect = new Rectangle();
            Rectangle gamewindow = Global.GameWindow;
            // The info pane is a full-width, 75-pixel strip along the bottom of the game window.
            destinationrect = new Rectangle(gamewindow.Left, Global.GameWindow.Bottom - 75, Global.GameWindow.Width, 75);
            // A new info manager is built on each restart, with the same five slices as
            // LoadLevelContent.
            Information = new clsInfoManager("Starbeam/Level4/informationpane", Content);
            Information.AddItem(new InfoItem(destinationrect, new Rectangle(0, 0, 1024, 75), destinationrect));
            Information.AddItem(new InfoItem(destinationrect, new Rectangle(0, 75, 1024, 75), destinationrect));
            Information.AddItem(new InfoItem(destinationrect, new Rectangle(0, 150, 1024, 75), destinationrect));
            Information.AddItem(new InfoItem(destinationrect, new Rectangle(0, 225, 1024, 75), destinationrect));
            Information.AddItem(new InfoItem(destinationrect, new Rectangle(0, 300, 1024, 75), destinationrect));
        }


        /// <summary>
        /// Maps a background-layer x to screen x, moving half as far as the camera. Example with
        /// MapWidth 5000 and a 1280-wide camera: at CameraWindow.Left 0, WindowCentre is 0, the
        /// else branch runs, and PosX 1000 returns 2500 - 2500 + 1000 = 1000. At Left 2000,
        /// WindowCentre is 1000 and ScreenX starts at 1500; 1500 + 1000 is not above 2500, so 1000
        /// - 1000 = 0 is returned, meaning 2000 pixels of camera travel moved it 1000.
        /// </summary>
        public int VolcanoLayerConvertToScreenPos(int PosX, int TextureWidth)
        {
            int MapCentre = (int)(MapWidth * 0.5);
            int WindowCentre = (int)(CameraWindow.Left * 0.5);
            int ScreenX = MapCentre - WindowCentre;

            // This branch is taken once the halved camera left edge plus the camera width passes
            // the map centre; TextureWidth is used only here.
            if (WindowCentre + CameraWindow.Width > MapCentre)
            {
                if (ScreenX + PosX + TextureWidth > MapCentre)
                {
                    ScreenX -= (MapCentre - PosX);
                }
                else
                {
                    ScreenX += PosX;
                }

            }
            else
            {
                if (ScreenX + PosX > MapCentre)
                {
                    ScreenX = ScreenX - MapCentre + PosX;
                }
                else
                {
                    ScreenX = (PosX - WindowCentre);
                }
        
            }

            return ScreenX;
        }

        /// <summary>
        /// Every 50 ms the gun rolls: with probability 1 in Timerval it shows a firing frame from 1
        /// to 5, otherwise it idles on frame 0.
        /// </summary>
        private void AnimateGun(int timems)
        {
            GunNextAnim -= timems;

            if (GunNextAnim < 0)
            {
                // Adding rather than resetting keeps the 50 ms cadence, but a call with more than
                // 50 ms elapsed still rolls only once.
                GunNextAnim += 50;
                int Timerval;
                // Firing grows more frequent as time runs down: 1 in 10 from 180 s up, 1 in 5 from
                // 60 s, and 1 in 3 below 60 s.
                if (LevelTimeSecs < 60)
                {
                    Timerval = 3;

                }
                else
                {
                    if (LevelTimeSecs < 180)
                    {
                        Timerval = 5;

                    }
                    else
                    {
                        Timerval = 10;
                    }
                }

                int random = Global.RandomSeed.Next(Timerval);
                if (random == 0)
                {
                    GunFrame = Global.RandomSeed.Next(5) + 1;
                }
                else
                {
                    GunFrame = 0;
                }
            }
        }

        private void DrawGun()
        {
            Rectangle sourcerect;
            Rectangle destinationrect;

            // The gun texture is a strip of 340-pixel square frames, one column per GunFrame,
            // drawn scaled to 380.
            sourcerect = new Rectangle(GunFrame * 340, 0, 340, 340);
            int Vx = VolcanoLayerConvertToScreenPos(1000, 380);

            // A top at FloorHeight - 360 puts the bottom of the 380-tall sprite 20 pixels below
            // the floor line.
            destinationrect = new Rectangle(Vx + GameWindow.Left, FloorHeight - 360 + GameWindow.Top, 380, 380);

            spriteBatch.Draw(GunTexture, destinationrect, sourcerect, Color.White);
        }

        /// <summary>
        /// Draws back boulders, then volcano ash, then the volcano, so the volcano covers anything
        /// drawn earlier where they overlap.
        /// </summary>
        public void DrawVolcanoes()
        {
            Rectangle sourcerect;
            Rectangle destinationrect;
            int Vx;

            for (int loop = 0; loop < 10; loop++)
            {
                if (BackBoulders[loop].Enabled)
                {
                    // Back boulders use row 1 (y 128) of the boulder texture, with one 128-pixel
                    // column per ImageIndex.
                    sourcerect = new Rectangle(128 * BackBoulders[loop].ImageIndex, 128, 128, 128);
                    Vx = VolcanoLayerConvertToScreenPos((int)BackBoulders[loop].Position.X, (int)BackBoulders[loop].Size.X);

                    destinationrect = new Rectangle((int)(Vx) + GameWindow.Left + BackBoulders[loop].OffsetX, (int)BackBoulders[loop].Position.Y + GameWindow.Top, (int)BackBoulders[loop].Size.X, (int)BackBoulders[loop].Size.Y);

                    // The origin is the source centre, so the destination's x and y act as the
                    // rotation point; Angle is converted from degrees.
                    spriteBatch.Draw(BouldersTexture, destinationrect, sourcerect,
                        Color.White, MathHelper.ToRadians(BackBoulders[loop].Angle), new Vector2(sourcerect.Width / 2, sourcerect.Height / 2), SpriteEffects.None, 0f);


                }
            }

            for (int loop = 0; loop < 20; loop++)
            {
                if (VolcanoAsh[loop].active)
                {
                    sourcerect = new Rectangle(VolcanoAsh[loop].Frame * 32, 0, 32, 32);



                    Vx = VolcanoLayerConvertToScreenPos((int)VolcanoAsh[loop].Position.X, VolcanoAsh[loop].Size);
                    // Size is in tenths of the 32-pixel frame: AnimateVolcanoes gives 3 to 5, so
                    // flakes draw at 9 to 16 pixels. The same Size is also passed as the width to
                    // the layer conversion.
                    destinationrect = new Rectangle((int)(Vx) + GameWindow.Left + VolcanoAsh[loop].OffsetX, (int)VolcanoAsh[loop].Position.Y + GameWindow.Top, (32 * VolcanoAsh[loop].Size / 10), (32 * VolcanoAsh[loop].Size / 10));
                    spriteBatch.Draw(AshTexture, destinationrect, sourcerect, Color.White);
                }
            }

            if (GiantVolcano.Enabled)
            {
                // Volcano frames sit side by side, with FrameNum choosing the column; the source
                // size is stretched to DestinationSize.
                sourcerect = new Rectangle((int)GiantVolcano.SourceSize.X * GiantVolcano.FrameNum, 0, (int)GiantVolcano.SourceSize.X, (int)GiantVolcano.SourceSize.Y);



                Vx = VolcanoLayerConvertToScreenPos((int)GiantVolcano.Position.X, (int)GiantVolcano.SourceSize.X);
                destinationrect = new Rectangle(Vx + GameWindow.Left, (int)GiantVolcano.Position.Y + GameWindow.Top, (int)GiantVolcano.DestinationSize.X, (int)GiantVolcano.DestinationSize.Y);

                spriteBatch.Draw(Volcano, destinationrect, sourcerect, Color.White);
            }
        }


        /// <summary>
        /// Draws the AI's boulders in screen coordinates, not through the half-speed layer. Falling
        /// ones come from row 0 of the texture, with the destination shifted back by half their
        /// size; building boulders come from row 1 at Position as given.
        /// </summary>
        private void DrawFallingBoulders()
        {

            // The fixed bounds 50 and 10 require the AI arrays to have at least that many entries.
            for (int loop = 0; loop < 50; loop++)
            {

                if (AI.FallingBoulders[loop].Enabled)
                {
                    Rectangle sourcerect = new Rectangle(AI.FallingBoulders[loop].ImageIndex * 128, 0, 128, 128);
                    Rectangle destinationrect = new Rectangle((int)AI.FallingBoulders[loop].Position.X - (int)(AI.FallingBoulders[loop].Size.X / 2),
                        (int)AI.FallingBoulders[loop].Position.Y - (int)(AI.FallingBoulders[loop].Size.Y / 2), (int)AI.FallingBoulders[loop].Size.X, (int)AI.FallingBoulders[loop].Size.Y);


                    DrawItem(sourcerect, BouldersTexture, destinationrect, AI.FallingBoulders[loop].Angle, sourcerect.Width / 2, sourcerect.Height / 2);






                }
            }

            for (int loop = 0; loop < 10; loop++)
            {

                if (AI.BuildingBoulders[loop].Enabled)
                {
                    Rectangle sourcerect = new Rectangle(AI.BuildingBoulders[loop].ImageIndex * 128, 128, 128, 128);
                    Rectangle destinationrect = new Rectangle((int)AI.BuildingBoulders[loop].Position.X,
                        (int)AI.BuildingBoulders[loop].Position.Y, (int)AI.BuildingBoulders[loop].Size.X, (int)AI.BuildingBoulders[loop].Size.Y);


                    DrawItem(sourcerect, BouldersTexture, destinationrect, AI.BuildingBoulders[loop].Angle, sourcerect.Width / 2, sourcerect.Height / 2);




                }
            }
        }

   
        /// <summary>
        /// Must run before RestartLevel, MoveAndGenerateAsh or DrawAsh, which all index the pool
        /// without null checks.
        /// </summary>
        public void InitialiseAsh()
        {
            for (int loop = 0; loop < 25; loop++)
            {
                FallingAsh[loop] = new clsAsh();
            }
        }

        /// <summary>
        /// At most one flake starts per call, because of the break, and then every active flake
        /// moves; when all 25 are active, nothing new starts.
        /// </summary>
        private void MoveAndGenerateAsh(int elapsedTime)
        {
            for (int loop = 0; loop < 25; loop++)
            {
                if (!FallingAsh[loop].active)
                {

                    FallingAsh[loop].SetupAsh(MapWidth, 0, Global.PlayerInfo.Position);
                    break;
                }
            }

            for (int loop = 0; loop < 25; loop++)
            {
                if (FallingAsh[loop].active)
                {
                    FallingAsh[loop].MoveAsh(elapsedTime);
                }
            }
        }

        private void DrawAsh()
        {
            Rectangle sourcerect;
            Rectangle destinationrect;

            for (int loop = 0; loop < 25; loop++)
            {
                if (FallingAsh[loop].active)
                {
                    // Foreground ash uses row 1 (y 32) of the ash texture, while volcano ash uses
                    // row 0.
                    sourcerect = new Rectangle(FallingAsh[loop].Frame * 32, 32, 32, 32);
                    // Position is used as screen space directly, unlike the volcano-layer ash.
                    destinationrect = new Rectangle((int)FallingAsh[loop].Position.X, (int)FallingAsh[loop].Position.Y, (32 * FallingAsh[loop].Size / 10), (32 * FallingAsh[loop].Size / 10));

                    DrawItem(sourcerect, AshTexture, destinationrect, 0, 0, 0);
                }
            }
        }

        public Level4(GraphicsDeviceManager GDM, SpriteBatch SB, ContentManager ContMan)
            : base()
        {
            // graphics, spriteBatch and Content are assigned before Initialize is called.
            graphics = GDM;
            spriteBatch = SB;
            Content = ContMan;
            Initialize();
        }

        public override void LastMinuteInitialisation()
        {
           // The bullet and player laser source rectangles are cut to the single pixel at (1, 0)
           // of their textures.
           Global.AI.BulletSourceRect = new Rectangle(1, 0, 1, 1);
           PlayerLaserRect = new Rectangle(1, 0, 1, 1);

        }

        /// <summary>
        /// MapWidth and FloorHeight are set before InitialiseVolcanoes, whose volcano placement
        /// reads FloorHeight.
        /// </summary>
        public override void LoadLevelContent()
        {
            Floor = Content.Load<Texture2D>("Starbeam/Level4/groundtile");
            Sky = Content.Load<Texture2D>("Starbeam/Level4/sky");
            Mountains = Content.Load<Texture2D>("Starbeam/Level4/mountains");
            BuildingTexture = Content.Load<Texture2D>("Starbeam/Level4/building");
            AshTexture = Content.Load<Texture2D>("Starbeam/Level4/ash");
            Projectile = Content.Load<Texture2D>("Starbeam/Level4/projectile");
            Volcano = Content.Load<Texture2D>("Starbeam/Level4/volcano");
            BouldersTexture = Content.Load<Texture2D>("Starbeam/Level4/boulders");
            LaserTexture = Content.Load<Texture2D>("Starbeam/Level4/laser");
            GunTexture = Content.Load<Texture2D>("Starbeam/Level4/gun");

            IntroScreen = new clsLevelInfo();
            IntroScreen.SetupGraphics(graphics, spriteBatch, Content, "Starbeam/Level4/briefingscreen");

            ShowingIntro = true;

            MapWidth = 5000;

            // 34 is the height of the lower floor strip drawn in DrawFloor, plus a 10-pixel
            // margin; a 720-tall camera gives 676.
            FloorHeight = CameraWindow.Height - 34 - 10;

            InitialiseAsh();
            InitialiseVolcanoes();
            Global.SoundManager.ChangeBackgroundTrack("level4", Content);
            DoStandardRounds = false;
            LevelTimeSecs = 240f;
            Rectangle destinationrect = new Rectangle();
            Rectangle gamewindow = Global.GameWindow;
            destinationrect = new Rectangle(gamewindow.Left, Global.GameWindow.Bottom - 75, Global.GameWindow.Width, 75);
            Information = new clsInfoManager("Starbeam/Level4/informationpane", Content);
            // Five 75-pixel rows of the info pane texture, from y 0 to y 300, each shown in the
            // same bottom strip.
            Information.AddItem(new InfoItem(destinationrect, new Rectangle(0, 0, 1024, 75), destinationrect));
            Information.AddItem(new InfoItem(destinationrect, new Rectangle(0, 75, 1024, 75), destinationrect));
            Information.AddItem(new InfoItem(destinationrect, new Rectangle(0, 150, 1024, 75), destinationrect));
            Information.AddItem(new InfoItem(destinationrect, new Rectangle(0, 225, 1024, 75), destinationrect));
            Information.AddItem(new InfoItem(destinationrect, new Rectangle(0, 300, 1024, 75), destinationrect));
           
        }

        public override void StartNextRound()
        {
            AI.InitialiseAI(0, 0, 200, 5, 0, 0, 0, 0,0, 0);
        }
        
        public override void GotoNextlevel()
        {
            // Switches to menu 2 and hands it a completion message and the score as text.
            Global.DisplayMenuIndex = 2;
            Global.GameEnd.SetGameOverDisplay("Play Test Complete Thankyou", "Level 4 Completed", Global.PlayerInfo.Score.ToString());
        }
        
        /// <summary>
        /// Centres the panel in the camera window, then scales by Resolution.Z and offsets by the
        /// GameWindow corner. The four text lines sit 25 pixels apart, starting 50 above the
        /// centre.
        /// </summary>
        public override void DrawRoundWindow()
        {
            Rectangle sourcerect = new Rectangle(0, 0, Global.TextureManager.Panel.Width, Global.TextureManager.Panel.Height);
            Rectangle destinationrect;

            int windowx = (int)(((CameraWindow.Width / 2) - (Global.TextureManager.Panel.Width / 2)) * Global.Resolution.Z + GameWindow.Left);
            int windowy = (int)(((CameraWindow.Height / 2) - (Global.TextureManager.Panel.Height / 2)) * Global.Resolution.Z + GameWindow.Top);
            destinationrect = new Rectangle(windowx, windowy, (int)((Global.TextureManager.Panel.Width) * Global.Resolution.Z), (int)((Global.TextureManager.Panel.Height) * Global.Resolution.Z));


            spriteBatch.Draw(Global.TextureManager.Panel, destinationrect, sourcerect, Color.White);

            Global.GameFont.DrawText(new Vector2((CameraWindow.Width / 2) * Global.Resolution.Z + GameWindow.Left,
                ((CameraWindow.Height / 2) - 50) * Global.Resolution.Z + GameWindow.Top), spriteBatch, "Level 4", 12, Color.Yellow, 1, 0);
            Global.GameFont.DrawText(new Vector2((CameraWindow.Width / 2) * Global.Resolution.Z + GameWindow.Left,
                ((CameraWindow.Height / 2) - 25) * Global.Resolution.Z + GameWindow.Top), spriteBatch, "Boreas", 12, Color.Yellow, 1, 0);
            Global.GameFont.DrawText(new Vector2((CameraWindow.Width / 2) * Global.Resolution.Z + GameWindow.Left,
                (CameraWindow.Height / 2) * Global.Resolution.Z + GameWindow.Top), spriteBatch, "Survive!", 12, Color.Yellow, 1, 0);
            Global.GameFont.DrawText(new Vector2((CameraWindow.Width / 2) * Global.Resolution.Z + GameWindow.Left,
               ((CameraWindow.Height / 2) + 25) * Global.Resolution.Z + GameWindow.Top), spriteBatch, "Score " + Global.PlayerInfo.Score.ToString(), 12, Color.Yellow, 1, 0);
        }

        public override void DrawFloor()
        {
            // Loop to draw the floor: it's too wide to fit all at once
            // find overshoot

            int FloorOvershoot = CameraWindow.Left;

            // Reduces a non-negative CameraWindow.Left modulo the tile width; for example, Left
            // 1500 with a 512-wide tile gives 988, then 476.
            for (int cloop = CameraWindow.Left; cloop >= Floor.Width; cloop -= Floor.Width)
            {
                FloorOvershoot -= Floor.Width;
            }



            Rectangle FloorRect = new Rectangle(0, 0, Floor.Width, 70);
            // Upper strip, source rows 0 to 69, shifted by only half the overshoot with factor
            // 0.5. Its y sits 34 + 35 scaled pixels above the bottom, just over the lower strip.
            DrawFloor(new Vector2((((GameWindow.Left) - FloorOvershoot / 2)), (float)(GameWindow.Height - ((34 + (FloorRect.Height * 0.5)) * Global.Resolution.Z)) + GameWindow.Top), GameWindow.Width + GameWindow.Left, 0.5f, FloorRect, Floor);
            FloorRect = new Rectangle(0, 70, Floor.Width, 34);
            // Lower strip, rows 70 to 103, shifted by the full overshoot and flush with the bottom
            // of the game window.
            DrawFloor(new Vector2(((GameWindow.Left) - FloorOvershoot), GameWindow.Height - (FloorRect.Height * Global.Resolution.Z) + GameWindow.Top), GameWindow.Width + GameWindow.Left, 1.0f, FloorRect, Floor);
        }

        public override void DrawExtras()
        {
            DrawAsh();
            DrawFallingBoulders();
            // The clock sits 100 pixels in from the bottom-right corner, with the seconds
            // truncated to whole numbers.
            Global.GameFont.DrawText(new Vector2(GameWindow.Right - 100, GameWindow.Bottom -100), spriteBatch, ConvertToTime((int)LevelTimeSecs), 16, Color.Red);
        }

        public override void UpdateExtras(int time)
        {
            // The timer runs first; when time is up it switches the display, but the other updates
            // still run this frame.
            DoLevelTimer(time);
            MoveAndGenerateAsh(time);
            AnimateVolcanoes(time);
            AnimateGun(time);
        }

        /// <summary>
        /// Advances the volcano, spawns into the pools while Erupting is 1, then moves every active
        /// back boulder and ash particle.
        /// </summary>
        public void AnimateVolcanoes(int timems)
        {
            GiantVolcano.Animate(timems, AI);

            if (GiantVolcano.Erupting==1)
            {
               
                // This loop only ever uses slot 0 of BackBoulders.
                for (int loop = 0; loop < 1; loop++)
                {
                    if (!BackBoulders[loop].Enabled)
                    {
                        Vector2 speed;
                        // x speed is -10 to 9 and y speed is -10 to -19, so the boulder starts
                        // upward.
                        speed = new Vector2(Global.RandomSeed.Next(20) - 10, -(Global.RandomSeed.Next(10) + 10));

                        int temp;
                        int FloatingPointConstant = 8; //so my integer math doesnt go out of wack
                        // Random.Next throws for a negative bound, so BoulderSpawnZone.Y must be
                        // at least 8.
                        temp = Global.RandomSeed.Next((int)GiantVolcano.BoulderSpawnZone.Y - FloatingPointConstant);


                        Vector2 pos = new Vector2(temp, GiantVolcano.BoulderStartY); //this is a relative position... doh!
                        BackBoulders[loop].CreateBoulder(speed, pos, 0.25f, (int)GiantVolcano.BoulderSpawnZone.X);
                        break;
                    }
                }

                // With no break here, every inactive ash slot is refilled in the same eruption
                // update.
                for (int loop = 0; loop < VolcanoAsh.Length; loop++)
                {
                    if (!VolcanoAsh[loop].active)
                    {
                        Vector2 speed;
                        speed = new Vector2(Global.RandomSeed.Next(20) - 10, -(Global.RandomSeed.Next(5) + 5));

                        int temp;
                        int FloatingPointConstant = 8; //so my integer math doesnt go out of wack
                        temp = Global.RandomSeed.Next((int)GiantVolcano.BoulderSpawnZone.Y - FloatingPointConstant);
                        // Ash size is 3 to 5, and y speed is -5 to -9.
                        VolcanoAsh[loop].SetupAsh(new Vector2(temp, GiantVolcano.BoulderStartY), speed, Global.RandomSeed.Next(3) + 3, (int)GiantVolcano.BoulderSpawnZone.X);
                       
                    }
                }
            }



            for (int loop = 0; loop < 10; loop++)
            {
                if (BackBoulders[loop].Enabled)
                {
                    // Both pools are bounded by half the map width, the same centre the layer
                    // conversion uses, and by FloorHeight.
                    BackBoulders[loop].MoveBoulder(FloorHeight, (int)(MapWidth * 0.5), timems);

                }
            }


            for (int loop = 0; loop < 20; loop++)
            {
                if (VolcanoAsh[loop].active)
                {
                    VolcanoAsh[loop].MoveAsh(timems, (int)(MapWidth * 0.5), FloorHeight);

                }
            }
        }

        
        /// <summary>
        /// Creates ten buildings but places only the first five, evenly spaced: with StartX 0 and
        /// MaxWidth 5000 the spacing is 1000, giving x = 500, 1500, 2500, 3500, 4500.
        /// </summary>
        public override void GenerateBuildings(int StartX, int MaxWidth, int Floor)
        {
            int Spacing;

            for (int loop = 0; loop < 10; loop++)
            {
                Global.Buildings[loop] = new Building(new Vector2(0f, 0f), BuildingTexture, new Vector2(400, 200), new Vector3(128, 100, 96));
            }
            Spacing = (MaxWidth - StartX) / 5;

            for (int loop = 0; loop < 5; loop++)
            {
                Global.Buildings[loop].Position.X = (loop * Spacing) + (Spacing / 2);
                // Places the bottom of each building on Floor.
                Global.Buildings[loop].Position.Y = Floor - Global.Buildings[loop].TextureSize.Y;
                Global.Buildings[loop].DamageFrame = 0;
                Global.Buildings[loop].Life = 150;
                Global.Buildings[loop].SetupAnimations(5, 100);

            }

            for (int loop = 5; loop < 10; loop++)
            {
                // Life -1 marks the spare five as not standing; DoLevelTimer only looks at the
                // first five.
                Global.Buildings[loop].Life = -1;
            }

            BuildingsRemain = 5;


        }

        ~Level4()
        {
            AshTexture = null;
            
          spriteBatch = null;
           graphics = null;
        }




        /// <summary>
        /// Adds time when buildings fall, counts down while RoundTimeOut is below 1, and keeps the
        /// saucer supply topped up.
        /// </summary>
        public void DoLevelTimer(int TimeMs)
        {
            int buildingsstillstanding = 0;

            for (int buildingloop = 0; buildingloop < 5; buildingloop++)
            {
                if (Global.Buildings[buildingloop].Life > 0)
                {
                    buildingsstillstanding++;
                }
            }

            // Each lost building adds an equal share of the time left: with 200 s left and 5
            // standing, losing one adds 200 / 5 = 40 s, giving 240. BuildingsRemain is above zero
            // whenever this branch runs, so it never divides by zero.
            if (buildingsstillstanding < BuildingsRemain)
            {
                float timepenalty = LevelTimeSecs / BuildingsRemain;
                LevelTimeSecs += ((BuildingsRemain - buildingsstillstanding) * timepenalty);
                
                BuildingsRemain = buildingsstillstanding;
            }


            if (RoundTimeOut < 1)
            {
                LevelTimeSecs -= (float)(TimeMs * 0.001f);

                // Below zero, the game-complete screen is reset and menu 9 is shown; returning
                // here skips the saucer top-up.
                if (LevelTimeSecs < 0)
                {
                    Global.GameCompleteScreen.Reset();
                    Global.DisplayMenuIndex = 9;
                    return;
                }

                int saucercount;
                int loop;
                saucercount = 0;
                for (loop = 0; loop < 50; loop++)
                {
                    if (AI.CloakedSaucers[loop].Life > 0)
                    {
                        saucercount++;
                    }
                }
                // Keeps at least two cloaked saucers alive or pending: 0 alive with 1 remaining
                // raises the remaining count to 2. The check never lowers it.
                if (saucercount + AI.RemainingCloakedSaucers < 2)
                {
                    AI.RemainingCloakedSaucers = 2 - saucercount;
                }
                saucercount = 0;
                for (loop = 0; loop < 50; loop++)
                {
                    if (AI.AdvancedFighterSaucers[loop].Life > 0)
                    {
                        saucercount++;
                    }
                }
                // The same floor of two applies to advanced fighters.
                if (saucercount + AI.RemainingAdvancedFighters < 2)
                {
                    AI.RemainingAdvancedFighters = 2 - saucercount;
                }

            }
        }

        /// <summary>
        /// Formats whole seconds as m:ss; for example, 125 gives 2:05 and 59 gives 0:59.
        /// </summary>
        private string ConvertToTime(int intSeconds)
        {
            int mins;
            mins = 0;
            while (intSeconds > 59)
            {
                mins++;
                intSeconds -= 60;
            }
            string seconds = intSeconds.ToString();
            if (seconds.Length == 1)
            {
                seconds = "0" + seconds;
            }
            return mins.ToString() + ":" + seconds;

        }
    }
}
