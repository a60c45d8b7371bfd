/*
 * Runs a turn-taking game in which a single santa climbs while the joined controllers take turns
 * answering the lights. controllers records which of the four pads joined, set through
 * SetControllerActive, and whosturn holds the index of the pad whose turn it is. Reset starts the
 * turn at the lowest joined pad, and ChangeInputDevice hands it on after each right press, wrong
 * press or missed light. Mistakes are shared: a right press removes one, a wrong press or missed
 * light adds one, and more than three ends the game outside debug mode. SaveGame stores every
 * joined player's name with the distance reached.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;

namespace Secret_Santa
{
    /// <summary>
    /// Only one santa exists, and the turn order decides which pad drives it.
    /// </summary>
    public class Multiplayer_Turns : HangBase
    {
        #region Class Variables
        /// <summary>
        /// Index 0 to 3 of the pad whose turn it is. It is cast to PlayerIndex to read that pad and
        /// also indexes PlayerNames.
        /// </summary>
        private int whosturn;
        SpriteFont namefont;
        /// <summary>
        /// Flags for PlayerIndex One to Four. The turn loops skip false entries, so at least one
        /// must be true before they run, or they never finish.
        /// </summary>
        private bool[] controllers= new bool[4];
        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// Assets load before Initialise, and LoadObjects needs BuildingTextureOne. The santa is
        /// tied to PlayerIndex.One, yet CheckInputs reads the pad given by whosturn.
        /// </summary>
        public Multiplayer_Turns(ContentManager content)
            : base()
        {
            LoadContent(content);
            Initialise(content);
            player = new SwingingSanta[1];
            Player[0] = new SwingingSanta(PlayerIndex.One);
            LoadObjects();
        }
        ~Multiplayer_Turns()
        {

        }
        #endregion

        #region Initialisation Functions
        /// <summary>
        /// Maps PlayerIndex One to Four onto slots 0 to 3. Any other value changes nothing.
        /// </summary>
        public void SetControllerActive(PlayerIndex controllerindex, bool activestate)
        {
            switch (controllerindex)
            {
                case PlayerIndex.One:
                    controllers[0] = activestate;
                    break;
                case PlayerIndex.Two:
                    controllers[1] = activestate;
                    break;
                case PlayerIndex.Three:
                    controllers[2] = activestate;
                    break;
                case PlayerIndex.Four:
                    controllers[3] = activestate;
                    break;
            }
        }
        /// <summary>
        /// Starts at -1 so the first index tested is 0, which selects the lowest joined pad.
        /// Example: flags {false, true, false, true} select 1.
        /// </summary>
        public void InitialiseControllers()
        {
            whosturn = -1;
            do
            {
                whosturn++;
                if (whosturn > 3)
                    whosturn = 0;
            } while (controllers[whosturn] == false);
        }
        #endregion

        #region Public Level Update Functions
        /// <summary>
        /// Returns true when the level should be left, with displayindex at 0, and false otherwise.
        /// While playing, the santa reads the current turn's pad, and Start or Back on any joined
        /// pad pauses once buttondelay is 0. While paused, A or the G key resumes, and B or the R
        /// key sets displayindex to 0 and leaves.
        /// </summary>
        public override bool GetUserInput(ref int displayindex, SoundManager soundeffects, ref bool paused, 
            ref int buttondelay, ContentManager content)
        {
            CheckForMusicInput(soundeffects, content, 30);
            KeyboardState keyboardstate = Keyboard.GetState();
            if (paused == false)
            {
                // player holds one santa, so this runs once. The switch turns whosturn into the
                // pad to read.
                for (int i = 0; i < player.Length; i++)
                {
                    switch (whosturn)
                    {
                        case 0:
                            Player[i].CheckPlayerInput(PlayerIndex.One, soundeffects, ref displayindex, ref paused, ref buttondelay);
                            break;
                        case 1:
                            Player[i].CheckPlayerInput(PlayerIndex.Two, soundeffects, ref displayindex, ref paused, ref buttondelay);
                            break;
                        case 2:
                            Player[i].CheckPlayerInput(PlayerIndex.Three, soundeffects, ref displayindex, ref paused, ref buttondelay);
                            break;
                        case 3:
                            Player[i].CheckPlayerInput(PlayerIndex.Four, soundeffects, ref displayindex, ref paused, ref buttondelay);
                            break;
                    }
                }

                // If displayindex is 0 after the santa's own input check, the level is left at
                // once, before the pause buttons are looked at.
                if (displayindex == 0)
                    return true;

                if (buttondelay == 0)
                {
                    if (CheckAllInputs(Buttons.Start, 0) || CheckAllInputs(Buttons.Back, 0))
                        paused = true;
                }
            }
            else
            {
                if (buttondelay == 0)
                {
                    if (CheckAllInputs(Buttons.A, 0) || keyboardstate.IsKeyDown(Keys.G))
                    {
                        paused = false;
                        return false;
                    }
                    if (CheckAllInputs(Buttons.B, 0) || keyboardstate.IsKeyDown(Keys.R))
                    {
                        displayindex = 0;
                        paused = false;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads only the current turn's pad and falls back to the keyboard when CheckUserInput
        /// returns -1. Each answered light, right or wrong, passes the turn through
        /// ChangeInputDevice, so the next joined player answers the next light.
        /// </summary>
        protected override Vector2 CheckInputs(SoundManager soundfx, int p)
        {
            Vector2 dummy = new Vector2(0, 0);
            if (player[p].Moving == 0 && player[p].Moving == 0)
            {
                bool isbuttoncorrect = false;
                GamePadState gamestate = GamePad.GetState((PlayerIndex)whosturn);
                int buttoncheck = buttonevents.CheckUserInput(gamestate, p);
                switch (buttoncheck)
                {
                    case 1:
                        player[p].InARow++;
                        if (player[p].Mistakes > 0)
                            player[p].Mistakes--;
                        isbuttoncorrect = true;
                        player[p].LightUsed = true;
                        ChangeInputDevice();
                        break;
                    case 0:
                        // A wrong press adds one shared mistake. There is no input lockout in this
                        // mode.
                        player[p].Mistakes++;
                        player[p].InARow = 0;
                        soundfx.CreateSoundClip("miss");
                        ChangeInputDevice();
                        player[p].LightUsed = true;
                        isbuttoncorrect = false;
                        break;
                    case -1:
                        KeyboardState keyboardstate = Keyboard.GetState();
                        switch (buttonevents.CheckUserInput(keyboardstate, p))
                        {
                            case 1:
                                player[p].InARow++;
                                if (player[p].Mistakes > 0)
                                    player[p].Mistakes--;
                                isbuttoncorrect = true;
                                player[p].LightUsed = true;
                                ChangeInputDevice();
                                break;
                            case 0:
                                player[p].Mistakes++;
                                player[p].InARow = 0;
                                soundfx.CreateSoundClip("miss");
                                ChangeInputDevice();
                                player[p].LightUsed = true;
                                isbuttoncorrect = false;
                                break;
                        }
                        break;
                }
                // A light that went unanswered also costs a mistake and passes the turn, even when
                // nothing was pressed.
                if (buttonevents.CheckForMissedEvent(p) == true)
                {
                    soundfx.CreateSoundClip("miss");
                    player[p].Mistakes++;
                    ChangeInputDevice();
                }
                // Example: wrong, wrong, right, wrong, wrong, wrong gives Mistakes 1, 2, 1, 2, 3,
                // 4, and the game ends on the last. Otherwise a right press, or any idle update in
                // debugmode, aims the santa at its first move point and removes that point, so
                // MovePoints must not be empty.
                if (player[p].Mistakes > 3 && !debugmode)
                    gameplaystate = 1;
                else if (isbuttoncorrect || debugmode)
                {
                    lightsmissed = 0;
                    dummy = player[p].MoveBy;
                    dummy.X = player[p].MovePoints[0].X - player[p].Position.X;
                    dummy.Y = player[p].MovePoints[0].Y - player[p].Position.Y;
                    player[p].MovePoints.RemoveAt(0);
                    player[p].MoveBy = dummy;
                    player[p].Moving = 1;
                    player[p].LightUsed = true;
                    soundfx.CreateSoundClip("hit");
                }
            }
            return dummy;
        }
        /// <summary>
        /// Moves whosturn to the next joined pad, wrapping after 3. With flags {true, false, false,
        /// true}, 0 goes to 3 and 3 goes back to 0.
        /// </summary>
        public override void ChangeInputDevice()
        {
            do
            {
                whosturn++;
                if (whosturn > 3)
                    whosturn = 0;
            } while (controllers[whosturn] == false);
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Loads the same assets as the single-player level plus namefont for the turn name. The
        /// character arrays have one slot for the one santa.
        /// </summary>
        private void LoadContent(ContentManager content)
        {
            #region Backgrounds/Scenery
            BackgroundSkyTexture = content.Load<Texture2D>("SantaDash/LevelContent/background");
            BackLayerTexture = content.Load<Texture2D>("SantaDash/LevelContent/backgroundlayer1");
            MiddleLayerTexture = content.Load<Texture2D>("SantaDash/LevelContent/backgroundlayer2");
            FrontLayerTexture = content.Load<Texture2D>("SantaDash/LevelContent/ground");
            SnowTexture = content.Load<Texture2D>("SantaDash/LevelContent/snowflake");
            MusicPlayerTexture = content.Load<Texture2D>("SantaDash/LevelContent/musicplayer");
            #endregion

            #region Houses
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
            #endregion

            #region Characters
            santafallingtexture = new Texture2D[1];
            santahangingtexture = new Texture2D[1];
            santatexture = new Texture2D[1];
            santajumpingontexture = new Texture2D[1];
            SantaTexture[0] = content.Load<Texture2D>("SantaDash/Units/walkingsanta");
            SantaFallingTexture[0] = content.Load<Texture2D>("SantaDash/Units/santafalling");
            SantaClimbingTexture[0] = content.Load<Texture2D>("SantaDash/Units/climbingsanta");
            SantaJumpingOnTexture[0] = content.Load<Texture2D>("SantaDash/Units/jumpingsantaon");
            #endregion

            #region Buttons
            WireTexture = content.Load<Texture2D>("SantaDash/Buildings/wire");
            LightTexture = content.Load<Texture2D>("SantaDash/Lights/light");
            ButtonsTexture = content.Load<Texture2D>("SantaDash/Lights/buttons");
            BorderTexture = content.Load<Texture2D>("SantaDash/Lights/borders");
            #endregion

            #region Debug
            DebugGreenTexture = content.Load<Texture2D>("SantaDash/Objects/debuggreen");
            DebugRedTexture = content.Load<Texture2D>("SantaDash/Objects/debug");
            #endregion

            #region GameOver
            GameOverTexture = content.Load<Texture2D>("SantaDash/Menus/gameover");
            #endregion

            #region Objects
            SnowmanTexture = content.Load<Texture2D>("SantaDash/Objects/snowman01");
            SnowmanTexture2 = content.Load<Texture2D>("SantaDash/Objects/snowman02");
            SnowballsTexture = content.Load<Texture2D>("SantaDash/Objects/snowballs");
            LampTexture = content.Load<Texture2D>("SantaDash/Objects/lamp");
            BushTexture = content.Load<Texture2D>("SantaDash/Objects/bush");
            SignTexture = content.Load<Texture2D>("SantaDash/Objects/xmas sign");
            FenceTexture = content.Load<Texture2D>("SantaDash/Objects/fence");
            PresentsTexture = content.Load<Texture2D>("SantaDash/Objects/present");
            #endregion

            #region Fonts
            gamefont = content.Load<SpriteFont>("SantaDash/Fonts/maingame");
            smallfont = content.Load<SpriteFont>("SantaDash/Fonts/smalltext");
            namefont = content.Load<SpriteFont>("SantaDash/Fonts/menufont");
            #endregion

            // The map width follows the ground texture's width.
            MapMaxWidth = FrontLayerTexture.Width;
        }

        /// <summary>
        /// Places houses at x -500 and 1700, then puts each santa at x 0 with a height derived from
        /// the first house texture.
        /// </summary>
        private void LoadObjects()
        {
            CreateHouseOne(-500);
            CreateHouseTwo(1700);
            NextHouseToGenerate = 2;
            for (int i = 0; i < player.Length; i++)
                Player[i].Position = new Vector2(0, 656 - BuildingTextureOne.Height - 128);
        }
        #endregion

        #region Public Environment functions
        /// <summary>
        /// Vibrates only the pad whose turn it is, at 0.25 on both motors. Every other pad, and all
        /// four when enabled is false, is set to zero.
        /// </summary>
        public override void DoVibrate(bool enabled)
        {
            if (whosturn == 0 && enabled == true)
                GamePad.SetVibration(PlayerIndex.One, 0.25f, 0.25f);
            else
                GamePad.SetVibration(PlayerIndex.One, 0.0f, 0.0f);

            if (whosturn == 1 && enabled == true)
                GamePad.SetVibration(PlayerIndex.Two, 0.25f, 0.25f);
            else
                GamePad.SetVibration(PlayerIndex.Two, 0.0f, 0.0f);

            if (whosturn == 2 && enabled == true)
                GamePad.SetVibration(PlayerIndex.Three, 0.25f, 0.25f);
            else
                GamePad.SetVibration(PlayerIndex.Three, 0.0f, 0.0f);

            if (whosturn == 3 && enabled == true)
                GamePad.SetVibration(PlayerIndex.Four, 0.25f, 0.25f);
            else
                GamePad.SetVibration(PlayerIndex.Four, 0.0f, 0.0f);
        }
        /// <summary>
        /// InitialiseControllers runs first so the new game opens on the lowest joined pad.
        /// saveonfall is set after base.Reset, so this value is the one that stays.
        /// </summary>
        public override void Reset()
        {
            InitialiseControllers();
            player = new SwingingSanta[1];
            player[0] = new SwingingSanta(PlayerIndex.One);
            player[0].Active = true;
            base.Reset();
            saveonfall = true;
        }
        /// <summary>
        /// Only joined pads are zeroed, whereas DoVibrate writes to all four.
        /// </summary>
        public override void SwitchOffVibrate()
        {
            if (controllers[0] == true)
                GamePad.SetVibration(PlayerIndex.One, 0.0f, 0.0f);
            if (controllers[1] == true)
                GamePad.SetVibration(PlayerIndex.Two, 0.0f, 0.0f);
            if (controllers[2] == true)
                GamePad.SetVibration(PlayerIndex.Three, 0.0f, 0.0f);
            if (controllers[3] == true)
                GamePad.SetVibration(PlayerIndex.Four, 0.0f, 0.0f);
        }
        /// <summary>
        /// True if the button is held on any joined pad. playerindex does not affect the result.
        /// </summary>
        public override bool CheckAllInputs(Buttons button, int playerindex)
        {
            if (controllers[0])
            {
                if (GamePad.GetState(PlayerIndex.One).IsButtonDown(button))
                    return true;
            }
            if (controllers[1])
            {
                if (GamePad.GetState(PlayerIndex.Two).IsButtonDown(button))
                    return true;
            }
            if (controllers[2])
            {
                if (GamePad.GetState(PlayerIndex.Three).IsButtonDown(button))
                    return true;
            }
            if (controllers[3])
            {
                if (GamePad.GetState(PlayerIndex.Four).IsButtonDown(button))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// While the santa's Moving value is below 2, this draws the current player's name centred
        /// 50 units right of x 640. A 200-wide name, for example, starts at 590.
        /// </summary>
        public override void Draw(SpriteBatch spritebatch)
        {
            base.Draw(spritebatch);
            if (player[0].Moving < 2)
            {
                Vector2 size = namefont.MeasureString(gamerservicesmanager.PlayerNames[whosturn]);
                spritebatch.DrawString(namefont, gamerservicesmanager.PlayerNames[whosturn], 
                    new Vector2(640 - (size.X / 2) + 50, 430), Color.Red);
            }
        }
        /// <summary>
        /// Saves the santa's X, cast to int and divided by 100, along with the joined players'
        /// names packed to the front of a four-slot array in pad order. Slots for pads that did not
        /// join stay null. Example: pads 1 and 3 joined give {PlayerNames[1], PlayerNames[3], null,
        /// null}.
        /// </summary>
        protected override void SaveGame()
        {
            int houseselected = (int)player[0].Position.X / 100;
            string[] players = new string[4];
            
            int playerct = 0;
            for (int i = 0; i < 4; i++) //I know its not the most elegant solution
            {
                if (controllers[i] == true)
                {
                    players[playerct] = gamerservicesmanager.PlayerNames[i];
                    playerct++;
                }
            }
            SaveManager.CoopSaves.AddToTopOfStack(players, houseselected);
            SaveManager.SaveFiles();
        }
        #endregion
    }
}
