/*
 * Defines the first level as a subclass of Levels and fills in its per-level hooks. It loads its
 * textures, sound track, briefing screen and five information panes, lays out its buildings, and
 * picks AI settings for each of three rounds. It also draws its two-row scrolling floor and round
 * panel, and handles leaving the level. Every method works through fields and hooks of Levels and
 * through Global state. Leaving the level either builds a Level2 and resets the player, or in
 * trial mode sends control to a purchase or game-over menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Torrinix
{
    public class Level1 : Levels
    {
        public override void DrawRoundWindow()
        {
            // The whole panel texture is the source. The destination is the same size scaled by
            // Global.Resolution.Z, centred in the camera window, then shifted by the game window's
            // top-left corner.
            Rectangle Source = new Rectangle(0, 0, Global.TextureManager.Panel.Width, Global.TextureManager.Panel.Height);
            Rectangle Dest;
            // Integer halving happens before scaling. With a 1280-wide camera, a 400-wide panel, Z
            // = 1 and Left = 0, x = (640 - 200) * 1 + 0 = 440.
            int x = (int)((((CameraWindow.Width / 2) - (Global.TextureManager.Panel.Width / 2)) * Global.Resolution.Z) + GameWindow.Left);
            int y = (int)((((CameraWindow.Height / 2) - (Global.TextureManager.Panel.Height / 2)) * Global.Resolution.Z) + GameWindow.Top);
                Dest = new Rectangle(x,
                    y,
                    (int)(Global.TextureManager.Panel.Width * Global.Resolution.Z),
                    (int)(Global.TextureManager.Panel.Height * Global.Resolution.Z));

            spriteBatch.Draw(Global.TextureManager.Panel, Dest, Source, Color.White);

            // The four text lines share the camera's horizontal centre. They sit 50 and 25 units
            // above the vertical centre, at it, and 25 below it, with each offset scaled by Z like
            // the panel.
            Global.GameFont.DrawText(new Vector2((CameraWindow.Width / 2) * Global.Resolution.Z + GameWindow.Left, ((CameraWindow.Height / 2) - 50) * Global.Resolution.Z + GameWindow.Top), spriteBatch, "Level 1", 12, Color.Yellow, 1, 0);
            Global.GameFont.DrawText(new Vector2((CameraWindow.Width / 2) * Global.Resolution.Z + GameWindow.Left, ((CameraWindow.Height / 2) - 25) * Global.Resolution.Z + GameWindow.Top), spriteBatch, "Eris", 12, Color.Yellow, 1, 0);
            // Round is zero-based, so the first round reads as Round 1.
            Global.GameFont.DrawText(new Vector2((CameraWindow.Width / 2) * Global.Resolution.Z + GameWindow.Left, (CameraWindow.Height / 2) * Global.Resolution.Z + GameWindow.Top), spriteBatch, "Round " + ((Round + 1).ToString()), 12, Color.Yellow, 1, 0);
            Global.GameFont.DrawText(new Vector2((CameraWindow.Width / 2) * Global.Resolution.Z + GameWindow.Left, ((CameraWindow.Height / 2) + 25) * Global.Resolution.Z + GameWindow.Top), spriteBatch, "Score " + Global.PlayerInfo.Score.ToString(), 12, Color.Yellow, 1, 0);

        }

        public override void LastMinuteInitialisation()
        {
            // Enemy bullets use the single pixel at (0, 0) as their source rectangle; Level2 picks
            // (2, 0) instead.
            Global.AI.BulletSourceRect = new Rectangle(0, 0, 1, 1);
        }

        public override void GenerateBuildings(int StartX, int MaxWidth, int Floor)
        {
            // Every one of the ten slots in Global.Buildings gets a fresh Building with this
            // level's texture and sizes, replacing any from an earlier call.
            for (int i = 0; i < 10; i++)
            {
                Global.Buildings[i] = new Building(new Vector2(0, 0), BuildingTexture, new Vector2(256, 128), new Vector3(47, 128, 78));
            }

            // The span is split into five equal cells, and each of the first five buildings is
            // placed at a cell centre. StartX 0 and MaxWidth 5000 give delta 1000 and X values
            // 500, 1500, 2500, 3500 and 4500.
            int delta = ((MaxWidth - StartX) / 5);
            for (int i = 0; i < 5; i++)
            {
                Global.Buildings[i].Position.X = (i * delta) + (delta / 2);
                // Subtracting the texture height stands the building on the Floor line passed in;
                // that parameter shadows the texture field of the same name.
                Global.Buildings[i].Position.Y = Floor - Global.Buildings[i].TextureSize.Y;
                Global.Buildings[i].DamageFrame = 0;
                Global.Buildings[i].Life = 150;
            }

            // Slots five to nine keep position (0, 0) and get Life -1 instead of 150.
            for (int i = 5; i < 10; i++)
            {
                Global.Buildings[i].Life = -1;
            }
        }

        public override void LoadLevelContent()
        {
            Floor = Content.Load<Texture2D>("Starbeam/Level1/groundtile");
            Sky = Content.Load<Texture2D>("Starbeam/Level1/sky");
            Mountains = Content.Load<Texture2D>("Starbeam/Level1/mountains");
            BuildingTexture = Content.Load<Texture2D>("Starbeam/Level1/building");
            this.Projectile = Content.Load<Texture2D>("Starbeam/Level1/projectile");
            LaserTexture = Content.Load<Texture2D>("Starbeam/Level1/laser");

            // ShowingIntro is raised together with creating the briefing screen.
            IntroScreen = new clsLevelInfo();
            IntroScreen.SetupGraphics(graphics, spriteBatch, Content, "Starbeam/Level1/briefingscreen");
            ShowingIntro = true;
            MapWidth = 5000;
            // FloorHeight sits 64 plus 10 units above the camera bottom.
            FloorHeight = CameraWindow.Height - 64 - 10;

            Global.SoundManager.ChangeBackgroundTrack("level1",Content);
            DoStandardRounds = true;

            // Every information item uses the same strip along the bottom 75 pixels of the game
            // window. The five items differ only in which 1024 by 75 band of the pane texture they
            // show, at source rows 0, 75, 150, 225 and 300.
            Rectangle rect = new Rectangle(Global.GameWindow.Left, Global.GameWindow.Bottom - 75, Global.GameWindow.Width, 75);
            Information = new clsInfoManager("Starbeam/Level1/informationpane", Content);
            Information.AddItem(new InfoItem(rect, new Rectangle(0, 0, 1024, 75), rect));
            Information.AddItem(new InfoItem(rect, new Rectangle(0, 75, 1024, 75), rect));
            Information.AddItem(new InfoItem(rect, new Rectangle(0, 150, 1024, 75), rect));
            Information.AddItem(new InfoItem(rect, new Rectangle(0, 225, 1024, 75), rect));
            Information.AddItem(new InfoItem(rect, new Rectangle(0, 300, 1024, 75), rect));
        }

        public override void StartNextRound()
        {
            // Only rounds 0 to 2 are handled, and any other Round value leaves the AI as it was.
            // Between rounds only the second argument grows (20, 25, 30), and the sixth becomes 2
            // in the last round.
            switch (Round)
            {
                case 0:
                    AI.InitialiseAI(10, 20, 200, 5, 3, 0, 0, 1, 0, 0);
                    break;
                case 1:
                    AI.InitialiseAI(10, 25, 200, 5, 3, 0, 0, 1, 0, 0);
                    break;
                case 2:
                    AI.InitialiseAI(10, 30, 200, 5, 3, 2, 0, 1, 0, 0);
                    break;
            }
        }

        public override void GotoNextlevel()
        {
            // In the full game a Level2 is built, which runs its own Initialize() from its
            // constructor. The player's position, motion, life, bombs, direction and bomb delay
            // are then reset, and LevelLoaded becomes 2.
            if (!Purchasing.TrialController.IsTrialMode)
            {
                Global.DisplayMenuIndex = 12;

                Global.LevelTwo = new Level2(this.graphics, this.spriteBatch, this.Content);
                Global.PlayerInfo.Position.X = 0;
                Global.PlayerInfo.Position.Y = 0;
                Global.PlayerInfo.Life = 100;
                Global.PlayerInfo.QuantumBombs = 3;
                Global.PlayerInfo.Direction = 1;
                Global.PlayerInfo.Motion.X = 0;
                Global.PlayerInfo.Motion.Y = 0;
                Global.LevelLoaded = 2;
                Global.PlayerInfo.QuantumBombDelay = 2000;

                
            }
            else
            {
                // In trial mode the outcome depends on Global.IsLiveAccount for the current
                // controller. A true value resets the purchase screen and opens it with
                // ContinueOnPurchase set; otherwise a game-over display titled Trial Mode is shown
                // with the score.
                if (Global.IsLiveAccount[(int)Global.Controller])
                {
                    
                    Global.PurchaseScreen.Reset();
                    Global.PurchaseScreen.ContinueOnPurchase = true;
                    Global.DisplayMenuIndex = 10;
                }
                else
                {
                    Global.GameEnd.SetGameOverDisplay("Trial Mode", "Trial Mode Has Been Completed", Global.PlayerInfo.Score.ToString());
                    Global.DisplayMenuIndex = 2;
                }
            }
        }

        public override void DrawFloor()
        {
            Rectangle New;
            // The loop subtracts one tile width for each whole tile in CameraWindow.Left. For a
            // non-negative Left, Delta ends as Left modulo the tile width plus 640: Left 1000 with
            // 256-wide tiles runs three times and leaves 1640 - 768 = 872.
            int Delta = CameraWindow.Left + 640;
            for (int i = CameraWindow.Left; i >= Floor.Width; i -= Floor.Width)
            {
                Delta -= Floor.Width;
            }
            New = new Rectangle(0, 0, Floor.Width, 32);

            // The back row uses the top 32-pixel band of the tile and sits one and a half bands
            // above the bottom. It scrolls by half of Delta, so it moves half as fast as the front
            // row. The front row uses the band starting at 32 and sits flush with the bottom.
            DrawFloor(new Vector2(GameWindow.Left - (Delta / 2), (float)(GameWindow.Height - (New.Height + (New.Height * 0.5)) * Global.Resolution.Z) + GameWindow.Top), GameWindow.Width + GameWindow.Left, 0.5f, New, Floor);
            New = new Rectangle(0, 32, Floor.Width, 32);
            DrawFloor(new Vector2(GameWindow.Left - Delta, GameWindow.Height - (New.Height * Global.Resolution.Z) + GameWindow.Top), GameWindow.Width + GameWindow.Left, 1.0f, New, Floor);
        }

        /// <summary>
        /// Stores the graphics device manager, sprite batch and content manager before calling
        /// Initialize(). The parameterless constructor stores nothing and does not call
        /// Initialize().
        /// </summary>
        public Level1(GraphicsDeviceManager GDM, SpriteBatch SB, ContentManager ContMan)
        {
            graphics = GDM;
            spriteBatch = SB;
            Content = ContMan;
            Initialize();
        }

        public Level1()
        {
        }

        ~Level1()
        {
        }
        
    }
}
