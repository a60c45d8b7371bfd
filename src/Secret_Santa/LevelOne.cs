/*
 * Builds a single-player level on top of HangBase. The constructor loads every texture and font,
 * runs the base Initialise, creates one SwingingSanta on PlayerIndex.One and places the first two
 * houses. Reset rebuilds the player on whichever pad SetController last stored, so SetController
 * has to run first for a different pad to take effect. SaveGame turns the furthest player X
 * position into a whole-number distance score and saves it under the name tied to player 0's
 * controller.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Secret_Santa
{
    public class LevelOne : HangBase
    {
        /// <summary>
        /// Pad chosen through SetController and read only by Reset; until set it holds the enum
        /// default, PlayerIndex.One.
        /// </summary>
        PlayerIndex controller;
        public LevelOne(ContentManager content)
        {
            #region Construction

            // Textures must be loaded first, because LoadObjects reads BuildingTextureOne.Height
            // when placing the player.
            LoadContent(content);
            Initialise(content);

            // One slot only; SaveGame's loop and every Player[0] access depend on this length.
            player = new SwingingSanta[1];

            // The first player is built on PlayerIndex.One directly, not from the controller
            // field.
            player[0] = new SwingingSanta(PlayerIndex.One);
            LoadObjects();

            #endregion
        }
        ~LevelOne()
        {
        }

        private void LoadContent(ContentManager content)
        {
            #region Texture Loading

            BackgroundSkyTexture = content.Load<Texture2D>("SantaDash/LevelContent/background");
            BackLayerTexture = content.Load<Texture2D>("SantaDash/LevelContent/backgroundlayer1");
            MiddleLayerTexture = content.Load<Texture2D>("SantaDash/LevelContent/backgroundlayer2");
            FrontLayerTexture = content.Load<Texture2D>("SantaDash/LevelContent/ground");

            SnowTexture = content.Load<Texture2D>("SantaDash/LevelContent/snowflake");
            MusicPlayerTexture = content.Load<Texture2D>("SantaDash/LevelContent/musicplayer");

            BuildingTextureOne = content.Load<Texture2D>("SantaDash/Buildings/houseone");
            BuildingTextureTwo = content.Load<Texture2D>("SantaDash/Buildings/housetwo");
            BuildingTextureThree = content.Load<Texture2D>("SantaDash/Buildings/housethree");

            WindowCandleTexture = content.Load<Texture2D>("SantaDash/Buildings/windowcandle");
            WindowBoyTexture = content.Load<Texture2D>("SantaDash/Buildings/windowboy");
            WindowGirlTexture = content.Load<Texture2D>("SantaDash/Buildings/windowgirl");
            WindowIdleTexture = content.Load<Texture2D>("SantaDash/Buildings/windowstatic");

            ChimneyTextureOne = content.Load<Texture2D>("SantaDash/Buildings/houseonetotwo");
            ChimneyTextureTwo = content.Load<Texture2D>("SantaDash/Buildings/housetwotothree");
            ChimneyTextureThree = content.Load<Texture2D>("SantaDash/Buildings/housethreetoone");

            // Each animation array is sized for the single player, and only index 0 is filled
            // below.
            santatexture = new Texture2D[1];
            santafallingtexture = new Texture2D[1];
            SantaClimbingTexture = new Texture2D[1];
            santajumpingontexture = new Texture2D[1];

            SantaTexture[0] = content.Load<Texture2D>("SantaDash/Units/walkingsanta");
            SantaFallingTexture[0] = content.Load<Texture2D>("SantaDash/Units/santafalling");
            SantaClimbingTexture[0] = content.Load<Texture2D>("SantaDash/Units/climbingsanta");
            SantaJumpingOnTexture[0] = content.Load<Texture2D>("SantaDash/Units/jumpingsantaon");

            DebugGreenTexture = content.Load<Texture2D>("SantaDash/Objects/debuggreen");
            DebugRedTexture = content.Load<Texture2D>("SantaDash/Objects/debug");

            WireTexture = content.Load<Texture2D>("SantaDash/Buildings/wire");

            LightTexture = content.Load<Texture2D>("SantaDash/Lights/light");
            ButtonsTexture = content.Load<Texture2D>("SantaDash/Lights/buttons");
            BorderTexture = content.Load<Texture2D>("SantaDash/Lights/borders");

            GameOverTexture = content.Load<Texture2D>("SantaDash/Menus/gameover");

            SnowmanTexture = content.Load<Texture2D>("SantaDash/Objects/snowman01");
            SnowmanTexture2 = content.Load<Texture2D>("SantaDash/Objects/snowman02");
            SnowballsTexture = content.Load<Texture2D>("SantaDash/Objects/snowballs");
            LampTexture = content.Load<Texture2D>("SantaDash/Objects/lamp");
            BushTexture = content.Load<Texture2D>("SantaDash/Objects/bush");
            SignTexture = content.Load<Texture2D>("SantaDash/Objects/xmas sign");
            FenceTexture = content.Load<Texture2D>("SantaDash/Objects/fence");
            PresentsTexture = content.Load<Texture2D>("SantaDash/Objects/present");

            gamefont = content.Load<SpriteFont>("SantaDash/Fonts/maingame");

            smallfont = content.Load<SpriteFont>("SantaDash/Fonts/smalltext");

            // The ground layer's pixel width is the playable map width.
            MapMaxWidth = FrontLayerTexture.Width;
            #endregion
        }
        protected override void SaveGame()
        {
            // Starts at 0, so a player left of the origin scores 0 rather than a negative
            // distance.
            int biggestDistance = 0;
            for (int playerCount = 0; playerCount < player.Length; playerCount++)
            {
                if (player[playerCount].Position.X / 100f > biggestDistance)
                {
                    // Distance is X divided by 100 and truncated; for example, X = 1250 gives
                    // 12.5, stored as 12.
                    biggestDistance = (int)(player[playerCount].Position.X / 100f);
                }
            }

            // The name is looked up by the controller's enum value, so PlayerIndex.One reads
            // PlayerNames[0].
            SaveManager.SinglePlayerScores.AddNewItem(gamerservicesmanager.PlayerNames[(int)player[0].GameController], biggestDistance);

            SaveManager.SaveFiles();
        }
        private void LoadObjects()
        {
            // Two houses are built up front, at X = -500 and X = 1700.
            CreateHouseOne(-500);
            CreateHouseTwo(1700);
            // Two houses already exist, so generation continues with the third.
            NextHouseToGenerate = 2;
            // The start height is measured up from 656 by house one's height plus 128; a
            // 300-pixel-tall texture gives Y = 228.
            Player[0].Position = new Vector2(0, 656-BuildingTextureOne.Height-128);
        }
        public override void Reset()
        {
            // A fresh Santa replaces the old one, which drops all of its previous movement state.
            Player[0] = new SwingingSanta(controller);
            player[0].Active = true;
            // saveonfall is set after base.Reset, so this value wins over anything the base reset
            // assigns.
            base.Reset();
            saveonfall = true;
        }
        public void SetController(PlayerIndex usecontroller)
        {
            controller = usecontroller;
        }
        /// <summary>
        /// The controller parameter hides the field and only the gamepad is read; this returns
        /// whether the given button is held on that pad.
        /// </summary>
        public override bool CheckAllInputs(PlayerIndex controller, Buttons button)
        {
            if (GamePad.GetState(controller).IsButtonDown(button) == true)
            {
                return true;
            }
            return false;
        }
    }
}
