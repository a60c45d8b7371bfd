/*
 * Defines the second level as a subclass of Levels with the same hooks as the first. It loads its
 * textures, track and two information panes, lays out animated buildings, picks AI settings for
 * three rounds, draws its floor and round panel, and moves on to Level3. Restarting runs the base
 * restart and then rebuilds the background track and information panes. Loading the level also
 * sets Global.Continues to 3. Moving on has no trial-mode branch.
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
    public class Level2 : Levels
    {
        public override void RestartLevel()
        {
            // base.RestartLevel() runs first, and the track and panes below are written after it
            // returns.
            base.RestartLevel();
            
            Global.SoundManager.ChangeBackgroundTrack("level2", Content);
            // Both items share the bottom 75-pixel strip of the game window and show the first two
            // 75-pixel bands of the pane texture, matching LoadLevelContent.
            Rectangle rect = new Rectangle(Global.GameWindow.Left, Global.GameWindow.Bottom - 75, Global.GameWindow.Width, 75);
            Information = new clsInfoManager("Starbeam/Level2/informationpane", Content);
            Information.AddItem(new InfoItem(rect, new Rectangle(0, 0, 1024, 75), rect));
            Information.AddItem(new InfoItem(rect, new Rectangle(0, 75, 1024, 75), rect));
        }

        public Level2()
        {
        }
        
        public Level2(GraphicsDeviceManager GDM, SpriteBatch SB, ContentManager ContMan)
        {
            graphics = GDM;
            spriteBatch = SB;
            Content = ContMan;
            Initialize();
        }

        public override void LastMinuteInitialisation()
        {
            // Enemy bullets and the player's laser both use the single pixel at (2, 0) as their
            // source rectangle.
            Global.AI.BulletSourceRect = new Rectangle(2, 0, 1, 1);

            this.PlayerLaserRect = new Rectangle(2, 0, 1, 1);
        }

        public override void LoadLevelContent()
        {
            Floor = Content.Load<Texture2D>("Starbeam/Level2/groundtile");
            Sky = Content.Load<Texture2D>("Starbeam/Level2/sky");
            Mountains = Content.Load<Texture2D>("Starbeam/Level2/hills");
            BuildingTexture = Content.Load<Texture2D>("Starbeam/Level2/building");
            this.Projectile = Content.Load<Texture2D>("Starbeam/Level2/projectile");
            LaserTexture = Content.Load<Texture2D>("Starbeam/Level2/laser");

            IntroScreen = new clsLevelInfo();
            IntroScreen.SetupGraphics(graphics, spriteBatch, Content, "Starbeam/Level2/briefingscreen");
            ShowingIntro = true;
            Global.SoundManager.ChangeBackgroundTrack("level2", Content);
            MapWidth = 5000;
            // The floor line is 34 plus 10 units above the camera bottom; 34 is also the height of
            // the front floor band in DrawFloor.
            FloorHeight = CameraWindow.Height - 34 - 10;
            DoStandardRounds = true;
            // Continues is reset to 3 each time this level's content loads.
            Global.Continues = 3;

            Rectangle rect = new Rectangle(Global.GameWindow.Left, Global.GameWindow.Bottom - 75, Global.GameWindow.Width, 75); 
            Information = new clsInfoManager("Starbeam/Level2/informationpane", Content);
            Information.AddItem(new InfoItem(rect, new Rectangle(0, 0, 1024, 75), rect));
            Information.AddItem(new InfoItem(rect, new Rectangle(0, 75, 1024, 75), rect));
            
        }

        public override void StartNextRound()
        {
            // Only rounds 0 to 2 are handled, and other values leave the AI unchanged. Here the
            // second argument falls (20, 15, 10), while the sixth (3, 4, 5) and ninth (5, 10, 15)
            // rise.
            switch (Round)
            {
                case 0:
                    AI.InitialiseAI(10, 20, 200, 5, 2, 3, 0, 1, 5, 0);
                    break;
                case 1:
                    AI.InitialiseAI(10, 15, 200, 5, 2, 4, 0, 1, 10, 0);
                    break;
                case 2:
                    AI.InitialiseAI(10, 10, 200, 5, 2, 5, 0, 1, 15, 0);
                    break;
            }
        }

        /// <summary>
        /// Goes to the next level if possible, can't determine whether it should in this class as it depends on the subclass of levels
        /// </summary>
        public override void GotoNextlevel()
        {
            // Unlike Level1 there is no trial check here. A Level3 is always built and the player
            // reset before LevelLoaded becomes 3.
            Global.DisplayMenuIndex = 13;

            Global.LevelThree = new Level3(this.graphics, this.spriteBatch, this.Content);
            Global.PlayerInfo.Position.X = 0;
            Global.PlayerInfo.Position.Y = 0;
            Global.PlayerInfo.Motion.X = 0;
            Global.PlayerInfo.Motion.Y = 0;
            Global.PlayerInfo.Life = 100;
            Global.PlayerInfo.QuantumBombs = 3;
            Global.PlayerInfo.Direction = 1;
            Global.LevelLoaded = 3;
            Global.PlayerInfo.QuantumBombDelay = 2000;
        }

        public override void DrawRoundWindow()
        {
            Rectangle Source = new Rectangle(0, 0, Global.TextureManager.Panel.Width, Global.TextureManager.Panel.Height);
            Rectangle Dest;
            // The panel is centred exactly as in Level1: integer halves of the camera and panel
            // sizes, scaled by Z and offset by the game window corner.
            int x = (int)((((CameraWindow.Width / 2) - (Global.TextureManager.Panel.Width / 2)) * Global.Resolution.Z) + GameWindow.Left);
            int y = (int)((((CameraWindow.Height / 2) - (Global.TextureManager.Panel.Height / 2)) * Global.Resolution.Z) + GameWindow.Top);
            Dest = new Rectangle(x,
                y,
                (int)(Global.TextureManager.Panel.Width * Global.Resolution.Z),
                (int)(Global.TextureManager.Panel.Height * Global.Resolution.Z));

            spriteBatch.Draw(Global.TextureManager.Panel, Dest, Source, Color.White);

            Global.GameFont.DrawText(new Vector2((CameraWindow.Width / 2) * Global.Resolution.Z + GameWindow.Left, ((CameraWindow.Height / 2) - 50) * Global.Resolution.Z + GameWindow.Top), spriteBatch, "Level 2", 12, Color.Yellow, 1, 0);
            Global.GameFont.DrawText(new Vector2((CameraWindow.Width / 2) * Global.Resolution.Z + GameWindow.Left, ((CameraWindow.Height / 2) - 25) * Global.Resolution.Z + GameWindow.Top), spriteBatch, "Amun", 12, Color.Yellow, 1, 0);
            // Round is shown one-based, below the level and name lines.
            Global.GameFont.DrawText(new Vector2((CameraWindow.Width / 2) * Global.Resolution.Z + GameWindow.Left, (CameraWindow.Height / 2)  * Global.Resolution.Z + GameWindow.Top), spriteBatch, "Round " + ((Round + 1).ToString()), 12, Color.Yellow, 1, 0);
            Global.GameFont.DrawText(new Vector2((CameraWindow.Width / 2) * Global.Resolution.Z + GameWindow.Left, ((CameraWindow.Height / 2) + 25) * Global.Resolution.Z + GameWindow.Top), spriteBatch, "Score " + Global.PlayerInfo.Score.ToString(), 12, Color.Yellow, 1, 0);
        }

        public override void DrawFloor()
        {
            // As in Level1, for a non-negative Left, Delta becomes CameraWindow.Left modulo the
            // tile width plus 640.
            int Delta = CameraWindow.Left + 640;
            for (int i = CameraWindow.Left;i >= Floor.Width;i-=Floor.Width)
            {
                Delta-=Floor.Width;
            }
            // The back row draws the 70-pixel band at the top of the tile with half the scroll
            // offset. It is placed 34 + 35 units above the bottom, so it sits over the 34-high
            // front row.
            Rectangle New = new Rectangle(0, 0, Floor.Width, 70);
            
            DrawFloor(new Vector2(GameWindow.Left - (Delta / 2), (float)(GameWindow.Height - (34 + (New.Height * 0.5)) * Global.Resolution.Z) + GameWindow.Top), GameWindow.Width + GameWindow.Left, 0.5f, New, Floor);
            // The front row takes the 34-pixel band starting at row 71 and sits flush with the
            // bottom, so tile row 70 is drawn by neither row.
            New = new Rectangle(0, 71, Floor.Width, 34);
            DrawFloor(new Vector2(GameWindow.Left - Delta, GameWindow.Height - (New.Height * Global.Resolution.Z) + GameWindow.Top), GameWindow.Width + GameWindow.Left, 1.0f, New, Floor);
        }

        public override void GenerateBuildings(int StartX, int MaxWidth, int Floor)
        {
            for (int i = 0; i < 10; i++)
            {
                // All ten slots are replaced with buildings that use this level's texture and a
                // 400 by 200 size vector.
                Global.Buildings[i] = new Building(new Vector2(0, 0), BuildingTexture, new Vector2(400, 200), new Vector3(17, 120, 150));
            }

            // Spacing uses the same five cells as Level1: a span of 5000 gives X centres 1000
            // apart, from 500 to 4500.
            int delta = ((MaxWidth - StartX) / 5);
            for (int i = 0; i < 5; i++)
            {
                Global.Buildings[i].Position.X = (i * delta) + (delta / 2);
                Global.Buildings[i].Position.Y = Floor - Global.Buildings[i].TextureSize.Y;
                Global.Buildings[i].DamageFrame = 0;
                Global.Buildings[i].Life = 150;
                // Only the five placed buildings get SetupAnimations(5, 75); the other slots skip
                // it.
                Global.Buildings[i].SetupAnimations(5, 75);
            }

            // Slots five to nine stay at the origin with Life -1.
            for (int i = 5; i < 10; i++)
            {
                Global.Buildings[i].Life = -1;
            }
        }

        ~Level2()
        {
        }
    }
}
