/*
 * Holds the game's shared state as static fields behind pass-through properties: the menu and
 * level screen objects, resource managers, fixed-size pools of bullets, lasers, buildings and
 * explosions, the player, display scaling values and the rumble countdown. It also holds helper
 * routines for angles, rectangle overlap and wrap-around distances on a horizontally looping map.
 * Every screen and manager is built by field initializers when the class is first touched, and
 * each setter replaces the shared instance for every caller. Player reads the pools, the
 * controller index and RandomSeed from here, and its CheckBullets relies on ShortestRoute.
 * RandomSeed stays null until UpdateSeed runs, so that call must come before anything that draws
 * random numbers.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Timers;
using StarbeamDefenderGame;
using Android.Content.Res;

namespace Torrinix
{
    static class Global
    {
        /// <summary>
        /// Only Z and W are read in this class: ResolutionChange multiplies coordinates by Z and
        /// adds W to X alone.
        /// </summary>
        private static Vector4 g_Resolution = new Vector4();

        private static List<Vector2> g_ResolutionsAvailable = new List<Vector2>();

        #region GLOBAL BASICS

        private static Trailer g_trailerscreen = new Trailer();

        private static SoundFX g_SoundEffects = new SoundFX();

        private static GraphicsFX g_Textures = new GraphicsFX();

        /// <summary>
        /// One flag per player slot, four in all, each starting false.
        /// </summary>
        private static bool[] g_IsLiveAccount = new bool[4];

        private static FontManager g_GameFont = new FontManager();

        private static AIManager g_AI = new AIManager();

        private static Video_Menu g_VideoMenu = new Video_Menu();

        private static PauseMenu g_PauseMenu = new PauseMenu();

        private static MainMenu g_MainMenu = new MainMenu();

        private static Level1 g_Level1 = new Level1();

        private static SplashScreen g_SplashScreen = new SplashScreen();

        private static GameOver g_GameOver = new GameOver();

        private static Level2 g_Level2 = new Level2();

        private static Splash g_SplashStart = new Splash();

        private static Sound_Menu g_SoundMenu = new Sound_Menu();

        private static Level3 g_Level3 = new Level3();

        private static Level4 g_Level4 = new Level4();

        private static ContinueScreen g_ContinueMenu = new ContinueScreen();

        private static clsGameFinished g_GameCompleteScreen = new clsGameFinished();

        private static PurchaseMenu g_PurchaseScreen = new PurchaseMenu();

        private static ScreenSize g_ResizeScreen = new ScreenSize();

        /// <summary>
        /// Fixed pools: 50 bullets, 10 lasers, 10 buildings and 50 explosions. Player.CheckBullets
        /// loops over 50 bullets, the player's firing code over 10 lasers and FindNextFreeExplosion
        /// over 50 explosions, so arrays assigned through the setters must keep those lengths. The
        /// arrays start with null entries, and each slot must hold an object before those loops
        /// read it.
        /// </summary>
        private static Projectile[] g_Bullets = new Projectile[50];

        private static Laser[] g_LaserShots = new Laser[10];

        private static Building[] g_Buildings = new Building[10];

        private static Explosion[] g_Explosions = new Explosion[50];

        /// <summary>
        /// Player.CheckUserInput credits quantum-bomb scores to this instance through PlayerInfo.
        /// </summary>
        private static Player g_PlayerInfo = new Player();

        public static GameSave SaveFileManager
        {
            get { return g_SaveFileManager; }
            set { g_SaveFileManager = value; }
        }
        /// <summary>
        /// Null until assigned through SaveFileManager.
        /// </summary>
        private static GameSave g_SaveFileManager;

        /// <summary>
        /// Null until the game assigns it.
        /// </summary>
        static public Starbeam MainGame = null;

        private static int g_Platform = 0;
        private static float g_ScreenScale;

        private static int g_FullScreen = 0;        // 0 = FullScreen : 1 = Windowed

        private static Rectangle g_GameWindow = new Rectangle();
        private static Rectangle g_DisplayWindow = new Rectangle();

        private static int g_Pause;        // 1 = Paused : 2 = Failed to Pause

        private static int g_Continues;

        // Vibration items for the 360.
        static private int g_vibratetimeremaining = 0;
        static private float g_vibrateintensity = 0.0f;

        /// <summary>
        /// Player.CheckUserInput sets this to 3 together with Pause = 1 when a pause key is
        /// pressed.
        /// </summary>
        public static int DisplayMenuIndex // What screen is displayed.
        {
            get { return g_DisplayMenuIndex; }
            set { g_DisplayMenuIndex = value; }
        }
        private static int g_DisplayMenuIndex = 0;

        /// <summary>
        /// UnloadLevel reads this to choose which level object to release, and it leaves the value
        /// unchanged.
        /// </summary>
        public static int LevelLoaded      // Which level is currently in play or load.
        {
            get { return g_LevelLoaded; }
            set { g_LevelLoaded = value; }
        }
        private static int g_LevelLoaded = 0;

        public static HighScores HighScoresMenu // The High Scores menu.
        {
            get { return g_HighScoresMenu; }
            set { g_HighScoresMenu = value; }
        }
        /// <summary>
        /// Unlike the other screens, this one is not created here and stays null until assigned.
        /// </summary>
        private static HighScores g_HighScoresMenu;

        public static int Platform
        {
            get { return g_Platform; }
            set { g_Platform = value; }
        }

        public static float ScreenScale
        {
            get { return g_ScreenScale; }
            set { g_ScreenScale = value; }
        }

        public static Vector4 Resolution
        {
            get { return g_Resolution; }
            set { g_Resolution = value; }
        }

        public static List<Vector2> ResolutionsAvailable
        {
            get { return g_ResolutionsAvailable; }
            set { g_ResolutionsAvailable = value; }
        }

        public static int FullScreen
        {
            get { return g_FullScreen; }
            set { g_FullScreen = value; }
        }

        public static Rectangle GameWindow
        {
            get { return g_GameWindow; }
            set { g_GameWindow = value; }
        }

        public static Rectangle DisplayWindow
        {
            get { return g_DisplayWindow; }
            set { g_DisplayWindow = value; }
        }

        public static int Pause
        {
            get { return g_Pause; }
            set { g_Pause = value; }
        }

        public static int Continues
        {
            get { return g_Continues; }
            set { g_Continues = value; }
        }

        public static Trailer TrailerScreen
        {
            get { return g_trailerscreen; }
            set { g_trailerscreen = value; }
        }

        #endregion

        public static Android.Content.Res.AssetManager Assets
        {
            get { return g_assets; }
            set { g_assets = value; }
        }
        /// <summary>
        /// Null until the platform code assigns it.
        /// </summary>
        private static AssetManager g_assets;

        #region VIBRATE

        /// <summary>
        /// Gets/sets the current Vibrate intensity, assuming it's a 360.
        /// </summary>
        static public int vibratetimeremaining
        {
            get { return g_vibratetimeremaining; }
            set { g_vibratetimeremaining = value; }
        }

        static public float VibrateIntensity
        {
            get { return g_vibrateintensity; }
            set { g_vibrateintensity = value; }
        }

        #endregion

        #region RESOURCE MANAGERS

        public static SoundFX SoundManager
        {
            get { return g_SoundEffects; }
            set { g_SoundEffects = value; }
        }

        public static GraphicsFX TextureManager
        {
            get { return g_Textures; }
            set { g_Textures = value; }
        }

        /// <summary>
        /// The getter hands out the array itself, so writes through it change the shared flags.
        /// </summary>
        public static bool[] IsLiveAccount
        {
            get { return g_IsLiveAccount; }
            set { g_IsLiveAccount = value; }
        }

        public static FontManager GameFont
        {
            get { return g_GameFont; }
            set { g_GameFont = value; }
        }

        public static AIManager AI
        {
            get { return g_AI; }
            set { g_AI = value; }
        }

        #endregion

        #region MENUS & SCREENS
        
        public static Sound_Menu SoundMenu // SoundMenu
        {
            get { return g_SoundMenu; }
            set { g_SoundMenu = value; }
        }

        public static Splash SplashStart // SplashStart
        {
            get { return g_SplashStart; }
            set { g_SplashStart = value; }
        }

        public static Video_Menu VideoMenu // VideoMenu
        {
            get { return g_VideoMenu; }
            set { g_VideoMenu = value; }
        }

        public static PauseMenu PauseScreen  // PauseScreen
        {
            get { return g_PauseMenu; }
            set { g_PauseMenu = value; }
        }

        public static GameOver GameEnd // GameEnd
        {
            get { return g_GameOver; }
            set { g_GameOver = value; }
        }

        public static SplashScreen SplashMenu // SplashMenu
        {
            get { return g_SplashScreen; }
            set { g_SplashScreen = value; }
        }

        #region LEVELS
        public static Level1 LevelOne // LevelOne
        {
            get { return g_Level1; }
            set { g_Level1 = value; }
        }

        public static Level2 LevelTwo // LevelTwo
        {
            get { return g_Level2; }
            set { g_Level2 = value; }
        }

        public static Level3 LevelThree // LevelThree
        {
            get { return g_Level3; }
            set { g_Level3 = value; }
        }

        public static Level4 LevelFour // LevelFour
        {
            get { return g_Level4; }
            set { g_Level4 = value; }
        }
        #endregion

        public static MainMenu mainMenu // MainMenu
        {
            get { return g_MainMenu; }
            set { g_MainMenu = value; }
        }

        public static ContinueScreen ContinueMenu // ContinueMenu
        {
            get { return g_ContinueMenu; }
            set { g_ContinueMenu = value; }
        }

        public static clsGameFinished GameCompleteScreen // GameCompleteScreen
        {
            get { return g_GameCompleteScreen; }
            set { g_GameCompleteScreen = value; }
        }

        public static PurchaseMenu PurchaseScreen
        {
            get { return g_PurchaseScreen; }
            set { g_PurchaseScreen = value; }
        }

        public static ScreenSize ResizeScreen // ResizeScreen
        {
            get { return g_ResizeScreen; }
            set { g_ResizeScreen = value; }
        }

        #endregion

        #region GAME ENTITIES

        public static Projectile[] Bullets
        {
            get { return g_Bullets; }
            set { g_Bullets = value; }
        }

        public static Laser[] LaserShots
        {
            get { return g_LaserShots; }
            set { g_LaserShots = value; }
        }

        public static Building[] Buildings
        {
            get { return g_Buildings; }
            set { g_Buildings = value; }
        }

        public static Explosion[] Explosions
        {
            get { return g_Explosions; }
            set { g_Explosions = value; }
        }

        public static Player PlayerInfo
        {
            get { return g_PlayerInfo; }
            set { g_PlayerInfo = value; }
        }

        static public string PlayerAccountName = "";

        static public PlayerIndex Controller
        {
            get { return g_Controller; }
            set { g_Controller = value; }
        }
        /// <summary>
        /// Defaults to the first pad. The rumble calls and the player's gamepad read use it, while
        /// the player's keyboard read always uses PlayerIndex.One.
        /// </summary>
        static private PlayerIndex g_Controller = PlayerIndex.One;

        #endregion

        #region GLOBAL TEXT

        /// <summary>
        /// Prompt strings filled in by the constructor; one shared instance lives in g_TextManager.
        /// </summary>
        public class TextManager
        {
            public string ContinueButton = "";
            public string Start = "";
            public string ContinueOption = "";

            public TextManager()
            {
                ContinueButton = "Press O To Continue";
                Start = "Press O To Begin";
                ContinueOption = "Press O To Restart The level";
            }
        }

        public static TextManager GlobalText
        {
            get { return g_TextManager; }
            set { g_TextManager = value; }
        }

        private static TextManager g_TextManager = new TextManager();

        #endregion

        #region GLOBAL FUNCTIONS

        /// <summary>
        /// Returns the bearing of Pos1 as seen from Pos2 in whole degrees, with the fraction
        /// truncated, measured clockwise from screen-up because screen Y grows downward. Atan2 gets
        /// the X difference first and the negated Y difference second, so Pos1 (0,-10) from Pos2
        /// (0,0) gives 0 and Pos1 (10,0) gives 90. Projectile.Move uses the same convention.
        /// </summary>
        static public int CalculateAngle(Vector2 Pos1, Vector2 Pos2)
        {
            double rtn;
            Vector2 length;
            length.X = Pos1.X - Pos2.X;
            length.Y = Pos1.Y - Pos2.Y;
            rtn = Math.Atan2(length.X, -length.Y);
            rtn = rtn * (180.0 / MathHelper.Pi);
            // Negative bearings are shifted by 360 so the result is not negative. For example,
            // Pos1 (-10,0) from the origin gives -90, which becomes 270.
            if (rtn < 0)
                rtn = rtn + 360.0;

            return (int)rtn;
        }

        /// <summary>
        /// Returns 1 with the overlap rectangle when the two rectangles meet, or 0 with an empty
        /// rectangle when they are apart. The four early exits reject separation on either axis.
        /// The overlap then takes the larger Top and Left and the smaller Bottom and Right.
        /// </summary>
        static public int RectangularCollision(Rectangle One, Rectangle Two, out Rectangle rtnCollisionRect)
        {
            int Top, Bottom, Left, Right;

            rtnCollisionRect = new Rectangle();

            // The comparisons are strict, so rectangles that only share an edge count as colliding
            // and give an overlap of zero height or width.
            if (One.Bottom < Two.Top)       // Not colliding...
                return 0;

            if (One.Top > Two.Bottom)
                return 0;

            if (One.Right < Two.Left)
                return 0;

            if (One.Left > Two.Right)
                return 0;

            // Collision Detected
            if (One.Top < Two.Top)
            {
                Top = Two.Top;
            }
            else
            {
                Top = One.Top;
            }

            if (One.Bottom > Two.Bottom)
            {
                Bottom = Two.Bottom;
            }
            else
            {
                Bottom = One.Bottom;
            }

            if (One.Left < Two.Left)
            {
                Left = Two.Left;
            }
            else
            {
                Left = One.Left;
            }

            if (One.Right > Two.Right)
            {
                Right = Two.Right;
            }
            else
            {
                Right = One.Right;
            }

            // Example: One (0,0,10,10) and Two (5,5,10,10) give Top 5, Bottom 10, Left 5 and Right
            // 10, so the overlap is (5,5,5,5).
            rtnCollisionRect = new Rectangle(Left, Top, Right - Left, Bottom - Top);

            return 1;
        }

        /// <summary>
        /// Picks which way to travel along a map whose X wraps at MapWidth. It returns 1 for
        /// increasing X, -1 for decreasing X, or 0 when both points coincide, and puts the unsigned
        /// distance of the chosen route in rtnRange. Each branch compares the direct gap with the
        /// gap that wraps past the map edge and keeps the smaller one; on a tie, the wrapping route
        /// is taken.
        /// </summary>
        static public int ShortestRoute(int FromX, int ToX, out int rtnRange, int MapWidth)
        {
            int NegMove, PosMove;

            rtnRange = 0;
            // Each coordinate is wrapped at most once, so inputs are expected within one MapWidth
            // of the map. A value equal to MapWidth is kept as it is and is not treated as 0.
            if (FromX > MapWidth)
                FromX = FromX - MapWidth;

            if (FromX < 0)
                FromX = FromX + MapWidth;

            if (ToX > MapWidth)
                ToX = ToX - MapWidth;

            if (ToX < 0)
                ToX = ToX + MapWidth;

            // Same point: rtnRange stays 0.
            if (ToX == FromX)
            {
                return 0;
            }

            // The target lies left of the start. PosMove wraps forward past the right edge, and
            // NegMove goes straight left. Example with MapWidth 1000, FromX 900 and ToX 100:
            // PosMove is 200 and NegMove is 800, so it returns 1 with range 200.
            if (ToX - FromX < 0)
            {
                PosMove = ToX + (MapWidth - FromX);
                NegMove = FromX - ToX;

                if (PosMove > NegMove)
                {
                    rtnRange = NegMove;
                    return (-1);
                }
                else
                {
                    rtnRange = PosMove;
                    return (1);
                }
            }
            else
            {
                // The target lies right of the start. Here NegMove is the direct rightward gap and
                // PosMove is the gap wrapping left past 0, so the return signs swap. Example with
                // MapWidth 1000, FromX 100 and ToX 900: PosMove is 200 and NegMove is 800, so it
                // returns -1 with range 200.
                PosMove = FromX + (MapWidth - ToX);
                NegMove = ToX - FromX;

                if (PosMove > NegMove)
                {
                    rtnRange = NegMove;
                    return (1);
                }
                else
                {
                    rtnRange = PosMove;
                    return (-1);
                }
            }
        }

        /// <summary>
        /// Walks a horizontal beam from Position one pixel per step for the absolute value of
        /// Range, leftward when Range is negative, wrapping X at MapMaxWidth. It returns the
        /// 0-based step at which X first lies strictly inside TargetRect's horizontal span, or -1
        /// if no step does. Range 0 returns -1 at once.
        /// </summary>
        static public int LineCollision(Vector2 Position, Rectangle TargetRect, int Range, int MapMaxWidth)
        {
            int Cnt, TempX;
            int BeamDir;

            TempX = (int)Position.X;

            if (Range < 0)
            {
                Range = -Range;
                BeamDir = -1;
            }
            else
            {
                BeamDir = 1;
            }

            for (Cnt = 0; Cnt < Range; Cnt++)
            {
                // X moves before the test, so the starting pixel itself is never checked. Example:
                // X 98, Range 5, target Left 99 and Right 110. Step 0 reaches 99, which fails the
                // strict test, and step 1 reaches 100 and returns 1.
                TempX = TempX + BeamDir;
                if (TempX < 0)
                    TempX = TempX + MapMaxWidth;

                if (TempX > MapMaxWidth)
                    TempX = TempX - MapMaxWidth;

                // The vertical test uses the fixed Position.Y, so a beam outside the target's
                // height runs every step and ends with -1.
                if ((TargetRect.Left < TempX) && (TargetRect.Right > TempX) && (TargetRect.Top < Position.Y) && (TargetRect.Bottom > Position.Y))
                    return Cnt;
            }

            return -1;
        }

        /// <summary>
        /// Scans linearly for the first explosion slot with Active 0 and returns -1 when all 50 are
        /// busy. Each slot must hold an Explosion object.
        /// </summary>
        static int FindNextFreeExplosion()
        {
            int Cnt;

            for (Cnt = 0; Cnt < 50; Cnt++ )
            {
                if (Explosions[Cnt].Active == 0)
                {
                    return Cnt;
                }
            }

            return -1;
        }

        /// <summary>
        /// Starts an explosion in the first free slot, squaring the requested size to its larger
        /// side: (40,20) becomes (40,40), and equal sides stay as they are. When the pool is full,
        /// the request is dropped. The texture comes from TextureManager.Explosion; the remaining
        /// arguments are fixed.
        /// </summary>
        static public void CreateExplosion(Vector2 PositionX, Vector2 Size)
        {
            int ExpNum;
            Vector2 ExpSize = Size;

            if (Size.X > Size.Y)
                ExpSize = new Vector2(Size.X, Size.X);

            if (Size.Y > Size.X)
                ExpSize = new Vector2(Size.Y, Size.Y);

            ExpNum = FindNextFreeExplosion();

            if (ExpNum != -1)
            {
                Explosions[ExpNum].CreateExplosion(PositionX, ExpSize, Torrinix.Global.TextureManager.Explosion, new Vector2(256, 256), 4);
            }
        }

        /// <summary>
        /// Drops the shared reference to the level object numbered by LevelLoaded (1 to 4), so that
        /// level's property returns null until reassigned. Any other value does nothing.
        /// </summary>
        static public void UnloadLevel()
        {
            switch (LevelLoaded)
            {
                default:
                    return;

                case 1:
                    LevelOne = null;
                    return;

                case 2:
                    LevelTwo = null;
                    return;

                case 3:
                    LevelThree = null;
                    return;

                case 4:
                    LevelFour = null;
                    return;
            }
        }

        /// <summary>
        /// Maps a rectangle to display space: every component is scaled by Resolution.Z, X is also
        /// shifted by Resolution.W, and results are truncated to int. Example: Z 1.5 and W 80 turn
        /// (100,200,50,40) into (230,300,75,60). Y gets no offset.
        /// </summary>
        static public void ResolutionChange(ref Rectangle Rect)
        {
            Rect = new Rectangle((int)(Rect.X * g_Resolution.Z + g_Resolution.W), (int)(Rect.Y * g_Resolution.Z),
                                    (int)(Rect.Width * g_Resolution.Z), (int)(Rect.Height * g_Resolution.Z));
        }

        /// <summary>
        /// The same mapping for a point, kept as floats: with Z 1.5 and W 80, (100,200) becomes
        /// (230,300).
        /// </summary>
        static public void ResolutionChange(ref Vector2 Vect)
        {
            Vect = new Vector2(Vect.X * g_Resolution.Z + g_Resolution.W, Vect.Y * g_Resolution.Z);
        }

        /// <summary>
        /// Replaces the shared generator with one seeded from TimeMS, and equal seeds yield the
        /// same sequence. RandomSeed is null until this first runs, and Player.CheckUserInput draws
        /// from it while the player is invulnerable.
        /// </summary>
        static public void UpdateSeed(int TimeMS)
        {
            RandomSeed = new Random(TimeMS);
        }

        static public Random RandomSeed;        // Global random seed.

        #endregion

        #region Vibration / Rumble Functions

        /// <summary>
        /// Trigger Vibration, for instance after the ship blows up.
        /// </summary>
        /// <param name="intensity">Intensity of the XBox Controller vibration.</param>
        /// <param name="duration">How long the virbate lasts in ms.</param>
        static public void AddVibrate(float intensity, int duration)
        {
            // Tell us your intensity
            VibrateIntensity = intensity;
            
            // How long is this puppy going to last!?
            vibratetimeremaining = duration;

            // Do vibration off GamePad off Global!
            GamePad.SetVibration(Controller, intensity, intensity);
           
        }

        /// <summary>
        /// This function will update the remaining vibrate time.
        /// </summary>
        /// <param name="timems">ELapsed Game Time.</param>
        static public void DoUpdateVibrate(int timems)
        {
            // Check to see if this is a type more than zero
            if (vibratetimeremaining > 0)
            {
                // Dump out the elapsed time value
                vibratetimeremaining -= timems;

                // If the time is used up, it's no longer vibrating.
                if (vibratetimeremaining <= 0)
                {
                    // Once the countdown reaches zero, the motor is switched off and the
                    // remainder is clamped back to 0.
                    GamePad.SetVibration(Controller, 0f, 0f);

                    vibratetimeremaining = 0;
                }
            }
        }

        /// <summary>
        /// Stops rumble at once whatever time remains. It also zeroes VibrateIntensity, which the
        /// countdown in DoUpdateVibrate leaves alone.
        /// </summary>
        static public void DisableVibrate()
        {
            vibratetimeremaining = 0;
            VibrateIntensity = 0.0f;
            GamePad.SetVibration(Controller, 0f, 0f);
        }

        #endregion
    }
}
