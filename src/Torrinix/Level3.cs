/*
 * Level3 fills in the hooks of the shared Levels base for the third stage. LoadLevelContent loads
 * its textures, briefing screen, music and a three-pane help panel, and places ten steam jets
 * along a 5000-wide map. The jets are animated and checked for damage in UpdateExtras and drawn
 * through DrawExtras, and RestartLevel puts them back at their starting values. StartNextRound
 * sets up the AI for three rounds, and GotoNextlevel resets the player and builds Level4.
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
    public class Level3: Levels
    {
        /// <summary>
        /// All loops in this class use a fixed count of 10, so the array size and those loops must
        /// change together. The entries stay null until InitialiseSteamJets runs, so updating or
        /// drawing before LoadLevelContent would throw.
        /// </summary>
        SteamJet[] SteamJets = new SteamJet[10];
        /// <summary>
        /// This constructor leaves graphics, spriteBatch and Content unset.
        /// </summary>
        public Level3()
        {
        }

        /// <summary>
        /// Each jet gets the same 64 by 341 source frame size and is then placed 543 above the
        /// bottom of the camera window at its own x position.
        /// </summary>
        public void InitialiseSteamJets()
        {
            for (int i = 0; i < 10; i++)
            {
                SteamJets[i] = new SteamJet();
                SteamJets[i].SetGraphics(new Rectangle(0, 0, 64, 341), 2);
            }

            // RestartLevel repeats these same ten positions and arguments, so moving or retuning a
            // jet means editing both places.
            SteamJets[0].Initialise(new Vector2(200, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[1].Initialise(new Vector2(900, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[2].Initialise(new Vector2(1400, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[3].Initialise(new Vector2(2000, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[4].Initialise(new Vector2(2400, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[5].Initialise(new Vector2(3000, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[6].Initialise(new Vector2(3300, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[7].Initialise(new Vector2(3900, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[8].Initialise(new Vector2(4300, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[9].Initialise(new Vector2(4900, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
        }

        /// <summary>
        /// The devices and content manager are stored before Initialize is called, so that call
        /// runs with them already set.
        /// </summary>
        public Level3(GraphicsDeviceManager GDM, SpriteBatch SB, ContentManager ContMan)
        {
            graphics = GDM;
            spriteBatch = SB;

            Content = ContMan;

            Initialize();

        }

        public override void LastMinuteInitialisation()
        {
            // The enemy bullet and the player laser both draw from the same 1 by 1 region of their
            // textures.
            Global.AI.BulletSourceRect = new Rectangle(9, 0, 1, 1);
            PlayerLaserRect = new Rectangle(9, 0, 1, 1);
        }

        public override void LoadLevelContent()
        {
            Floor = Content.Load<Texture2D>("Starbeam/Level3/groundtile");
            Sky = Content.Load<Texture2D>("Starbeam/Level3/sky");
            Mountains = Content.Load<Texture2D>("Starbeam/Level3/mountains");
            BuildingTexture = Content.Load<Texture2D>("Starbeam/Level3/building");
            Projectile = Content.Load<Texture2D>("Starbeam/Level3/projectile");
            LaserTexture = Content.Load<Texture2D>("Starbeam/Level3/laser");

            IntroScreen = new clsLevelInfo();
            IntroScreen.SetupGraphics(graphics, spriteBatch, Content, "Starbeam/Level3/briefingscreen");
            ShowingIntro = true;

            // At 5000 wide, the map leaves the last jet (x = 4900) 100 inside the right edge. The
            // floor is 44 above the camera bottom, and 34 of that matches the front floor strip
            // drawn in DrawFloor.
            MapWidth = 5000;
            FloorHeight = CameraWindow.Height - 34 - 10;

            // The jets are placed here, after MapWidth and FloorHeight are set, because their y
            // positions depend on CameraWindow.
            InitialiseSteamJets();

            Global.SoundManager.ChangeBackgroundTrack("level3", Content);

            DoStandardRounds = true;

            //Information Panel
            Rectangle ScreenArea = new Rectangle(Global.GameWindow.Left,Global.GameWindow.Bottom - 75, Global.GameWindow.Width, 75);

            Information = new clsInfoManager("Starbeam/Level3/informationpane", Content);
            // The three panes sit stacked in the informationpane texture at y 0, 75 and 150, each
            // 1024 by 75. Each is drawn into the 75-high strip along the bottom of the game
            // window.
            Information.AddItem(new InfoItem(ScreenArea, new Rectangle(0, 0, 1024, 75), ScreenArea));
            Information.AddItem(new InfoItem(ScreenArea, new Rectangle(0, 75, 1024, 75), ScreenArea));
            Information.AddItem(new InfoItem(ScreenArea, new Rectangle(0, 150, 1024, 75), ScreenArea));
        }

        /// <summary>
        /// Only rounds 0, 1 and 2 do anything here. From round 0 to round 2, the second argument
        /// goes 5, 5, 0, the sixth goes 3, 4, 5 and the tenth goes 0, 5, 10.
        /// </summary>
        public override void StartNextRound()
        {
            switch (Round)
            {
                case 0:
                    AI.InitialiseAI(10, 5, 200, 5, 2, 3, 0, 1, 15, 0);
                    break;

                case 1:
                    AI.InitialiseAI(10, 5, 200, 5, 2, 4, 0, 1, 15, 5);
                    break;

                case 2:
                    AI.InitialiseAI(10, 0, 200, 5, 2, 5, 0, 1, 15, 10);
                    break;
            }
        }

        /// <summary>
        /// The base restart runs first, and then the jets, music and help panel are set back to
        /// their starting state. Building a new clsInfoManager drops whatever state the old panel
        /// held.
        /// </summary>
        public override void RestartLevel()
        {
            base.RestartLevel();
            SteamJets[0].Initialise(new Vector2(200, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[1].Initialise(new Vector2(900, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[2].Initialise(new Vector2(1400, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[3].Initialise(new Vector2(2000, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[4].Initialise(new Vector2(2400, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[5].Initialise(new Vector2(3000, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[6].Initialise(new Vector2(3300, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[7].Initialise(new Vector2(3900, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[8].Initialise(new Vector2(4300, CameraWindow.Bottom - 543), 10000, 250, 750, 96);
            SteamJets[9].Initialise(new Vector2(4900, CameraWindow.Bottom - 543), 10000, 250, 750, 96);

            Global.SoundManager.ChangeBackgroundTrack("level3", Content);

            //Information Panel
            Rectangle ScreenArea = new Rectangle(Global.GameWindow.Left, Global.GameWindow.Bottom - 75, Global.GameWindow.Width, 75);

            // The help panel is rebuilt here with the three panes added in LoadLevelContent.
            Information = new clsInfoManager("Starbeam/Level3/informationpane", Content);
            Information.AddItem(new InfoItem(ScreenArea, new Rectangle(0, 0, 1024, 75), ScreenArea));
            Information.AddItem(new InfoItem(ScreenArea, new Rectangle(0, 75, 1024, 75), ScreenArea));
            Information.AddItem(new InfoItem(ScreenArea, new Rectangle(0, 150, 1024, 75), ScreenArea));
        }

        /// <summary>
        /// Score is not touched here, so it carries into Level4, while position, motion, life,
        /// bombs, direction and bomb delay are reset.
        /// </summary>
        public override void GotoNextlevel()
        {
            Global.DisplayMenuIndex = 14;
            Global.LevelFour = new Level4(graphics, spriteBatch, Content);
            Global.PlayerInfo.Position.X = 0;
            Global.PlayerInfo.Position.Y = 0;
            Global.PlayerInfo.Motion.X = 0;
            Global.PlayerInfo.Motion.Y = 0;
            Global.PlayerInfo.Life = 100;
            Global.PlayerInfo.QuantumBombs = 3;
            Global.PlayerInfo.Direction = 1;
            Global.LevelLoaded = 4;

            Global.PlayerInfo.QuantumBombDelay = 2000;
        }

        public override void DrawRoundWindow()
        {
            Rectangle SourceArea = new Rectangle(0, 0, Global.TextureManager.Panel.Width, Global.TextureManager.Panel.Height);
            Rectangle DestinationArea;

            // This centres the panel in the camera window and then scales by Resolution.Z. For
            // example, a camera width of 1024 and a panel width of 400 give 512 - 200 = 312, so
            // with Z = 1 and GameWindow.Left = 0 the panel starts at x 312. The halves use integer
            // division.
            int DisplayX = (int)(((CameraWindow.Width / 2) - (Global.TextureManager.Panel.Width / 2)) * Global.Resolution.Z + GameWindow.Left);
            int DisplayY = (int)(((CameraWindow.Height / 2) - (Global.TextureManager.Panel.Height / 2)) * Global.Resolution.Z + GameWindow.Top);
            
            DestinationArea = new Rectangle(DisplayX,
                DisplayY, 
                (int)(Global.TextureManager.Panel.Width * Global.Resolution.Z),
                (int)(Global.TextureManager.Panel.Height * Global.Resolution.Z));

            // The four text lines below are drawn at the horizontal centre, at 50, 25, 0 and -25
            // above the vertical centre. The round number is shown counting from 1.
            spriteBatch.Draw(Global.TextureManager.Panel, DestinationArea, SourceArea, Color.White);

            //Text for the round
            //Level
            Global.GameFont.DrawText(new Vector2((CameraWindow.Width / 2) * Global.Resolution.Z + GameWindow.Left, 
                ((CameraWindow.Height / 2) - 50) * Global.Resolution.Z + GameWindow.Top), spriteBatch, "Level 3", 12, Color.Yellow, 1, 0);

            //And alien name
            Global.GameFont.DrawText(new Vector2((CameraWindow.Width / 2) * Global.Resolution.Z + GameWindow.Left,
                ((CameraWindow.Height / 2) - 25) * Global.Resolution.Z + GameWindow.Top), spriteBatch, "Helios", 12, Color.Yellow, 1, 0);

            //Round count
            Global.GameFont.DrawText(new Vector2((CameraWindow.Width / 2)* Global.Resolution.Z + GameWindow.Left, 
                (CameraWindow.Height / 2) * Global.Resolution.Z + GameWindow.Top), spriteBatch, "Round " + (Round + 1), 12, Color.Yellow, 1, 0);

            // The score line sits 25 below the centre, just under the round count.
            Global.GameFont.DrawText(new Vector2((CameraWindow.Width / 2) * Global.Resolution.Z + GameWindow.Left, 
                ((CameraWindow.Height / 2) + 25) * Global.Resolution.Z + GameWindow.Top), spriteBatch, "Score " + Global.PlayerInfo.Score.ToString(), 12, Color.Yellow, 1, 0);
            
        }

        public override void DrawFloor()
        {
            int Offset;
            int i;
            Rectangle SourceArea;

            // The loop reduces Offset to CameraWindow.Left modulo Floor.Width by repeated
            // subtraction. For example, with Left = 1300 and a width of 512, Offset = 1300 - 512 -
            // 512 = 276. If Left is below the width, including negative values, the loop never
            // runs and Offset stays at Left.
            Offset = CameraWindow.Left;
            
            i = CameraWindow.Left;
            //Substract Floor.Width for each section, so that we are left with the offset as the remainder.
            while (i >= Floor.Width)
            {
                Offset = Offset - Floor.Width;
                i = i - Floor.Width;
            }

            // Rows 0 to 69 of the ground tile are drawn at half scale and shifted by only half the
            // offset, so this band scrolls at half speed. It sits just above the 34-high front
            // strip.
            SourceArea = new Rectangle(0, 0, Floor.Width, 70);
            DrawFloor(new Vector2(GameWindow.Left - (Offset/2),
                (float)(GameWindow.Height - (34 + SourceArea.Height * 0.5)* Global.Resolution.Z) + GameWindow.Top),
                GameWindow.Width + GameWindow.Left, 0.5f, SourceArea,Floor);

            // Rows 70 to 103 form the front strip, drawn at full scale, shifted by the full offset
            // and placed flush with the bottom of the game window.
            SourceArea = new Rectangle(0, 70, Floor.Width, 34);
            DrawFloor(new Vector2(GameWindow.Left - Offset,
                GameWindow.Height - SourceArea.Height * Global.Resolution.Z + GameWindow.Top),
                GameWindow.Width + GameWindow.Left, 1f, SourceArea, Floor);
        }

        public override void DrawExtras()
        {
            DrawSteamJets();
        }

        /// <summary>
        /// Jets that are not Enabled are neither animated nor checked for damage. Animate is given
        /// MapWidth along with the elapsed time.
        /// </summary>
        public override void UpdateExtras(int time)
        {
            for (int j = 0; j < 10; j++)
            {
                if (SteamJets[j].Enabled)
                {
                    SteamJets[j].Animate(time, MapWidth);
                    SteamJets[j].CheckToDamage();
                }
            }
        }

        public void DrawSteamJets()
        {
            for (int i = 0; i < 10;i++)
            {
                if (SteamJets[i].Enabled)
                {
                    // The source row depends on state. Row 0 is used while waiting. Row 1 is used
                    // in the last second before blowing (BlowTime < 1000), which makes the jet
                    // flash. Row 2 is used while blowing, starting one pixel lower at 2 × height +
                    // 1. The column is CurrentFrame × frame width.
                    Rectangle SourceFrame;
                    if (!SteamJets[i].Blow)
                    {
                        if (SteamJets[i].BlowTime < 1000)  //Steam will flash for the last second before it blows.
                        {
                            SourceFrame = new Rectangle(SteamJets[i].SourceSize.Width * SteamJets[i].CurrentFrame, SteamJets[i].SourceSize.Height,
                                SteamJets[i].SourceSize.Width, SteamJets[i].SourceSize.Height);
                        }
                        else
                            SourceFrame = new Rectangle(SteamJets[i].SourceSize.Width * SteamJets[i].CurrentFrame, 0,
                                SteamJets[i].SourceSize.Width, SteamJets[i].SourceSize.Height);
                    }
                    else
                        SourceFrame = new Rectangle(SteamJets[i].SourceSize.Width * SteamJets[i].CurrentFrame, SteamJets[i].SourceSize.Height * 2 + 1,
                            SteamJets[i].SourceSize.Width, SteamJets[i].SourceSize.Height);

                    // The jet is drawn at 1.5 times its source size. A 64 by 341 frame becomes 96
                    // by 511, because the cast truncates 511.5.
                    Rectangle DestFrame = new Rectangle((int)SteamJets[i].Position.X, (int)SteamJets[i].Position.Y,
                        (int)(SourceFrame.Width  * 1.5f), (int)(SourceFrame.Height * 1.5f));

                    DrawItem(SourceFrame, Global.TextureManager.SteamJet, DestFrame,0,0,0);
                }
            }
        }

        //Have to override the function, as the building look different in levle 3
        public override void GenerateBuildings(int StartX, int MaxWidth, int Floor)
        {
            int i;
            int Gap;

            // All ten slots get a fresh Building at the origin with this level's texture. The
            // loops below then set up only some of them.
            for (i = 0; i < 10; i++)
            {
                Global.Buildings[i] = new Building(new Vector2(0,0), BuildingTexture, new Vector2(400, 200), new Vector3( -25, 128, 150));
            }

            // The span is split into five equal gaps, and each building is centred in one. For
            // example, with MaxWidth 5000 and StartX 0, Gap is 1000 and the x positions are 500,
            // 1500, 2500, 3500 and 4500. Subtracting TextureSize.Y puts each building's base on
            // Floor.
            Gap = (MaxWidth - StartX) /5;
            for (i = 0; i < 5; i++)
            {
                Global.Buildings[i].Position.X = (i * Gap) + Gap/2;
                Global.Buildings[i].Position.Y = Floor -Global.Buildings[i].TextureSize.Y;
                Global.Buildings[i].DamageFrame = 0;
                Global.Buildings[i].Life = 150;
                Global.Buildings[i].SetupAnimations(5, 100);
            }

            // Slots 5 to 9 keep their origin position and get Life -1, compared with the 150 given
            // to the five placed buildings.
            for (i = 5; i < 10; i++)
            {
                Global.Buildings[i].Life = -1;
            }
        }
        
        /// <summary>
        /// The finalizer drops the references to the graphics device manager and sprite batch
        /// passed in by the constructor.
        /// </summary>
        ~Level3()
        {
            spriteBatch = null;
            graphics = null;
        }
    }
}
