/*
 * Runs a single-player timed round in which one santa takes a step each time the player presses
 * the button shown by the current light. CheckLights gets the elapsed milliseconds. It queues a
 * new button when none is pending and the santa is idle, ticks a lockout that follows a wrong
 * press, and runs a 59-second countdown while GetMoveZone is false, setting gameplaystate to 1
 * when time runs out. MovePlayers calls CheckInputs, which turns a correct press into a MoveBy
 * offset, then spends that offset in small steps and pulls the camera along. Reset builds the
 * santa from the controller stored by SetController.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;

namespace Secret_Santa.Code.Levels
{
    /// <summary>
    /// Builds on HangBase members such as buttonevents, camerax, gameplaystate and the texture
    /// properties, and adds the countdown, the wrong-press lockout and the stepped movement.
    /// </summary>
    public class OnePlayerRush : HangBase
    {
        #region Class variables
        /// <summary>
        /// Pad that Reset builds the santa with. It is set through SetController and stays at its
        /// default, PlayerIndex.One, until then.
        /// </summary>
        private PlayerIndex controller;
        /// <summary>
        /// Remaining round time in milliseconds. Reset sets it, CheckLights lowers it, and a value
        /// below zero ends the round.
        /// </summary>
        private int countdown;
        /// <summary>
        /// Milliseconds left in the lockout after a wrong press. While it is above zero,
        /// CheckInputs ignores all input and Draw shows the error icon. When it runs out,
        /// CheckLights clears the santa's Mistakes.
        /// </summary>
        private int delayinputtimer;
        /// <summary>
        /// Decoration drawn behind the countdown digits by DrawTimer.
        /// </summary>
        private Texture2D baubletexture;
        #endregion
        #region Constructor/Destructor
        /// <summary>
        /// Order matters here: textures load before Initialise, and LoadObjects reads
        /// BuildingTextureOne.Height and positions Player[0], so both must exist before it runs.
        /// The santa made here uses PlayerIndex.One until Reset replaces it.
        /// </summary>
        public OnePlayerRush(ContentManager content)
            : base()
        {
            LoadContent(content);
            Initialise(content);
            Player = new SwingingSanta[1];
            Player[0] = new SwingingSanta(PlayerIndex.One);
            baubletexture = content.Load<Texture2D>("SantaDash/Objects/bauble");
            LoadObjects();
        }
        ~OnePlayerRush()
        {

        }
        #endregion
        #region Initialisation Functions
        /// <summary>
        /// Loads every texture and font the level draws. The character arrays have one slot because
        /// this mode has a single santa.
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
            santatexture = new Texture2D[1];
            santafallingtexture = new Texture2D[1];
            SantaClimbingTexture = new Texture2D[1];
            santajumpingontexture = new Texture2D[1];
            SantaTexture[0] = content.Load<Texture2D>("SantaDash/Units/walkingsanta");
            SantaFallingTexture[0] = content.Load<Texture2D>("SantaDash/Units/santafalling");
            SantaClimbingTexture[0] = content.Load<Texture2D>("SantaDash/Units/climbingsanta");
            SantaJumpingOnTexture[0] = content.Load<Texture2D>("SantaDash/Units/jumpingsantaon");
            #endregion

            #region Debug
            DebugGreenTexture = content.Load<Texture2D>("SantaDash/Objects/debuggreen");            
            DebugRedTexture = content.Load<Texture2D>("SantaDash/Objects/debug");
            #endregion

            #region Buttons
            WireTexture = content.Load<Texture2D>("SantaDash/Buildings/wire");
            LightTexture = content.Load<Texture2D>("SantaDash/Lights/light");
            ButtonsTexture = content.Load<Texture2D>("SantaDash/Lights/buttons");
            BorderTexture = content.Load<Texture2D>("SantaDash/Lights/borders");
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
            #endregion
            // The map width follows the ground texture, so swapping that asset changes how wide
            // the level is.
            MapMaxWidth = FrontLayerTexture.Width;
        }

        /// <summary>
        /// Places the first two houses at x -500 and 1700 and puts the santa at x 0. Its height is
        /// derived from the first house texture's height, so it tracks that asset.
        /// </summary>
        private void LoadObjects()
        {
            CreateHouseOne(-500);
            CreateHouseTwo(1700);
            NextHouseToGenerate = 2;
            Player[0].Position = new Vector2(0, 656 - BuildingTextureOne.Height - 128);
        }
        #endregion

        #region Public Environment functions
        /// <summary>
        /// Starts a new round: a fresh santa on the stored controller, the countdown and no
        /// lockout. ScrollEnabled and saveonfall are set after base.Reset, so the values written
        /// here are the ones that remain.
        /// </summary>
        public override void Reset()
        {
            Player[0] = new SwingingSanta(controller);
            player[0].Active = true;
            countdown = 59000; //59 Seconds
            base.Reset();
            buttonevents.ScrollEnabled = false;
            delayinputtimer = 0;
            saveonfall = true;
        }
        public void SetController(PlayerIndex usecontroller)
        {
            controller = usecontroller;
        }
        /// <summary>
        /// Stops vibration on each santa's controller. CheckLights calls this when the countdown
        /// ends.
        /// </summary>
        public override void SwitchOffVibrate()
        {
            for (int i = 0; i < player.Length; i++)
                Player[i].DoVibrate(false);
        }
        #endregion
        #region Overloaded Functions
        protected override void IncreaseLevel()
        {
            base.IncreaseLevel();
        }
        /// <summary>
        /// Runs once per update for one santa. CheckInputs may first load a new MoveBy offset.
        /// After that, at most 10 units of X and 2 units of Y are applied per call, so an offset of
        /// (25, -5) takes three calls in X (10, 10, 5) and three in Y (-2, -2, -1). Moving drops to
        /// 0 once the X remainder is used, so CheckInputs can accept the next press while some Y is
        /// still left.
        /// </summary>
        protected override void MovePlayers(SoundManager soundfx, int playerindex)
        {
            CheckInputs(soundfx, playerindex);
            Vector2 position = player[playerindex].Position;
            Vector2 moveby = player[playerindex].MoveBy;
            if (moveby.X > 10)
            {
                position.X += 10;
                moveby.X -= 10;
            }
            else
            {
                // Last partial step: the exact remainder is applied so the santa ends on the move
                // point instead of passing it.
                if (moveby.X > 0)
                {
                    position.X += moveby.X;
                    moveby.X = 0;
                    player[playerindex].Moving = 0;
                }
                else
                    player[playerindex].Moving = 0;
            }
            //Move up or down if they are
            if (moveby.Y > 2)
            {
                position.Y += 2;
                moveby.Y -= 2;
            }
            else
            {
                if (moveby.Y > 0)
                {
                    position.Y += moveby.Y;
                    moveby.Y = 0;
                }
            }
            // Mirrors the block above for upward offsets. The two blocks never both act in one
            // call, since an offset cannot be both positive and negative.
            if (moveby.Y < -2)
            {
                position.Y -= 2;
                moveby.Y += 2;
            }
            else
            {
                if (moveby.Y < 0)
                {
                    position.Y += moveby.Y;
                    moveby.Y = 0;
                }
            }

            player[playerindex].MoveBy = moveby;
            player[playerindex].Position = position;
            //Move the world with the player and create new bits of environment
            float dummydist = player[playerindex].Position.X - 640;
            if (camerax < dummydist)
            {
                dummydist = dummydist - camerax;
                if (dummydist > 10)
                {
                    camerax += 10;
                    MoveCamera(10);
                }
                else
                {
                    camerax += dummydist;
                    MoveCamera(dummydist);
                }
            }
            CreateObjects();
        }
        /// <summary>
        /// Takes the elapsed milliseconds. It first ticks the lockout, then, only while
        /// gameplaystate is 0, queues lights and runs the countdown.
        /// </summary>
        protected override void CheckLights(int timems)
        {
            if (delayinputtimer > 0)
            {
                delayinputtimer -= timems;
                // When the lockout ends, Mistakes is cleared here. The value of 2 set by a wrong
                // press therefore lasts as long as the lockout unless a correct press clears it
                // first.
                if (delayinputtimer < 1)
                {
                    delayinputtimer = 0;
                    player[0].Mistakes = 0;
                }
            }

            if (gameplaystate == 0)
            {
                for (int i = 0; i < player.Length; i++)
                {
                    // A light is queued only when no button is pending and the santa has finished
                    // its step, so this method adds one light at a time. LightUsed is reset so the
                    // new light counts as unanswered.
                    if (buttonevents.ButtonsList.Count() == 0 & player[i].Moving == 0)
                    {
                        currentlightcolor = GetNextButtonColor();
                        buttonevents.AddButtonEvent(GetNextButton(currentlightcolor), (byte)dpaddirection);
                        player[i].LightUsed = false;
                    }
                    // The countdown only runs while GetMoveZone is false for this santa. Once it
                    // drops below zero the round ends and vibration is switched off.
                    if (GetMoveZone(i) == false)
                    {
                        countdown -= timems;

                        if (countdown < 0)
                        {
                            gameplaystate = 1;
                            SwitchOffVibrate();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Nothing is saved when SaveManager is null. The score is the furthest santa's X, cast to
        /// int and then divided by 100, so X 1234.7 gives 12. It is filed under the name for player
        /// 0's controller.
        /// </summary>
        protected override void SaveGame()
        {
            if (SaveManager != null)
            {
                int maxhousesteps = 0;
                for (int i = 0; i < player.Length; i++)
                {
                    if (player[i].Position.X / 100 > maxhousesteps)
                        maxhousesteps = (int)player[i].Position.X / 100;
                }
                SaveManager.SinglePlayerRushSaves.AddNewItem(gamerservicesmanager.PlayerNames[(int)player[0].GameController], maxhousesteps);
                SaveManager.SaveFiles();
            }
        }
        /// <summary>
        /// Returns the MoveBy offset it set, or zero when no step started. During the lockout every
        /// press is ignored. A CheckUserInput result of 1 counts as right and 0 as wrong; -1 falls
        /// back to the keyboard, whose result is handled the same way.
        /// </summary>
        protected override Vector2 CheckInputs(SoundManager soundfx, int p)
        {
            Vector2 dummy = new Vector2(0, 0);
            if (delayinputtimer > 0)
                return dummy;

            if (player[p].Moving == 0 && player[p].Moving == 0)
            {
                bool isbuttoncorrect = false;
                GamePadState gamestate = GamePad.GetState(player[p].GameController);
                int buttoncheck = buttonevents.CheckUserInput(gamestate, p);
                switch (buttoncheck)
                {
                    case 1:
                        player[p].InARow++;
                        if (player[p].Mistakes > 0)
                            player[p].Mistakes = 0;
                        isbuttoncorrect = true;
                        player[p].LightUsed = true;
                        break;
                    // A wrong press sets Mistakes to 2, breaks the streak and starts a 500 ms
                    // lockout with vibration and the miss sound.
                    case 0:
                        player[p].Mistakes = 2;
                        player[p].InARow = 0;
                        delayinputtimer = 500;
                        DoVibrate(true);
                        soundfx.CreateSoundClip("miss");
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
                                    player[p].Mistakes = 0;
                                isbuttoncorrect = true;
                                player[p].LightUsed = true;
                                break;
                            case 0:
                                player[p].Mistakes = 2;
                                player[p].InARow = 0;
                                delayinputtimer = 500;
                                DoVibrate(true);
                                soundfx.CreateSoundClip("miss");
                                player[p].LightUsed = true;
                                isbuttoncorrect = false;
                                break;
                        }
                        break;
                }

                // In debugmode a step is taken whatever was pressed. The offset runs from the
                // current position to the first remaining move point, which is then removed, so
                // MovePoints must hold at least one entry here. MovePlayers spends the offset over
                // the next calls.
                if (isbuttoncorrect || debugmode)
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
        #endregion
        #region Overridden Game Functions
        /// <summary>
        /// True when the button is held on the given pad. Only that one pad is checked.
        /// </summary>
        public override bool CheckAllInputs(PlayerIndex controller, Buttons button)
        {
            if (GamePad.GetState(controller).IsButtonDown(button))
                return true;
            return false;
        }
        /// <summary>
        /// The shown seconds are rounded up, because integer division truncates and one is added:
        /// 59000 ms shows 60, 58999 shows 59 and 500 shows 01.
        /// </summary>
        private void DrawTimer(SpriteBatch spritebatch)
        {
            Rectangle baublerect = new Rectangle(0, 0, 256, 256);
            Rectangle placerect = new Rectangle(900, 50, 256, 256);
            spritebatch.Draw(baubletexture, placerect, baublerect, Color.White);
            int seconds = (countdown / 1000) + 1;
            spritebatch.DrawString(gamefont, seconds.ToString("00"), new Vector2(1280 - 300, 130), Color.Yellow);
            spritebatch.DrawString(smallfont, "SECONDS", new Vector2(1280 - 290, 230), Color.Yellow);
        }

        /// <summary>
        /// The timer and error icon are drawn on top of the base scene, and only while
        /// gameplaystate is 0.
        /// </summary>
        public override void Draw(SpriteBatch spritebatch)
        {
            base.Draw(spritebatch);
            if (gameplaystate == 0)
            {
                DrawTimer(spritebatch);
                if (delayinputtimer > 0)
                    DrawErrorIcon(spritebatch);
            }
        }

        /// <summary>
        /// Takes the 128-square cell at x 768 of the button sheet, draws it 100 square and places
        /// it 100 units right of the first queued button. ButtonsList must not be empty when this
        /// runs.
        /// </summary>
        private void DrawErrorIcon(SpriteBatch spritebatch)
        {
            Rectangle sourcerect = new Rectangle(768, 0, 128, 128);
            Rectangle placerect = new Rectangle(this.buttonevents.ButtonsList[0].DrawPosition + 100, 500, 100, 100);
            spritebatch.Draw(buttontexture, placerect, sourcerect, Color.White);
        }
        #endregion
    }
}
