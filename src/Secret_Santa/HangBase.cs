/*
 * Runs a side-scrolling button-timing game in which a player object advances across procedurally
 * placed houses, with a parallax background, snow, lights, thrown presents and a music selector.
 * Update consumes elapsed time in fixed 30 ms steps and branches on gameplaystate: 0 runs scripted
 * move zones or input-driven moves, 1 drops the player until it reaches the ground line, and 2
 * waits for the game-over choice. Each house created adds a chimney, four windows, props, coloured
 * lights, present throw points and, for every player, a move zone plus a run of move points that
 * correct presses consume one at a time. The camera value camerax only moves forward, and both
 * drawing and culling measure against it, so objects left behind are removed and a new house is
 * placed further ahead. CreatePlayer, the texture properties and the GamerServicesManager must all
 * be set before Reset builds the first two houses and before the first Update or Draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Secret_Santa
{
    /// <summary>
    /// Base for game modes: derived classes hand loaded assets to the base drawing code through the
    /// protected texture properties, normally from their own Initialise, and may override the
    /// virtual update, input and drawing steps.
    /// </summary>
    public class HangBase
    {
        // Actual texture pointers
        protected Texture2D[] santatexture;
        /// <summary>
        /// Stamped as the Z component of every move point a house creates, then incremented once
        /// that house is complete, so all points of one house share the same value; Reset puts it
        /// back to 0.
        /// </summary>
        protected int nexthouseindex;

        /// <summary>
        /// Only element 0 of each Santa texture array is drawn; DrawSanta picks the array from the
        /// player's Moving value.
        /// </summary>
        protected Texture2D[] santafallingtexture;
        protected Texture2D[] santahangingtexture;
        protected Texture2D[] santajumpingontexture;
        private Texture2D backgroundskytexture;
        private Texture2D backlayertexture;
        private Texture2D middlelayertexture;
        private Texture2D frontlayertexture;
        private Texture2D snowtexture;
        private Texture2D buildingtextureone;
        private Texture2D buildingtexturetwo;
        private Texture2D buildingtexturethree;
        private Texture2D chimneytextureone;
        private Texture2D chimneytexturetwo;
        private Texture2D chimneytexturethree;
        private Texture2D wiretexture;
        protected Texture2D lighttexture;
        protected Texture2D gameovertexture;
        protected Texture2D buttontexture;
        private Texture2D snowmantexture;
        private Texture2D snowmantexture2;
        private Texture2D bushtexture;
        private Texture2D lamptexture;
        private Texture2D signtexture;
        private Texture2D snowballstexture;
        private Texture2D fencetexture;
        private Texture2D debugredtexture;
        private Texture2D debuggreentexture;
        private Texture2D presentstexture;
        protected Texture2D bordertexture;
        /// <summary>
        /// World X of the left edge of the view. World objects are drawn at their X minus camerax,
        /// and anything whose right edge falls below it is culled. It starts at -640 and the
        /// movement code only ever increases it.
        /// </summary>
        protected float camerax;
        /// <summary>
        /// The three layer positions are X offsets into the source textures, not screen positions;
        /// MoveCamera advances and wraps them.
        /// </summary>
        private float backlayerpos;
        private float middlelayerpos;
        private float frontlayerpos;
        /// <summary>
        /// Wrap length for the front ground layer's source offset, set through MapMaxWidth.
        /// </summary>
        protected int mapmaxwidth;
        /// <summary>
        /// CreatePlayer fills this with a single entry. Most loops run over every element, but
        /// present throwing, Reset, DrawDebug and the scroller bar only look at element 0.
        /// </summary>
        protected SwingingSanta[] player;
        protected SnowWeather weather;
        protected int speedmod;
        /// <summary>
        /// Exclusive upper bound for the random colour index drawn by GetNextButtonColor: 4 allows
        /// B, A, X and Y, while 6 also allows the triggers through GetNextButton.
        /// </summary>
        protected int buttonselectcount;
        /// <summary>
        /// From round 3 on, dpaddirection is picked as 0 to 4 for every new button; 0 means no
        /// direction is required, and 1 to 4 index dpadstate at position minus one in
        /// CheckButtonIncorrect.
        /// </summary>
        protected bool dpadenabled;
        protected int dpaddirection;
        protected List<ObjectHouseOne> houses;
        protected List<ForegroundObject> chimneys;
        /// <summary>
        /// Each light is X in world space, Y in screen space (there is no vertical camera), and Z a
        /// colour index that DrawLights compares with currentlightcolor.
        /// </summary>
        protected List<Vector3> lights;
        /// <summary>
        /// Accumulates elapsed milliseconds; Update removes it in 30 ms slices and carries any
        /// remainder into the next frame.
        /// </summary>
        protected int updatetimems;
        /// <summary>
        /// Index of the colour currently asked for: GetNextButton turns it into the expected button
        /// and DrawLights lights the matching lights.
        /// </summary>
        protected int currentlightcolor;
        /// <summary>
        /// Countdown in milliseconds to the next button event; CheckLights issues one when it goes
        /// below zero.
        /// </summary>
        protected int nextlightchange;
        /// <summary>
        /// Interval between button events in milliseconds: 2000 after construction or Reset,
        /// lowered by IncreaseLevel and never below 100.
        /// </summary>
        protected int lightchangespeed;
        protected int roundnumber;
        protected int lightsmissed;
        /// <summary>
        /// When true, SantaFall calls SaveGame once the player lands; nothing in this class sets
        /// it, so a derived class must.
        /// </summary>
        protected bool saveonfall;
        /// <summary>
        /// Shared generator for windows, props and presents; GetNextButtonColor and
        /// CreateMovePoints create their own instances instead.
        /// </summary>
        protected System.Random rnd;
        protected List<BaseWindows> windows;
        protected List<ObjectThrower> presents;
        /// <summary>
        /// Each throw point holds the world X the first player must pass in X, the target X and Y
        /// in Z and Y, and in W the value passed on as the third ObjectThrower argument.
        /// </summary>
        protected List<Vector4> throwpoints;
        protected Texture2D windowcandletexture;
        private Texture2D windowgirltexture;
        private Texture2D windowboytexture;
        private Texture2D windowidletexture;
        
        /// <summary>
        /// 0 is normal play, 1 is the fall after too many mistakes, 2 is the game-over screen;
        /// Update and Draw both branch on it.
        /// </summary>
        protected int gameplaystate;
        /// <summary>
        /// Milliseconds during which game-over input is ignored; SantaFall sets it to 1000 when the
        /// player lands.
        /// </summary>
        protected int keydelay;
        /// <summary>
        /// Cycles 0, 1, 2 to choose which house type CreateObjects adds next; any value other than
        /// 0 or 1 produces house three.
        /// </summary>
        private int nexthousetogenerate;
        protected List<ForegroundObject> extraobjects;
        /// <summary>
        /// Track index 0 to 2 shown by DrawMusicPlayer and stepped by CheckForMusicInput.
        /// </summary>
        private int currentmusic;
        /// <summary>
        /// Lockout in milliseconds after a track change so one held press does not step through
        /// several tracks.
        /// </summary>
        private int musicdelay;
        private Texture2D musicplayertexture;
        protected SpriteFont gamefont;
        protected SpriteFont smallfont;
        private SavesManager savemanager;
        protected ButtonScroller buttonevents;
        /// <summary>
        /// Has to be assigned before Update or Draw, because vibration, music input, track changes
        /// and the music panel all read its IsTrialMode flag.
        /// </summary>
        protected GamerServicesManager gamerservicesmanager;
        /// <summary>
        /// When true, DrawDebug is called, mistakes never end the game and every CheckInputs call
        /// while idle advances to the next move point.
        /// </summary>
        protected bool debugmode;

        //**************************************************************************************************
        //* Properties
        //**************************************************************************************************
        #region Properties
        public GamerServicesManager GamerServicesManager
        {
            // Write-only: the manager is only needed internally for trial-mode checks.
            set { gamerservicesmanager = value; }
        }

        /// <summary>
        /// Public read-only view of the state for callers outside the class; derived classes write
        /// it through GamePlayState.
        /// </summary>
        public int GameplayState
        {
            get { return gameplaystate; }
        }

        protected int MapMaxWidth
        {
            get { return mapmaxwidth; }
            set { mapmaxwidth = value; }
        }

        protected Texture2D MusicPlayerTexture
        {
            get { return musicplayertexture; }
            set { musicplayertexture = value; }
        }

        /// <summary>
        /// The protected texture properties below only wrap their fields; a texture left unset here
        /// fails as soon as the matching draw or house creation uses it.
        /// </summary>
        protected Texture2D[] SantaTexture
        {
            get { return santatexture; }
            set { santatexture = value; }
        }

        protected Texture2D SnowmanTexture
        {
            get { return snowmantexture; }
            set { snowmantexture = value; }
        }

        protected Texture2D SnowmanTexture2
        {
            get { return snowmantexture2; }
            set { snowmantexture2 = value; }
        }

        protected Texture2D BushTexture
        {
            get { return bushtexture; }
            set { bushtexture = value; }
        }

        protected Texture2D SnowballsTexture
        {
            get { return snowballstexture; }
            set { snowballstexture = value; }
        }

        protected Texture2D FenceTexture
        {
            get { return fencetexture; }
            set { fencetexture = value; }
        }

        protected Texture2D LampTexture
        {
            get { return lamptexture; }
            set { lamptexture = value; }
        }

        protected Texture2D SignTexture
        {
            get { return signtexture; }
            set { signtexture = value; }
        }

        protected Texture2D[] SantaFallingTexture
        {
            get { return santafallingtexture; }
            set { santafallingtexture = value; }
        }

        protected Texture2D[] SantaClimbingTexture
        {
            get { return santahangingtexture; }
            set { santahangingtexture = value; }
        }

        protected Texture2D[] SantaJumpingOnTexture
        {
            get { return santajumpingontexture; }
            set { santajumpingontexture = value; }
        }

        // Map item texture pointers
        protected Texture2D BackgroundSkyTexture
        {
            get { return backgroundskytexture; }
            set { backgroundskytexture = value; }
        }
        protected Texture2D BackLayerTexture
        {
            get { return backlayertexture; }
            set { backlayertexture = value; }
        }
        protected Texture2D MiddleLayerTexture
        {
            get { return middlelayertexture; }
            set { middlelayertexture = value; }
        }
        protected Texture2D FrontLayerTexture
        {
            get { return frontlayertexture; }
            set { frontlayertexture = value; }
        }
        protected Texture2D SnowTexture
        {
            get { return snowtexture; }
            set { snowtexture = value; }
        }

        protected Texture2D BuildingTextureOne
        {
            get { return buildingtextureone; }
            set { buildingtextureone = value; }
        }
        protected Texture2D BuildingTextureTwo
        {
            get { return buildingtexturetwo; }
            set { buildingtexturetwo = value; }
        }
        protected Texture2D BuildingTextureThree
        {
            get { return buildingtexturethree; }
            set { buildingtexturethree = value; }
        }
        protected Texture2D ChimneyTextureOne
        {
            get { return chimneytextureone; }
            set { chimneytextureone = value; }
        }
        protected Texture2D ChimneyTextureTwo
        {
            get { return chimneytexturetwo; }
            set { chimneytexturetwo = value; }
        }
        protected Texture2D ChimneyTextureThree
        {
            get { return chimneytexturethree; }
            set { chimneytexturethree = value; }
        }

        protected Texture2D WireTexture
        {
            get { return wiretexture; }
            set { wiretexture = value; }
        }
        protected Texture2D LightTexture
        {
            get { return lighttexture; }
            set { lighttexture = value; }
        }

        protected Texture2D GameOverTexture
        {
            get { return gameovertexture; }
            set { gameovertexture = value; }
        }

        protected Texture2D ButtonsTexture
        {
            get { return buttontexture; }
            set { buttontexture = value; }
        }

        protected Texture2D BorderTexture
        {
            get { return bordertexture; }
            set { bordertexture = value; }
        }

        protected Texture2D PresentsTexture
        {
            get { return presentstexture; }
            set { presentstexture = value; }
        }

        protected List<ObjectHouseOne> Houses
        {
            get { return houses; }
            set { houses = value; }
        }
        protected SwingingSanta[] Player
        {
            get { return player; }
            set { player = value; }
        }
        protected int NextHouseToGenerate
        {
            get { return nexthousetogenerate; }
            set { nexthousetogenerate = value; }
        }

        protected int CurrentLightColor
        {
            get { return currentlightcolor; }
            set { currentlightcolor = value; }
        }

        /// <summary>
        /// Same field as the public GameplayState, but writable by derived classes.
        /// </summary>
        protected int GamePlayState
        {
            get { return gameplaystate; }
            set { gameplaystate = value; }
        }

        protected int LightsMissed
        {
            get { return lightsmissed; }
            set { lightsmissed = value; }
        }

        protected Texture2D DebugRedTexture
        {
            get { return debugredtexture; }
            set { debugredtexture = value; }
        }

        protected Texture2D DebugGreenTexture
        {
            get { return debuggreentexture; }
            set { debuggreentexture = value; }
        }

        protected Texture2D WindowCandleTexture
        {
            get { return windowcandletexture; }
            set { windowcandletexture = value; }
        }
        protected Texture2D WindowGirlTexture
        {
            get { return windowgirltexture; }
            set { windowgirltexture = value; }
        }
        protected Texture2D WindowBoyTexture
        {
            get { return windowboytexture; }
            set { windowboytexture = value; }
        }
        protected Texture2D WindowIdleTexture
        {
            get { return windowidletexture; }
            set { windowidletexture = value; }
        }

        /// <summary>
        /// Stays null unless a caller assigns it; this class only stores it.
        /// </summary>
        public SavesManager SaveManager
        {
            get { return savemanager; }
            set { savemanager = value; }
        }
        #endregion
        //**************************************************************************************************
        // * Constructor
        //**************************************************************************************************
        public HangBase()
        {
            // Built with the same arguments Reset uses, so a new game starts with the same snow
            // layout as the first.
            weather = new SnowWeather(-800, 2048 , 656);
            debugmode = false;
            houses = new List<ObjectHouseOne>();
            chimneys = new List<ForegroundObject>();
            lights = new List<Vector3>();
            extraobjects = new List<ForegroundObject>();
            windows = new List<BaseWindows>();
            presents = new List<ObjectThrower>();
            throwpoints = new List<Vector4>();
            gameplaystate = 0;
            // Note that no houses or player exist yet: CreatePlayer and Reset have to run before
            // the world can be updated or drawn.
            rnd = new Random();
            lightchangespeed = 2000;
            currentlightcolor = 0;
            nextlightchange = 0;
            updatetimems = 0;
            // The view starts 640 units left of world zero, half of the 1280-wide draw area,
            // matching the value Reset finishes with.
            camerax = -640;
            currentmusic = 0;
            speedmod = 85;
            savemanager = null;
            // The scroller holds the queued button events that input is checked against and that
            // DrawScrollerBar draws.
            buttonevents = new ButtonScroller();
        }

        //**************************************************************************************************
        //* Logic and Update
        //**************************************************************************************************      
        //**************************************************************************************************
        //* Update
        //**************************************************************************************************
        public virtual bool Update(int timems, ref int displaymenuindex, SoundManager soundfx, ContentManager content)
        {
            // Time is added first and then removed in 30 ms slices while more than 30 remain, so
            // logic speed does not depend on frame rate. Example: 10 ms carried plus 70 ms gives
            // 80, two steps run and 20 ms carry over; exactly 30 waits for the next frame because
            // the test is strictly greater.
            updatetimems += timems;
            switch (gameplaystate)
            {
                case 0:
                    while (updatetimems > 30)
                    {
                        for (int counter = 0; counter < player.Length; counter++)
                        {
                            // A player inside a scripted move zone is positioned by GetMoveZone;
                            // only otherwise do the input-driven movement and vibration run.
                            if (GetMoveZone(counter) == false)
                            {
                                MovePlayers(soundfx, counter);
                                DoVibrate(true);
                            }
                            // Each player's own update runs every step whether or not it moved.
                            player[counter].DoUpdate(30);
                        }
                        // Presents and window animations only advance during normal play; the fall
                        // and game-over states freeze them.
                        UpdatePresentThrower();
                        CheckLights(30);
                        weather.DoSnow(-200, 3000, 0, 656);
                        UpdateWindows(30);
                        updatetimems -= 30;
                    }
                    break;

                case 1:
                    while (updatetimems > 30)
                    {
                        for (int counter = 0; counter < player.Length; counter++)
                        {
                            player[counter].DoUpdate(30);
                            // SantaFall switches the state to 2 when the player lands, so the next
                            // frame takes the game-over branch.
                            SantaFall(30, counter);
                        }

                        CheckLights(30);
                        weather.DoSnow(-200, 2048, 0, 656);
                        updatetimems -= 30;
                    }
                    break;

                case 2:
                    // Called every frame in this state so vibration stays off however it was left.
                    SwitchOffVibrate();
                    while (updatetimems > 30)
                    {
                        for (int counter = 0; counter < player.Length; counter++)
                        {
                            player[counter].DoUpdate(30);
                        }
                        CheckLights(30);
                        weather.DoSnow(-200, 2048, 0, 656);
                        updatetimems -= 30;
                    }
                    // Checked once per frame with the raw elapsed time, not per 30 ms step. A true
                    // result means leave to the menu: the menu track is restored, displaymenuindex
                    // is set to 0 and false tells the caller this screen is finished.
                    if (CheckGameOverMenuInput(timems) == true)
                    {
                        ChangeMusicTrack(soundfx, 0, content);
                        displaymenuindex = 0;
                        SwitchOffVibrate(); 
                        return false;
                    }
                    break;
            }
            // True keeps this screen running, including after a restart from the game-over screen.
            return true;
        }

        //**************************************************************************************************
        //* Draw
        //**************************************************************************************************
        public virtual void Draw(SpriteBatch spritebatch)
        {
            // Painted back to front: sky and parallax layers, houses with presents, chimneys and
            // windows, props, lights, the button bar, the player, snow and then the ground strip,
            // which covers flakes that have drifted below the ground line.
            DrawBackgroundItem(spritebatch);
            DrawBuildings(spritebatch);
            DrawExtraObjects(spritebatch);
            DrawLights(spritebatch);
            DrawScrollerBar(spritebatch);
            DrawSanta(spritebatch);
            DrawSnow(spritebatch);
            DrawGroundAtFront(spritebatch);
            if (debugmode == true)
            {
                DrawDebug(spritebatch);
            }
            DrawMusicPlayer(spritebatch);

            // The game-over panel is drawn last so it sits over everything else.
            if (gameplaystate == 2)
            {
                DrawGameOver(spritebatch);
            }
        }
        //**************************************************************************************************
        //* CreateSanta
        //**************************************************************************************************
        public void CreatePlayer(PlayerIndex controller)
        {
            // Replaces any earlier array with exactly one player, so it must run before Reset or
            // any CreateHouse call, which add zones and move points to every player present.
            player = new SwingingSanta[1];
            player[0] = new SwingingSanta(controller);
        }
        //**************************************************************************************************
        //* GetUserInput
        //**************************************************************************************************
        public virtual bool GetUserInput(ref int displayindex, SoundManager soundeffects, ref bool paused, ref int buttondelay, ContentManager content)
        {
            // Music selection is polled on every call with a fixed 30 ms, independent of real
            // elapsed time.
            CheckForMusicInput(soundeffects, content, 30);
            Keyboard.GetState();
            if (paused == false)
            {
                for (int counter = 0; counter < player.Length; counter++)
                {
                    // The player's own input check may set displayindex to 0, which ends this
                    // screen at once by returning true.
                    player[counter].CheckPlayerInput(soundeffects, ref displayindex, ref paused, ref buttondelay);
                    if (displayindex == 0)
                    {
                        return true;
                    }
                }

                return false;
            }
            else
            {
                for (int counter = 0; counter < player.Length; counter++)
                {
                    KeyboardState current = Keyboard.GetState();
                    // While paused, input is only read when buttondelay is 0, and this method
                    // never counts it down. The first player examined decides the result: X or G
                    // resumes, B or R clears the pause and sets displayindex to 0 to leave,
                    // anything else returns false and keeps the pause.
                    if (buttondelay == 0)
                    {
                        if ((CheckAllInputs(Buttons.X, counter)) || (current.IsKeyDown(Keys.G)))
                        {
                            paused = false;
                            return false;
                        }
                        else if ((CheckAllInputs(Buttons.B, counter)) || (current.IsKeyDown(Keys.R)))
                        {
                            displayindex = 0;
                            paused = false;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                return false;
            }
        }
        //**************************************************************************************************
        //* Initialize
        //**************************************************************************************************
        public virtual void Initialise(ContentManager content)
        {
            
        }
        //**************************************************************************************************
        //* MoveCamera
        //**************************************************************************************************
        protected void MoveCamera(float movex)
        {
            // Does not change camerax; every caller adds the same amount to camerax itself so the
            // layers stay in step with the view. The front layer moves by movex source pixels, the
            // middle by a third (the times two and halve cancel) and the back by a sixth; each
            // wraps at its own period. Example: movex 5 moves them 5, about 1.67 and about 0.83.
            frontlayerpos += movex;
            if (frontlayerpos > mapmaxwidth)
            {
                frontlayerpos -= mapmaxwidth;
            }
            middlelayerpos += ((movex / 3) * 2) / 2;
            if (middlelayerpos > 1578)
            {
                middlelayerpos -= 1578;
            }
            backlayerpos += (movex / 3) / 2;
            if (backlayerpos > 1110)
            {
                backlayerpos -= 1110;
            }
            // Snow lives in screen space, so each flake is shifted left by the camera movement to
            // appear fixed in the world.
            for (int counter = 0; counter < weather.SnowFlakes.Count(); counter++)
            {
                Vector4 temp = weather.SnowFlakes[counter];
                temp.X -= movex;
                weather.SnowFlakes[counter] = temp;
            }
        }

        //**************************************************************************************************
        //* DrawBackgroundItem
        //**************************************************************************************************
        private void DrawBackgroundItem(SpriteBatch spritebatch)
        {
            Rectangle draw = new Rectangle(0, 0, 1280, 720);
            Rectangle source = new Rectangle(0, 0, 1280, 720);
            spritebatch.Draw(backgroundskytexture, draw, source, Color.White);
            DrawTiledBackground(spritebatch, backlayertexture, 640, backlayerpos);
            DrawTiledBackground(spritebatch, middlelayertexture, 640, middlelayerpos);
        }

        //**************************************************************************************************
        //* DrawTiledBackground
        //**************************************************************************************************
        private void DrawTiledBackground(SpriteBatch spritebatch, Texture2D texture, int sourcewidth, float startpoint)
        {
            Rectangle draw, source;
            // Draws a 640 by 360 window of the texture scaled twice to fill 1280 by 720. When the
            // window runs past the texture's right edge, the tail from startpoint is drawn first
            // at double width and the head from X 0 fills the rest. Example: width 1110,
            // startpoint 800 gives a 310-wide tail drawn 620 wide, then a 330-wide head drawn from
            // 620 to 1280.
            if ((startpoint + sourcewidth) < texture.Width)
            {
                draw = new Rectangle(0, 0, 1280, 720);
                source = new Rectangle((int)startpoint, 0, sourcewidth, 360);
                spritebatch.Draw(texture, draw, source, Color.White);
            }
            else
            {
                source = new Rectangle((int)startpoint, 0,  (int)(texture.Width - startpoint), 360);
                draw = new Rectangle(0, 0, (int)((texture.Width - startpoint) * 2), 720); 
                spritebatch.Draw(texture, draw, source, Color.White);

                source = new Rectangle(0, 0, (int)(sourcewidth - source.Width), 360);
                draw = new Rectangle(draw.Right, 0, (int)(1280 - draw.Right), 720);
                spritebatch.Draw(texture, draw, source, Color.White);
            }
        }

        //**************************************************************************************************
        //* DrawGroundAtFront
        //**************************************************************************************************
        private void DrawGroundAtFront(SpriteBatch spritebatch)
        {
            Rectangle draw, source;
            // A 640 by 32 slice starting at the front layer offset is doubled to a 1280 by 64
            // strip whose top is y 656, the ground line houses and props stand on.
            source = new Rectangle((int)frontlayerpos, 0, 640, 32);
            draw = new Rectangle(0, 656, 1280, 64);
            spritebatch.Draw(frontlayertexture, draw, source, Color.White);
        }

        //**************************************************************************************************
        //* DrawSnow
        //**************************************************************************************************
        private void DrawSnow(SpriteBatch spritebatch)
        {
            Rectangle source = new Rectangle(0, 0, 16, 16);
            Rectangle draw;

            for (int counter = 0; counter < weather.SnowFlakes.Count(); counter++)
            {
                // Flake X and Y are screen positions, Z the scale applied to the 16-pixel sprite
                // and W the rotation in degrees; the added 8 pairs with the (8,8) origin so a
                // flake rotates about its centre.
                draw = new Rectangle((int)(weather.SnowFlakes[counter].X + 8), (int)weather.SnowFlakes[counter].Y + 8,
                        (int)(16 * weather.SnowFlakes[counter].Z), (int)(16 * weather.SnowFlakes[counter].Z));

                spritebatch.Draw(snowtexture, draw, source, Color.White, MathHelper.ToRadians(weather.SnowFlakes[counter].W), new Vector2(8,8), SpriteEffects.None, 0);
            }
        }

        //**************************************************************************************************
        //* CreateObjects
        //**************************************************************************************************
        protected void CreateObjects()
        {
            for (int counter = 0; counter < houses.Count; counter++)
            {
                // A house is replaced once its right edge passes behind camerax. The new house is
                // placed after houses[0], which after the removal is the oldest house left, so at
                // least one other house must remain. Example after Reset: when the house at -500
                // goes, houses[0] is the one at 1700 and, with NextHouseToGenerate 2, a house
                // three is placed at 1700 plus that house's texture width plus 800.
                if (houses[counter].PosX + houses[counter].SizeX < camerax)
                {
                    houses.RemoveAt(counter);
                    switch (nexthousetogenerate)
                    {
                        case 0:
                            CreateHouseOne(houses[0].PosX + houses[0].Texture.Width + 1150);
                            break;

                        case 1:
                            CreateHouseTwo(houses[0].PosX + houses[0].Texture.Width + 1400);
                            break;

                        default:
                            CreateHouseThree(houses[0].PosX + houses[0].Texture.Width + 800);
                            break;
                    }
                    // The type counter wraps after 2, so house types repeat one, two, three.
                    nexthousetogenerate++;
                    if (nexthousetogenerate > 2)
                    {
                        nexthousetogenerate = 0;
                    }
                }
            }
            // TrimExcess releases list capacity left over after removals.
            houses.TrimExcess();
            // Props, chimneys and windows are removed in reverse order, so RemoveAt does not shift
            // entries that are still to be visited.
            for (int counter = extraobjects.Count - 1; counter > -1; counter--)
            {
                if (extraobjects[counter].PosX + extraobjects[counter].UseTexture.Width < camerax)
                {
                    extraobjects.RemoveAt(counter);
                }
            }
            extraobjects.TrimExcess();
            for (int counter = chimneys.Count - 1; counter > -1; counter--)
            {
                if (chimneys[counter].PosX + chimneys[counter].UseTexture.Width < camerax)
                {
                    chimneys.RemoveAt(counter);
                }
            }
            for (int counter = windows.Count - 1; counter > -1; counter--)
            {
                if (windows[counter].Position.X + windows[counter].Size.X < camerax)
                {
                    windows.RemoveAt(counter);
                }
            }
            windows.TrimExcess();     
        }

        //**************************************************************************************************
        //* MovePlayers
        //**************************************************************************************************
        protected virtual void MovePlayers(SoundManager soundfx, int playerindex)
        {
            float testempty = 0;
            // Input is checked first so that a correct press can load MoveBy with the offset to
            // the next move point before this step moves the player.
            testempty = CheckInputs(soundfx, playerindex).X;

            Vector2 endpos = player[playerindex].Position;
            Vector2 movefor = player[playerindex].MoveBy;

            // X moves at most 5 units per 30 ms step. Moving returns to 0 once X is used up, which
            // lets CheckInputs accept the next press even if Y still has distance left. Example:
            // MoveBy.X 12 moves 5, 5, then 2, and Moving drops to 0 on the third step.
            if (movefor.X > 5)
            {
                endpos.X += 5;
                movefor.X -= 5;
            }
            else if (movefor.X > 0)
            {
                endpos.X += movefor.X;
                movefor.X = 0;
                player[playerindex].Moving = 0;
            }
            else
            {
                player[playerindex].Moving = 0;
            }

            // Y approaches its target by at most 1 unit per step in either direction, so steep
            // move points lag behind the horizontal motion.
            if (movefor.Y > 1)
            {
                endpos.Y += 1;
                movefor.Y -= 1;
            }
            else if (movefor.Y > 0)
            {
                endpos.Y += movefor.Y;
                movefor.Y = 0;
            }
            if (movefor.Y < -1)
            {
                endpos.Y -= 1;
                movefor.Y += 1;
            }
            else if (movefor.Y < 0)
            {
                endpos.Y += movefor.Y;
                movefor.Y = 0;
            }

            player[playerindex].MoveBy = movefor;
            player[playerindex].Position = endpos;

            // Move camera in attempt to keep player centered + Move snow to match.
            float temp = player[playerindex].Position.X - 640;
            // The camera only follows forward, catching up by at most 5 units per step until the
            // player is 640 units right of the view's left edge, so the player settles near the
            // screen centre.
            if (camerax < temp)
            {
                temp -= camerax;
                if (temp > 5)
                {
                    camerax += 5;
                    MoveCamera(5);
                }
                else
                {
                    camerax += temp;
                    MoveCamera(temp);
                }

            }
            // Culling and spawning run after every step so houses, props and windows keep up with
            // the camera.
            CreateObjects();
        }

        //**************************************************************************************************
        //* DrawBuildings
        //**************************************************************************************************
        private void DrawBuildings(SpriteBatch spritebatch)
        {
            Rectangle source, draw;

            // Houses are drawn first, then presents, then chimneys and windows, so chimneys and
            // windows appear over presents passing the house.
            for (int counter = 0; counter < houses.Count; counter++)
            {
                source = new Rectangle(0, 0, houses[counter].SizeX, houses[counter].SizeY);
                draw = new Rectangle((int)(houses[counter].PosX - camerax), (int)houses[counter].PosY, houses[counter].SizeX, houses[counter].SizeY);
                spritebatch.Draw(houses[counter].Texture, draw, source, Color.White);
            }
            DrawPresents(spritebatch);
            for (int counter = 0; counter < chimneys.Count; counter++)
            {
                source = new Rectangle(0, 0, chimneys[counter].SizeX, chimneys[counter].SizeY);
                draw = new Rectangle((int)(chimneys[counter].PosX - camerax), (int)chimneys[counter].PosY, chimneys[counter].SizeX, chimneys[counter].SizeY);

                spritebatch.Draw(chimneys[counter].UseTexture, draw, source, Color.White);
            }

            for (int counter = 0; counter < windows.Count; counter ++)
            {
                source = windows[counter].SourceRectangle;
                draw = new Rectangle((int)(windows[counter].Position.X - camerax),
                                     (int)(windows[counter].Position.Y), 
                                     (int)windows[counter].Size.X, (int)windows[counter].Size.Y);

                spritebatch.Draw(windows[counter].Texture, draw, source, Color.White);
            }

        }

        //**************************************************************************************************
        //* CreateHouseOne
        //**************************************************************************************************
        public void CreateHouseOne(int posx)
        {
            // The house's bottom is placed on the ground line by subtracting the texture height
            // from 656. The second vector becomes WalkZone: its Y is the offset the move points,
            // lights and props are measured from, and CreateMovePoints uses its X. The building
            // and chimney textures must already be loaded.
            ObjectHouseOne house = new ObjectHouseOne(new Vector2(posx, 656 - BuildingTextureOne.Height), new Vector2(315, 730));
            house.Texture = BuildingTextureOne;
            houses.Add(house);
            chimneys.Add(new ForegroundObject(new Vector2(posx + buildingtextureone.Width - 150, 612 - buildingtextureone.Height -64), 
                                            chimneytextureone,
                                            new Vector2(chimneytextureone.Width, chimneytextureone.Height)));

            // Four 85 by 90 windows in a two by two grid at fixed offsets from the house's left
            // edge.
            CreateWindow(posx + 325, 380, 85, 90);
            CreateWindow(posx + 325, 505, 85, 90);
            CreateWindow(posx + 625, 380, 85, 90);
            CreateWindow(posx + 625, 505, 85, 90);
            
            // Every player gets a move zone over the roof and 13 move points spaced 100 apart.
            // Each player's points are shifted 5 units per index so several players do not
            // overlap, and Z records which house they belong to. Example: posx -500 with
            // WalkZone.Y 730 puts player 0's first point at X 380.
            for (int counter = 0; counter < player.Length; counter++)
            {
                player[counter].MoveZones.Add(new Automove(posx + 315 - 80, 536 - buildingtextureone.Height,
                                                     posx + 700, 80));

                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 150 + (counter * 5), 100, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 300 + (counter * 5), 114, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 400 + (counter * 5), 122, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 500 + (counter * 5), 144, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 600 + (counter * 5), 156, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 700 + (counter * 5), 168, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 800 + (counter * 5), 180, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 900 + (counter * 5), 192, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1000 + (counter * 5), 200, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1100 + (counter * 5), 208, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1200 + (counter * 5), 216, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1300 + (counter * 5), 224, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1400 + (counter * 5), 232, nexthouseindex));
            }

            // Green = 0
            // Blue = 1
            // Yellow = 2
            // Red = 3

            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 150, 110, 0));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 250, 125, 1));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 350, 141, 2));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 450, 157, 3));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 550, 169, 0));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 650, 181, 1));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 750, 193, 2));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 850, 205, 3));
            // A Z of 4 lights only while currentlightcolor is 4; every other light here lights for
            // its own index and, through DrawLights' plus-four test, also for that index plus 4.
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 950, 217, 4));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1050, 225, 0));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1150, 233, 1));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1250, 241, 2));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1350, 249, 3));

            // Objects
            extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 250, 656 - 350),
                                                  lamptexture,
                                                  new Vector2(126, 350)));
            // Props stand on the ground line by subtracting their height from 656. One of snowman,
            // second snowman or bush is picked with equal chance, and the snowball pile appears
            // half the time, 70 units left of that prop.
            extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 950, 656 - 350),
                                      lamptexture,
                                      new Vector2(126, 350)));
            switch (rnd.Next(3))
            {
                case 0:
                    extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 550, 656 - 200),
                                                      snowmantexture,
                                                      new Vector2(145, 200)));

                    break;

                case 1:
                    extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 550, 656 - 200),
                                                      snowmantexture2,
                                                      new Vector2(107, 200)));

                    break;

                case 2:
                    extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 550, 656 - 132),
                                                      bushtexture,
                                                      new Vector2(200, 132)));

                    break;
            }
            if (rnd.Next(2) == 1)
            {
                extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 550 - 70, 656 - 36),
                                                      snowballstexture,
                                                      new Vector2(64, 36)));
            }
            extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 1300, 656 - 150),
                                                  signtexture,
                                                  new Vector2(130, 150)));

            // Three throw points sit behind the chimney; once the first player passes the X of
            // each, UpdatePresentThrower launches a present from the player toward the target X
            // and Y held in Z and Y.
            throwpoints.Add(new Vector4(posx + buildingtextureone.Width - 200, 720 - buildingtextureone.Height - 100, posx + buildingtextureone.Width - 125, -7));
            throwpoints.Add(new Vector4(posx + buildingtextureone.Width - 150, 720 - buildingtextureone.Height - 100, posx + buildingtextureone.Width - 125, -7));
            throwpoints.Add(new Vector4(posx + buildingtextureone.Width - 250, 720 - buildingtextureone.Height - 100, posx + buildingtextureone.Width - 125, -7));
            
            // Incremented only after all points are created so every point of this house carries
            // the same index.
            nexthouseindex++;
        }

        //**************************************************************************************************
        //* CreateHouseTwo
        //**************************************************************************************************
        public void CreateHouseTwo(int posx)
        {
            // House two uses a fixed chimney height and a nearly level run of move points, unlike
            // the sloped runs of houses one and three.
            ObjectHouseOne house = new ObjectHouseOne(new Vector2(posx, 656 - BuildingTextureTwo.Height), new Vector2(40, 520));
            house.Texture = BuildingTextureTwo;
            houses.Add(house);
            chimneys.Add(new ForegroundObject(new Vector2(posx + buildingtexturetwo.Width - 150, 206),
                                    chimneytexturetwo,
                                    new Vector2(chimneytexturetwo.Width, chimneytexturetwo.Height)));

            CreateWindow(posx + 265, 510, 85, 90);
            CreateWindow(posx + 265, 380, 85, 90);
            CreateWindow(posx + 400, 510, 85, 90);
            CreateWindow(posx + 400, 380, 85, 90);

            // Eleven move points per player at a roof height of 235 to 245. Example: posx 1700
            // with WalkZone.Y 520 puts player 0's first point at X 2345.
            for (int counter = 0; counter < player.Length; counter++)
            {
                player[counter].MoveZones.Add(new Automove(posx - 80, 222,
                                                     posx + 489, 235));

                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 125 + (counter * 5), 235, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 200 + (counter * 5), 240, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 300 + (counter * 5), 245, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 400 + (counter * 5), 245, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 500 + (counter * 5), 245, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 600 + (counter * 5), 245, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 700 + (counter * 5), 245, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 800 + (counter * 5), 240, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 900 + (counter * 5), 240, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1000 + (counter * 5), 235, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1100 + (counter * 5), 235, nexthouseindex));
            }

            // Green = 0
            // Blue = 1
            // Yellow = 2
            // Red = 3

            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 50, 264, 0));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 150, 269, 1));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 250, 274, 2));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 350, 279, 3));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 450, 279, 0));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 550, 279, 1));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 650, 279, 2));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 750, 279, 3));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 850, 274, 0));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 950, 274, 1));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1050, 269, 2));

            // Objects
            extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 150, 656 - 350),
                                                  lamptexture,
                                                  new Vector2(126, 350)));
            extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 700, 656 - 350),
                                      lamptexture,
                                      new Vector2(126, 350)));

            switch (rnd.Next(3))
            {
                case 0:
                    extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 400, 656 - 200),
                                                      snowmantexture,
                                                      new Vector2(145, 200)));

                    break;

                case 1:
                    extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 400, 656 - 200),
                                                      snowmantexture2,
                                                      new Vector2(107, 200)));

                    break;

                case 2:
                    extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 400, 656 - 132),
                                                      bushtexture,
                                                      new Vector2(200, 132)));

                    break;
            }
            if (rnd.Next(2) == 1)
            {
                extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 400 - 70, 656 - 36),
                                                      snowballstexture,
                                                      new Vector2(64, 36)));
            }
            extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 1050, 656 - 150),
                                      signtexture,
                                      new Vector2(130, 150)));

            // Only house two adds a fence, placed at the start of its walk zone.
            extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y, 656 - 83),
                                      fencetexture,
                                      new Vector2(207, 83)));

            // Targets sit at y 270 and carry -10 in W, where house one uses -7 and a height taken
            // from its texture.
            throwpoints.Add(new Vector4((posx + buildingtexturetwo.Width - 200), (270), (posx + buildingtexturetwo.Width - 120), -10));
            throwpoints.Add(new Vector4((posx + buildingtexturetwo.Width - 250), (270), (posx + buildingtexturetwo.Width - 120), -10));
            throwpoints.Add(new Vector4((posx + buildingtexturetwo.Width - 300), (270), (posx + buildingtexturetwo.Width - 120), -10));

            nexthouseindex++;
        }

        //**************************************************************************************************
        //* CreateHouseThree
        //**************************************************************************************************
        public void CreateHouseThree(int posx)
        {
            // House three's roof run climbs: its 15 move points go from Y 217 up to 62, with the
            // final two level.
            ObjectHouseOne house = new ObjectHouseOne(new Vector2(posx, 656 - BuildingTextureThree.Height), new Vector2(290, 760));
            house.Texture = BuildingTextureThree;
            houses.Add(house);
            chimneys.Add(new ForegroundObject(new Vector2(posx + buildingtexturethree.Width - 150, 612 - buildingtexturethree.Height - 64),
                                              chimneytexturethree,
                                              new Vector2(chimneytexturethree.Width, chimneytexturethree.Height)));


            CreateWindow(posx + 505, 510, 85, 90);
            CreateWindow(posx + 505, 380, 85, 90);
            CreateWindow(posx + 640, 510, 85, 90);
            CreateWindow(posx + 640, 380, 85, 90);

            for (int counter = 0; counter < player.Length; counter++)
            {
                player[counter].MoveZones.Add(new Automove(posx + 270 - 80, 222,
                                                     posx + 720, 217));

                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 100 + (counter * 5), 217, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 200 + (counter * 5), 209, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 300 + (counter * 5), 201, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 400 + (counter * 5), 193, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 500 + (counter * 5), 185, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 600 + (counter * 5), 175, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 700 + (counter * 5), 165, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 800 + (counter * 5), 153, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 900 + (counter * 5), 141, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1000 + (counter * 5), 125, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1100 + (counter * 5), 112, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1200 + (counter * 5), 95, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1300 + (counter * 5), 80, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1400 + (counter * 5), 62, nexthouseindex));
                player[counter].MovePoints.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1500 + (counter * 5), 62, nexthouseindex));
            }

            // Green = 0
            // Blue = 1
            // Yellow = 2
            // Red = 3

            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 100, 247, 0));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 200, 239, 1));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 300, 231, 2));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 400, 223, 3));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 500, 215, 0));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 600, 205, 1));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 700, 195, 2));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 800, 183, 3));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 900, 171, 0));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1000, 155, 1));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1100, 142, 2));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1200, 125, 3));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1300, 110, 0));
            lights.Add(new Vector3(house.PosX + (int)house.WalkZone.Y + 1400, 92, 1));

            // Objects
            extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 300, 656 - 350),
                                     lamptexture,
                                     new Vector2(126, 350)));
            extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 900, 656 - 350),
                                      lamptexture,
                                      new Vector2(126, 350)));

            switch (rnd.Next(3))
            {
                case 0:
                    extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 600, 656 - 200),
                                                          snowmantexture,
                                                          new Vector2(145, 200)));

                    break;

                case 1:
                    extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 600, 656 - 200),
                                                          snowmantexture2,
                                                          new Vector2(107, 200)));
                    break;

                // The bush here sits 50 units left of where the snowmen go; the snowball pile is
                // placed relative to the bush position.
                case 2:
                    extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 550, 656 - 132),
                                                          bushtexture,
                                                          new Vector2(200, 132)));

                    break;
            }
            if (rnd.Next(2) == 1)
            {
                extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 550 - 70, 656 - 36),
                                                      snowballstexture,
                                                      new Vector2(64, 36)));
            }
            extraobjects.Add(new ForegroundObject(new Vector2(house.PosX + (int)house.WalkZone.Y + 1000, 656 - 150),
                                                  signtexture,
                                                  new Vector2(130, 150)));

            throwpoints.Add(new Vector4((posx + buildingtexturethree.Width - 200), (270), (posx + buildingtexturethree.Width - 125), -10));
            throwpoints.Add(new Vector4((posx + buildingtexturethree.Width - 250), (270), (posx + buildingtexturethree.Width - 125), -10));
            throwpoints.Add(new Vector4((posx + buildingtexturethree.Width - 300), (270), (posx + buildingtexturethree.Width - 125), -10));

            nexthouseindex++;
        }

        //**************************************************************************************************
        //* GetMoveZone
        //**************************************************************************************************
        public virtual bool GetMoveZone(int playerindex)
        {
            int counter;
            // The position is copied because each zone's Check can adjust it through the ref
            // arguments before it is written back.
            float posx = player[playerindex].PosX;
            float posy = player[playerindex].PosY;
            for (counter = 0; counter < player[playerindex].MoveZones.Count(); counter++)
            {
                // The first zone returning 1 to 4 decides the outcome and ends the search; any
                // other result moves on to the next zone. Each code sets a different Moving value:
                // 1 gives 5, 2 gives 2, 3 gives 3 and 4 gives 1, and DrawSanta, DrawScrollerBar
                // and CheckLights all react to that value.
                switch (player[playerindex].MoveZones[counter].Check(ref posx, ref posy))
                {
                    case 1:
                        player[playerindex].Moving = 5;
                        player[playerindex].MoveBy = new Vector2(0, 0);
                        // The camera jumps by exactly the player's X change rather than easing.
                        // The difference must be taken before Position is overwritten below, or it
                        // would come out as zero.
                        MoveCamera(posx - player[playerindex].Position.X);
                        camerax += posx - player[playerindex].Position.X;
                        player[playerindex].Position = new Vector2(posx, posy);
                        return true;

                    case 2:
                        player[playerindex].Moving = 2;
                        // Code 2 empties the button scroller so no stale button events remain for
                        // this phase.
                        buttonevents.ClearScroller();
                        MoveCamera(posx - player[playerindex].Position.X);
                        camerax += posx - player[playerindex].Position.X;
                        player[playerindex].Position = new Vector2(posx, posy);
                        return true;

                    case 3:
                        player[playerindex].Moving = 3;
                        MoveCamera(posx - player[playerindex].Position.X);
                        camerax += posx - player[playerindex].Position.X;
                        player[playerindex].Position = new Vector2(posx, posy);
                        return true;

                    case 4:
                        player[playerindex].Moving = 1;
                        MoveCamera(posx - player[playerindex].Position.X);
                        camerax += posx - player[playerindex].Position.X;
                        player[playerindex].Position = new Vector2(posx, posy);
                        // Code 4 consumes its zone so it cannot trigger again, then raises the
                        // level. Setting nextlightchange to -1 makes CheckLights(0) issue a new
                        // button at once: Moving is now 1, which counts as moving, and -1 minus 0
                        // is below zero.
                        player[playerindex].MoveZones.RemoveAt(counter);
                        IncreaseLevel();
                        nextlightchange = -1;
                        CheckLights(0);
                        return true;
                }
            }
            // False tells Update to run normal input-driven movement instead.
            return false;
        }

        protected int GetNextButtonColor()
        {
            // Draws colour indexes until one differs from the current colour, so two consecutive
            // buttons never match. With buttonselectcount at 4 this is one of 0 to 3; it needs at
            // least 2 possible values or the loop cannot end.
            Random random = new Random();
            int number;

            do
            {
                number = random.Next(buttonselectcount);
            }
            while (number == currentlightcolor);
            
            // Without the direction feature the direction stays 0, meaning CheckButtonIncorrect
            // and the scroller require only the button.
            if (dpadenabled == true)
            {
                dpaddirection = random.Next(5);
            }
            else
            {
                dpaddirection = 0;
            }
            return number;
        }

        //**************************************************************************************************
        //* CreateMovePoints
        //**************************************************************************************************
        public void CreateMovePoints(ObjectHouseOne housestart, ObjectHouseOne movetohouse, Vector4 movevecmod)
        {
            // The curve parameters work like a cubic: X is the current height, stepped by Y, which
            // is stepped by Z, which is stepped by W. Example: (200, 5, 1, 0) gives points at
            // heights 200, 205, 211, 218. movevecmod is a struct copy, so the caller's value is
            // unchanged.
            Random random = new Random();
            int posx;
            int roundedrandom = GetNextButtonColor();

            for (int playerindex = 0; playerindex < player.Length; playerindex++)
            {
                // Points run every 100 units from 100 past the start house's WalkZone.Y up to, but
                // not including, the target house's WalkZone.X.
                for (posx = housestart.PosX + (int)housestart.WalkZone.Y + 100; posx < movetohouse.PosX + (int)movetohouse.WalkZone.X; posx += 100)
                {
                    player[playerindex].MovePoints.Add(new Vector3(posx, movevecmod.X, nexthouseindex));
                    movevecmod.X += movevecmod.Y;
                    movevecmod.Y += movevecmod.Z;
                    movevecmod.Z += movevecmod.W;

                    // Each light sits 50 units left of its point at the height the next point will
                    // use, and colours cycle 0 to 3 starting from a random colour.
                    lights.Add(new Vector3(posx - 50, movevecmod.X, roundedrandom));
                    roundedrandom++;
                    if (roundedrandom > 3)
                    {
                        roundedrandom = 0;
                    }
                }
                // The final point sits 1 unit into the target house at the player's current
                // height.
                player[playerindex].MovePoints.Add(new Vector3(movetohouse.PosX + 1, player[playerindex].Position.Y, nexthouseindex));
            }
        }

        protected virtual void SaveGame()
        {
        }

        //**************************************************************************************************
        //* CheckLights
        //**************************************************************************************************
        protected virtual void CheckLights(int timems)
        {
            // Player 1 always moving to a given zone, we don't need to know which players are moving. It makes no difference.
            // This counter is used for multiplayer
            bool allmoving = false;
            // Despite its name, allmoving becomes true when any player has Moving 0 or 1, the
            // normal walking states; scripted zone states and the fall stop new buttons.
            for (int counter = 0; counter < player.Length; counter++)
            {
                if (player[counter].Moving < 2)
                {
                    allmoving = true;
                    break;
                }
            }

            if (allmoving == true)
            {
                // The interval is added rather than assigned so any overshoot carries over.
                // Example: nextlightchange -10 with lightchangespeed 2000 becomes 1990.
                nextlightchange -= timems;
                if (nextlightchange < 0)
                {
                    // Next light color
                    currentlightcolor = GetNextButtonColor();
                    buttonevents.AddButtonEvent(GetNextButton(currentlightcolor), (byte)dpaddirection);

                    nextlightchange += lightchangespeed;
                }
            }
            // The scroller advances on every call, even when no new button was issued.
            buttonevents.Update(timems);

            // Remove unused light indicastors
            for (int counter = lights.Count - 1; counter > -1; counter--)
            {
                // A light is culled once its X plus half the light texture width falls behind
                // camerax.
                if (lights[counter].X + lighttexture.Width / 2 < camerax)
                {
                    lights.RemoveAt(counter);
                }
            }
        }

        //**************************************************************************************************
        //* IncreaseLevel
        //**************************************************************************************************
        protected virtual void IncreaseLevel()
        {
            // Called each time a player finishes a move zone. Traced from Reset (round 0, speed
            // 2000): round 1 gives 1850, round 2 allows six colours and gives 1700, round 3
            // enables directions and resets to 1800 before subtracting, giving 1650, then 1500,
            // 1350 and 1200. Below 1250 the step drops to 50 per round, down to a floor of 100.
            roundnumber ++;
            if (roundnumber < 2)
            {
                buttonselectcount = 4;
            }
            if (roundnumber == 2)
            {
                buttonselectcount = 6;
            }
            if (roundnumber == 3)
            {
                dpadenabled = true;
                lightchangespeed = 1800;
            }
            if (lightchangespeed < 1250)
            {
                lightchangespeed -= 50;
            }
            else
            {
                lightchangespeed -= 150;
            }
            if (lightchangespeed < 100)
            {
                lightchangespeed = 100;
            }

            // Scroller speed is inversely proportional to the interval: 2000 ms gives 0.25 and
            // 1650 ms about 0.30, so buttons travel faster as rounds go up.
            buttonevents.Speed = (500f / lightchangespeed);
        }

        //**************************************************************************************************
        //* DrawLights
        //**************************************************************************************************
        protected virtual void DrawLights(SpriteBatch spritebatch)
        {
            Rectangle source, draw;
            
            for (int counter = 0; counter < lights.Count; counter++)
            {
                // A light is lit when its Z equals the current colour or equals it minus 4, so
                // index 0 lights for colours 0 and 4, 1 for 1 and 5, 2 for 2 and 6.
                if (lights[counter].Z == currentlightcolor || lights[counter].Z + 4 == currentlightcolor)
                {
                    draw = new Rectangle((int)(lights[counter].X - camerax), (int)lights[counter].Y, 42, 42);
                    // The lit sprite column comes from the current colour, not the light's own Z:
                    // colours 0 and 4 use column 1, 1 and 5 column 2, 2 and 6 column 3, and colour
                    // 3 falls to column 0.
                    switch (currentlightcolor)
                    {
                        case 0:
                            source = new Rectangle(1 * 128, 0, 128, 128);

                            break;

                        case 1:
                            source = new Rectangle(2 * 128, 0, 128, 128);

                            break;

                        case 2:
                            source = new Rectangle(3 * 128, 0, 128, 128);

                            break;

                        //Flick Colour
                        case 4:
                            source = new Rectangle(1 * 128, 0, 128, 128);

                            break;

                        case 5:
                            source = new Rectangle(2 * 128, 0, 128, 128);

                            break;

                        case 6:
                            source = new Rectangle(3 * 128, 0, 128, 128);

                            break;

                        default:
                            source = new Rectangle(0, 0, 128, 128);

                            break;
                    }

                    spritebatch.Draw(lighttexture, draw, source, Color.White);
                }
                else
                {
                    // Unlit lights use column 4 drawn at a third of 128, which integer division
                    // makes 42, the same size as a lit light.
                    source = new Rectangle(4 * 128, 0, 128, 128);
                    draw = new Rectangle((int)(lights[counter].X - camerax), (int)lights[counter].Y, (int)(source.Width / 3), (int)(source.Height / 3));

                    spritebatch.Draw(lighttexture, draw, source, Color.White);
                }
            }
        }

        //**************************************************************************************************
        //* DrawGameOver
        //**************************************************************************************************
        public virtual void DrawGameOver(SpriteBatch spritebatch)
        {
            Rectangle source, draw;

            source = new Rectangle(0, 0, gameovertexture.Width, gameovertexture.Height);
            // The panel is centred on 640 by 360, the middle of the 1280 by 720 draw area.
            draw = new Rectangle(640 - (gameovertexture.Width / 2), 360 - (gameovertexture.Height / 2), gameovertexture.Width, gameovertexture.Height);

            spritebatch.Draw(gameovertexture, draw, source, Color.White);

            int best = 0;
            for (int counter = 0; counter < player.Length; counter++ )
            {
                // The score is the farthest player's X in hundreds of units, truncated. Example: X
                // 12345 shows 123 METERS, centred horizontally at y 340.
                if ((int)(player[counter].Position.X / 100) > best)
                {
                    best = (int)(player[counter].Position.X / 100);
                }
            }
            Vector2 measure;
            measure = gamefont.MeasureString(best.ToString() + " METERS");
            spritebatch.DrawString(gamefont, best.ToString() + " METERS", new Vector2((640 - measure.X/2), (340)), Color.Yellow);

            
        }

        //**************************************************************************************************
        //* CheckGameOverMenuInput
        //**************************************************************************************************
        protected virtual bool CheckGameOverMenuInput(int timems)
        {
            // While the landing delay runs, input is ignored and the delay counts down to 0, so a
            // button still held when the fall ends does not pick an option.
            if (keydelay > 0)
            {
                keydelay -= timems;
                if (keydelay < 0)
                {
                    keydelay = 0;
                }
                return false;
            }
            KeyboardState current = Keyboard.GetState();
            for (int counter = 0; counter < player.Length; counter++)
            {
                // X or G restarts through Reset and returns false, keeping this screen; B or R
                // returns true to leave to the menu. The keyboard is checked on every player's
                // pass.
                if ((CheckAllInputs(Buttons.X, counter))  || (current.IsKeyDown(Keys.G)))
                {
                    Reset();
                    return false;
                }
                else if ((CheckAllInputs(Buttons.B, counter)) || (current.IsKeyDown(Keys.R)))
                {
                    return true;
                }
            }
            
            return false;
        }

        //**************************************************************************************************
        //* Reset
        //**************************************************************************************************
        public virtual void Reset()
        {
            // Rebuilds every world list and timer, then the first two houses. The player's start
            // height comes from the house one texture, so textures must already be loaded, and the
            // player array must exist from CreatePlayer.
            weather = new SnowWeather(-800, 2048, 656);
            houses = new List<ObjectHouseOne>();
            chimneys = new List<ForegroundObject>();
            lights = new List<Vector3>();
            windows = new List<BaseWindows>();
            extraobjects = new List<ForegroundObject>();
            presents = new List<ObjectThrower>();
            throwpoints = new List<Vector4>();
            gameplaystate = 0;
            lightchangespeed = 2000;
            buttonevents.Speed = (500f / lightchangespeed);
            currentlightcolor = 0;
            nextlightchange = 0;
            updatetimems = 0;
            speedmod = 85;
            Player[0].Position = new Vector2(0, 656 - BuildingTextureOne.Height - 120);
            camerax = 0;
            player[0].Mistakes = 0;
            player[0].InARow = 0;
            nexthouseindex = 0;
            // The first house goes at -500; house two follows at 1700, and NextHouseToGenerate 2
            // makes the next one spawned a house three.
            CreateHouseOne(-500);
            // The first zone of player 0 is given state 2 before house two adds its own zone.
            player[0].MoveZones[0].SetState = 2;
            CreateHouseTwo(1700);
            NextHouseToGenerate = 2;
            gameplaystate = 0;
            camerax = -640;
            roundnumber = 0;
            dpadenabled = false;
            // Default select count is always 4
            buttonselectcount = 4;
            buttonselectcount = 4;
        }

        /// <summary>
        /// Returns false here; derived classes can override it to read a specific controller.
        /// </summary>
        public virtual bool CheckAllInputs(PlayerIndex controller, Buttons button)
        {
            return false;
        }

        /// <summary>
        /// Reads only the gamepad assigned to that player; keyboard keys are checked separately by
        /// callers.
        /// </summary>
        public virtual bool CheckAllInputs(Buttons button, int playerindex)
        {
            if (GamePad.GetState(player[playerindex].GameController).IsButtonDown(button))
            {
                return true;
            }
            return false;
        }


       
        

        //**************************************************************************************************
        //* DrawSanta
        //**************************************************************************************************
        protected virtual void DrawSanta(SpriteBatch spritebatch)
        {
            Rectangle source, draw;
            for (int counter = 0; counter < player.Length; counter++)
            {
                if (player[counter].Active == true)
                {
                    source = player[counter].GetSourceRect();
                    // cameramod is the player's screen X minus 640, so the sprite is drawn 29
                    // units right of its screen position and 64 below, rotating about (64,64) by
                    // Angle degrees. Example: X 1000 with camerax 360 gives cameramod 0 and a draw
                    // X of 669.
                    int cameramod = (int)(player[counter].Position.X - camerax) - (1280 / 2);
                    draw = new Rectangle(669 + cameramod, (int)player[counter].Position.Y + 64, source.Width, source.Height);

                    // Moving selects the texture: 0 and 1 hanging, 3 and 5 jumping on, 4 falling,
                    // and any other value, such as 2, the plain Santa texture.
                    switch (player[counter].Moving)
                    {
                        case 0:
                            spritebatch.Draw(santahangingtexture[0], draw, source, Color.White, MathHelper.ToRadians(player[counter].Angle), new Vector2(64, 64), SpriteEffects.None, 0);
                            break;

                        case 1:
                            spritebatch.Draw(santahangingtexture[0], draw, source, Color.White, MathHelper.ToRadians(player[counter].Angle), new Vector2(64, 64), SpriteEffects.None, 0);
                            break;

                        case 3:
                            spritebatch.Draw(santajumpingontexture[0], draw, source, Color.White, MathHelper.ToRadians(player[counter].Angle), new Vector2(64, 64), SpriteEffects.None, 0);
                            break;

                        case 4:
                            spritebatch.Draw(santafallingtexture[0], draw, source, Color.White, MathHelper.ToRadians(player[counter].Angle), new Vector2(64, 64), SpriteEffects.None, 0);
                            break;

                        case 5:
                            spritebatch.Draw(santajumpingontexture[0], draw, source, Color.White, MathHelper.ToRadians(player[counter].Angle), new Vector2(64, 64), SpriteEffects.None, 0);
                            break;

                        default:
                            spritebatch.Draw(santatexture[0], draw, source, Color.White, MathHelper.ToRadians(player[counter].Angle), new Vector2(64, 64), SpriteEffects.None, 0);
                            break;
                    }
                }
            }
        }

        public virtual void DoVibrate(bool enabled)
        {
            // Skipped entirely in trial mode, while SwitchOffVibrate below applies regardless.
            if (gamerservicesmanager.IsTrialMode == false)
            {
                for (int counter = 0; counter < player.Length; counter++)
                {
                    player[counter].DoVibrate(enabled);
                }
            }
        }

        public virtual void ChangeInputDevice()
        {
        }


        protected bool CheckButtonIncorrect(bool buttonstate, bool[] dpadstate, int light, SoundManager soundfx, ref bool move, bool flagusedonerror, int playerindex)
        {
            // Acts only on a press while the player has not already used the current light. The
            // return value reports whether the colour matched, and move reports whether the player
            // should advance, so a matched colour with the wrong direction returns true with move
            // false.
            if ((buttonstate == true) && (player[playerindex].LightUsed == false))
            {
                if (currentlightcolor == light)
                {
                    if ((dpadenabled == true) && (dpaddirection > 0))
                    {
                        // dpadstate is indexed from 0 while directions run 1 to 4, hence the minus
                        // one.
                        if ((dpadstate[dpaddirection - 1] == true) | (dpaddirection == 0))
                        {
                            player[playerindex].InARow += 1;
                            // Mistakes never go below zero, so a run of correct presses only pays
                            // back mistakes already made.
                            if (player[playerindex].Mistakes > 0)
                            {
                                player[playerindex].Mistakes -= 1;
                            }
                            move = true;
                            player[playerindex].LightUsed = true;
                            return true;
                        }
                        else
                        {
                            player[playerindex].Mistakes += 1;
                            player[playerindex].InARow = 0;
                            soundfx.CreateSoundClip("miss");
                            move = false;
                            // flagusedonerror decides whether a wrong press also consumes the
                            // light or leaves it open for another try.
                            if (flagusedonerror == true)
                            {
                                player[playerindex].LightUsed = true;
                            }
                            return true;
                        }
                    }
                    else
                    {
                        player[playerindex].InARow += 1;
                        if (player[playerindex].Mistakes > 0)
                        {
                            player[playerindex].Mistakes -= 1;
                        }
                        move = true;
                        player[playerindex].LightUsed = true;
                        return true;
                    }
                }
                else
                {
                    player[playerindex].Mistakes += 1;
                    player[playerindex].InARow = 0;
                    soundfx.CreateSoundClip("miss");
                    move = false;
                    if (flagusedonerror == true)
                    {
                        player[playerindex].LightUsed = true;
                    }
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        //**************************************************************************************************
        //* CheckInputs
        //**************************************************************************************************
        protected virtual Vector2 CheckInputs(SoundManager soundfx, int p)
        {
            Vector2 moveby = new Vector2(0, 0);

            KeyboardState keystate = Keyboard.GetState();

            // Input is only taken while the player is idle; a started move sets Moving to 1, so
            // presses are ignored until MovePlayers brings it back to 0.
            if ((player[p].Moving == 0) && (player[p].Moving == 0))
            {
                bool move = false;
                int buttonstate = 0;
                GamePadState controllerstate = GamePad.GetState(player[p].GameController);

                // The scroller judges the gamepad first: 1 is a correct press, 0 a wrong one, and
                // -1 means no gamepad result, in which case the keyboard is judged the same way.
                // Keyboard results other than 1 or 0 change nothing.
                buttonstate = buttonevents.CheckUserInput(controllerstate, p);
                switch (buttonstate)
                {
                    case 1:
                        player[p].InARow += 1;
                        if (player[p].Mistakes > 0)
                        {
                            player[p].Mistakes -= 1;
                        }
                        move = true;
                        player[p].LightUsed = true;
                    break;

                    case 0:
                        player[p].Mistakes += 1;
                        player[p].InARow = 0;
                        soundfx.CreateSoundClip("miss");
                        player[p].LightUsed = true;
                        move = false;
                        break;

                    case -1:
                        // Check key board
                        switch (buttonevents.CheckUserInput(keystate, p))
                        {
                            case 1:
                                player[p].InARow += 1;
                                if (player[p].Mistakes > 0)
                                {
                                    player[p].Mistakes -= 1;
                                }
                                move = true;
                                player[p].LightUsed = true;
                            break;

                            case 0:
                                player[p].Mistakes += 1;
                                player[p].InARow = 0;
                                soundfx.CreateSoundClip("miss");
                                player[p].LightUsed = true;
                                move = false;
                                break;
                        }
                        break;

                }

                // Check for missed buttons
                if (buttonevents.CheckForMissedEvent(p)==true)
                {
                    soundfx.CreateSoundClip("miss");
                    player[p].Mistakes += 1;
                }

                // The mistake check runs before the move, so a correct press in the same call as a
                // fourth mistake still starts the fall. Example: Mistakes at 3 plus one wrong
                // press gives 4, which is over 3 and switches to state 1.
                if ((player[p].Mistakes > 3) && (debugmode == false))
                {
                    gameplaystate = 1;
                }
                else if ((move == true) || (debugmode == true))
                {
                    lightsmissed = 0;
                    moveby = player[p].MoveBy;
                    // The offset to the next move point is loaded into MoveBy and the point
                    // removed, so MovePoints must not be empty here; MovePlayers then walks the
                    // offset off.
                    moveby.X = player[p].MovePoints[0].X - player[p].Position.X;
                    moveby.Y = player[p].MovePoints[0].Y - player[p].Position.Y;
                    player[p].MovePoints.RemoveAt(0);
                    player[p].MoveBy = moveby;
                    player[p].Moving = 1;
                    player[p].LightUsed = true;
                    soundfx.CreateSoundClip("hit");
                }
            }
            
            // Zero unless a move started in this call.
            return moveby;
        }

        //**************************************************************************************************
        //* SantaFall
        //**************************************************************************************************
        protected virtual void SantaFall(int timems, int playerindex)
        {
            // Each 30 ms step drops the player 10 units and turns it 10 degrees, stopping the turn
            // at 180. Example: from Y 200 it takes 43 steps, about 1.3 seconds, to pass 624.
            player[playerindex].Position = new Vector2(player[playerindex].Position.X, player[playerindex].Position.Y + 10);
            player[playerindex].Moving = 4;
            player[playerindex].Angle += 10;

            if (player[playerindex].Angle > 180)
            {
                player[playerindex].Angle = 180;
            }

            // 624 is the top of the 32-high ground strip; passing it ends the fall, starts the
            // 1000 ms input delay and optionally saves.
            if (player[playerindex].Position.Y > 656 - 32)
            {
                gameplaystate = 2;
                keydelay = 1000;
                player[playerindex].DoVibrate(false);
                if (saveonfall == true)
                {
                    SaveGame();
                }
                
            }
        }

        public virtual void SwitchOffVibrate()
        {
            for (int counter = 0; counter < player.Length; counter++)
            {
                player[counter].DoVibrate(false);
            }
        }

        private void DrawExtraObjects(SpriteBatch spritebatch)
        {
            Rectangle source, draw;
            for (int counter = 0; counter < extraobjects.Count(); counter++)
            {
                // The whole texture is drawn, scaled to the object's stored size.
                source = new Rectangle(0, 0, extraobjects[counter].UseTexture.Width, extraobjects[counter].UseTexture.Height);
                draw = new Rectangle((int)(extraobjects[counter].PosX - camerax), (int)extraobjects[counter].PosY, extraobjects[counter].SizeX, extraobjects[counter].SizeY);

                spritebatch.Draw(extraobjects[counter].UseTexture, draw, source, Color.White);
            }
        }

        //**************************************************************************************************
        //* DoSantaJumpOn
        //**************************************************************************************************
        private void DoSantaJumpOn(int timems, int playerindex)
        {
            // The X step works as in MovePlayers: at most 5 per call until MoveBy.X is spent.
            float posx;

            // Move projectile by x from moveby array
            if (player[playerindex].MoveBy.X > 5)
            {
                posx = player[playerindex].Position.X + 5;
                player[playerindex].MoveBy = new Vector2(player[playerindex].MoveBy.X - 5, player[playerindex].MoveBy.Y);
            }
            else if (player[playerindex].MoveBy.X > 0)
            {
                posx = player[playerindex].Position.X + player[playerindex].MoveBy.X;
                player[playerindex].MoveBy = new Vector2(0, player[playerindex].MoveBy.Y);
            }
            else
            {
                posx = player[playerindex].Position.X;
            }

            float posy = player[playerindex].Position.Y;
            // The downward step starts at 5 plus JumpMod and grows by one each call, so the drop
            // speeds up. Example: MoveBy.Y 20 with JumpMod 0 moves 5, 6, 7 and then the last 2.
            int move = 5 + (int)player[playerindex].JumpMod;
            player[playerindex].JumpMod += 1;
            // Move projectile by y from moveby array
            if (player[playerindex].MoveBy.Y > 0)
            {
                if (player[playerindex].MoveBy.Y > move)
                {
                    posy = player[playerindex].Position.Y + move;
                    player[playerindex].MoveBy = new Vector2(player[playerindex].MoveBy.X, player[playerindex].MoveBy.Y - move);
                }
                else
                {
                    posy = player[playerindex].Position.Y + player[playerindex].MoveBy.Y;
                    player[playerindex].MoveBy = new Vector2(player[playerindex].MoveBy.X, 0);
                }
            }

            if (player[playerindex].MoveBy.Y < 0)
            {
                if (player[playerindex].MoveBy.Y < move)
                {
                    posy = player[playerindex].Position.Y + move;
                    player[playerindex].MoveBy = new Vector2(player[playerindex].MoveBy.X, player[playerindex].MoveBy.Y - move);
                }
                else if (player[playerindex].JumpMod < 0)
                {
                    posy = player[playerindex].Position.Y + move;
                    player[playerindex].MoveBy = new Vector2(player[playerindex].MoveBy.X, player[playerindex].MoveBy.Y - move);
                }
                else
                {
                    posy = player[playerindex].Position.Y + player[playerindex].MoveBy.Y;
                    player[playerindex].MoveBy = new Vector2(player[playerindex].MoveBy.X, 0);
                }
            }

            player[playerindex].Position = new Vector2(posx, posy);

            // Move camera in attempt to keep player centered + Move snow to match.
            float temp = player[playerindex].Position.X - 640;
            if (camerax < temp)
            {
                temp -= camerax;
                if (temp > 5)
                {
                    camerax += 5;
                    MoveCamera(5);
                }
                else
                {
                    camerax += temp;
                    MoveCamera(temp);
                }

            }
            CreateObjects();

            // Once both components are spent the player is idle again with Moving 0; otherwise
            // Moving stays 3.
            if ((player[playerindex].MoveBy.X == 0) && (player[playerindex].MoveBy.Y == 0))
            {
                player[playerindex].Jumping = 0;
                player[playerindex].Moving = 0;
            }
            else
            {
                player[playerindex].Moving = 3;
            }
        }

        //**************************************************************************************************
        //* DoSantaJumpOff
        //**************************************************************************************************
        private void DoSantaJumpOff(int timems, int playerindex)
        {
            // Same X handling as DoSantaJumpOn.
            float posx;

            // Move projectile by x from moveby array
            if (player[playerindex].MoveBy.X > 5)
            {
                posx = player[playerindex].Position.X + 5;
                player[playerindex].MoveBy = new Vector2(player[playerindex].MoveBy.X - 5, player[playerindex].MoveBy.Y);
            }
            else if (player[playerindex].MoveBy.X > 0)
            {
                posx = player[playerindex].Position.X + player[playerindex].MoveBy.X;
                player[playerindex].MoveBy = new Vector2(0, player[playerindex].MoveBy.Y);
            }
            else
            {
                posx = player[playerindex].Position.X;
            }

            float posy = player[playerindex].Position.Y;
            // The step is JumpMod read before it is raised and capped at 10, so the first call
            // with JumpMod 0 moves 0 units and later steps never exceed 10.
            int move = (int)player[playerindex].JumpMod;

            player[playerindex].JumpMod += 1;
            if (player[playerindex].JumpMod > 10)
            {
                player[playerindex].JumpMod = 10;
            }
            // Move projectile by y from moveby array
            if (player[playerindex].MoveBy.Y > 0)
            {
                if (player[playerindex].MoveBy.Y > move)
                {
                    posy = player[playerindex].Position.Y + move;
                    player[playerindex].MoveBy = new Vector2(player[playerindex].MoveBy.X, player[playerindex].MoveBy.Y - move);
                }
                else
                {
                    posy = player[playerindex].Position.Y + player[playerindex].MoveBy.Y;
                    player[playerindex].MoveBy = new Vector2(player[playerindex].MoveBy.X, 0);
                }
            }

            if (player[playerindex].MoveBy.Y < 0)
            {
                if (player[playerindex].MoveBy.Y < move)
                {
                    posy = player[playerindex].Position.Y + move;
                    player[playerindex].MoveBy = new Vector2(player[playerindex].MoveBy.X, player[playerindex].MoveBy.Y - move);
                }
                else if (player[playerindex].JumpMod < 0)
                {
                    posy = player[playerindex].Position.Y + move;
                    player[playerindex].MoveBy = new Vector2(player[playerindex].MoveBy.X, player[playerindex].MoveBy.Y - move);
                }
                else
                {
                    posy = player[playerindex].Position.Y + player[playerindex].MoveBy.Y;
                    player[playerindex].MoveBy = new Vector2(player[playerindex].MoveBy.X, 0);
                }
            }

            player[playerindex].Position = new Vector2(posx, posy);

            // Move camera in attempt to keep player centered + Move snow to match.
            float temp = player[playerindex].Position.X - 640;
            if (camerax < temp)
            {
                temp -= camerax;
                if (temp > 5)
                {
                    camerax += 5;
                    MoveCamera(5);
                }
                else
                {
                    camerax += temp;
                    MoveCamera(temp);
                }

            }
            CreateObjects();

            // Finishing here leaves Moving at 2 rather than 0, and an unfinished jump keeps Moving
            // at 5.
            if ((player[playerindex].MoveBy.X == 0) && (player[playerindex].MoveBy.Y == 0))
            {
                player[playerindex].Jumping = 0;
                player[playerindex].Moving = 2;
            }
            else
            {
                player[playerindex].Moving = 5;
            }
        }

        //**************************************************************************************************
        //* DrawDebug
        //**************************************************************************************************
        public void DrawDebug(SpriteBatch spritebatch)
        {
            int counter;
            Rectangle source = new Rectangle(0, 0, 5, 5);
            // Draws each of player 0's move zones with the green debug texture, spanning ZoneStart
            // to ZoneEnd on screen.
            for (counter = 0; counter < player[0].MoveZones.Count(); counter++)
            {
                Rectangle draw = new Rectangle((int)(player[0].MoveZones[counter].ZoneStart - camerax), player[0].MoveZones[counter].ZoneEnd +0,
                                                player[0].MoveZones[counter].ZoneEnd - player[0].MoveZones[counter].ZoneStart,
                                                (720) - player[0].MoveZones[counter].ZoneHeight);

                spritebatch.Draw(debuggreentexture, draw, source, Color.White);
            }
        }

        //**************************************************************************************************
        //* CreateWindow
        //**************************************************************************************************
        private void CreateWindow(int left, int top, int width, int height)
        {
            BaseWindows window;
            // Out of eight equal outcomes two give a candle window, one a boy, one a girl, and the
            // remaining four a static idle window; animated windows start at a random value from 0
            // to 3.
            int rndnum = rnd.Next(8);
            switch (rndnum)
            {
                case 0:
                    window = new BaseWindows(new Vector2(left, top), new Vector2(width, height), windowcandletexture, 4, 50, rnd.Next(4));
                    break;
                case 1:
                    window = new BaseWindows(new Vector2(left, top), new Vector2(width, height), windowboytexture, 5, 350, rnd.Next(4), 3000);
                break;
                case 2:
                    window = new BaseWindows(new Vector2(left, top), new Vector2(width, height), windowgirltexture, 5, 350, rnd.Next(4), 3000);
                break;
                case 3:
                    window = new BaseWindows(new Vector2(left, top), new Vector2(width, height), windowcandletexture, 4, 50, rnd.Next(4));
                break;
                default:
                    window = new BaseWindows(new Vector2(left, top), new Vector2(width, height), windowidletexture, 1, 0, 0);
                    break;
            }
            windows.Add(window);
        }

        //**************************************************************************************************
        //* UpdateWindows
        //**************************************************************************************************
        protected void UpdateWindows(int timems)
        {
            // Advanced with the 30 ms step only during normal play.
            for (int counter = 0; counter < windows.Count(); counter++)
            {
                windows[counter].Update(timems);
            }
        }

        //**************************************************************************************************
        //* CheckForMusicInput
        //**************************************************************************************************
        protected void CheckForMusicInput(SoundManager soundfx, ContentManager content, int timems)
        {
            // Trial mode keeps the first track, so input is ignored entirely.
            if (gamerservicesmanager.IsTrialMode == true)
            {
                return;
            }

            musicdelay -= timems;
            // Input is read only once the delay has gone below zero. Right overrides Left on the
            // keyboard, and any pad D-pad press overrides the keyboard, the last player checked
            // winning.
            if (musicdelay < 0)
            {
                musicdelay = 0;
                KeyboardState current = Keyboard.GetState();
                int change = 0;
                if (current.IsKeyDown(Keys.Left))
                {
                    change = -1;
                }
                if (current.IsKeyDown(Keys.Right))
                {
                    change = 1;
                }

                for (int counter = 0; counter < player.Length; counter++)
                {

                    if (CheckAllInputs(Buttons.DPadLeft, counter))
                    {
                        change = -1;
                    }
                    if (CheckAllInputs(Buttons.DPadRight, counter))
                    {
                        change = 1;
                    }
                }
                // Steps wrap around the three tracks: Right from 2 goes to 0, Left from 0 goes to
                // 2.
                currentmusic += change;
                if (currentmusic > 2)
                {
                    currentmusic = 0;
                }
                if (currentmusic < 0)
                {
                    currentmusic = 2; ;
                }
                if (change != 0)
                {
                    ChangeMusicTrack(soundfx, currentmusic, content);
                    // One second lockout after each change.
                    musicdelay = 1000;
                    
                }
            }
        }

        //**************************************************************************************************
        //* ChangeMusicTrack
        //**************************************************************************************************
        public void ChangeMusicTrack(SoundManager soundfx, int musicindex, ContentManager content)
        {
            // Trial mode always plays track 0 whatever index is asked for.
            if (gamerservicesmanager.IsTrialMode == true)
            {
                musicindex = 0;
            }

            switch (musicindex)
            {
                case 0:
                    soundfx.ChangeBackgroundTrack("jinglebells", content);
                    break;
                case 1:
                    soundfx.ChangeBackgroundTrack("track2", content);
                    break;
                case 2:
                    soundfx.ChangeBackgroundTrack("track3", content);
                    break;
            }
            // The index is stored even when it matches no case and no track change happened.
            currentmusic = musicindex;
        }

        //**************************************************************************************************
        //* DrawMusicPlayer
        //**************************************************************************************************
        private void DrawMusicPlayer(SpriteBatch spritebatch)
        {
            // The panel is built from four slices of one texture: a background stretched from 20
            // to 120 high, a header, the label row for the current track and a footer that differs
            // in trial mode.
            Rectangle source = new Rectangle(0, 235, 255, 20);
            Rectangle draw = new Rectangle(128, 65, 255, 120);
            spritebatch.Draw(musicplayertexture, draw, source, Color.White);

            source = new Rectangle(0, 0, 256, 30);
            draw = new Rectangle(128, 72, 256, 30);
            spritebatch.Draw(musicplayertexture, draw, source, Color.White);

            switch (currentmusic)
            {
                case 0:
                    source = new Rectangle(0, 150, 256, 25);
                    break;
                case 1:
                    source = new Rectangle(0, 180, 256, 25);
                    break;
                case 2:
                    source = new Rectangle(0, 205, 256, 25);
                    break;
            }
            draw = new Rectangle(128, 107, 255, 25);
            
            spritebatch.Draw(musicplayertexture, draw, source, Color.White);

            if (gamerservicesmanager.IsTrialMode == true)
            {
                source = new Rectangle(0, 107, 255, 40);
                draw = new Rectangle(128, 142, 255, 40);
            }
            else
            {
                source = new Rectangle(0, 75, 255, 30);
                draw = new Rectangle(128, 142, 255, 30);
            }
            spritebatch.Draw(musicplayertexture, draw, source, Color.White);
        }

        //**************************************************************************************************
        //* UpdatePresentThrower
        //**************************************************************************************************
        protected void UpdatePresentThrower()
        {
            // Both loops run backward so RemoveAt does not shift entries still to be visited; a
            // present is removed once MovePresent reports true.
            int counter = presents.Count - 1;
            for (; counter > -1; counter--)
            {
                if (presents[counter].MovePresent() == true)
                {
                    presents.RemoveAt(counter);
                }
            }

            counter = throwpoints.Count -1;
            for (; counter > -1; counter--)
            {
                // Each throw point fires once, when the first player passes its X, launching from
                // the player's position with a random sprite column of 0, 64, 128 or 192 and a
                // random starting spin.
                if (player[0].PosX > throwpoints[counter].X)
                {
                    int sourceoffset=0;
                    switch (rnd.Next(4))
                    {
                        case 0:
                            sourceoffset = 0;
                            break;
                        case 1:
                            sourceoffset = 64;
                            break;
                        case 2:
                            sourceoffset = 128;
                            break;
                        default:
                            sourceoffset = 192;
                            break;
                    }
                    presents.Add(new ObjectThrower(player[0].Position, new Vector2(throwpoints[counter].Z, 
                                                   throwpoints[counter].Y), throwpoints[counter].W, rnd.Next(360), sourceoffset));
                    throwpoints.RemoveAt(counter);
                }
            }
        }

        //**************************************************************************************************
        //* DrawPresents
        //**************************************************************************************************
        private void DrawPresents(SpriteBatch spritebatch)
        {
            for(int counter =0; counter < presents.Count(); counter++)
            {
                // Each present uses one 64-wide column of the sheet, drawn at 22 by 23 and rotated
                // about the column centre.
                Rectangle source = new Rectangle(presents[counter].SourceOffset, 0, 64, presentstexture.Height);
                Rectangle draw;
                int widthsize = 22, heightsize = 23;
                // Half the display size
                draw = new Rectangle((int)(presents[counter].PosX + widthsize / 2 - camerax), (int)presents[counter].PosY + heightsize / 2, widthsize, heightsize);
                spritebatch.Draw(presentstexture, draw, source, Color.White, MathHelper.ToRadians(presents[counter].SpinAngle), 
                                 new Vector2(32, presentstexture.Height / 2), SpriteEffects.None, 0);
            }
        }

        public virtual void DrawScrollerBar(SpriteBatch spritebatch)
        {
            // The bar is only drawn during normal play and while the first player walks or is idle
            // (Moving 0 or 1).
            if (gameplaystate != 0)
            {
                return;
            }

            // Don't draw scroller bar whilst sliding.
            if (player[0].Moving > 1)
            {
                return;
            }

            int counter;
            Rectangle source, draw, draw2;
            for (counter = 0; counter < buttonevents.ButtonsList.Count(); counter++)
            {
                // A plain button fills a 100 by 100 slot at 100 plus its scroll position; with a
                // direction it shrinks to 75 by 75 at 150 plus the position, and the direction
                // arrow takes the 75 units to its left. Alpha fades both.
                if (buttonevents.ButtonsList[counter].thumbstickdir == 0)
                {
                    // Display the button icon
                    source = GetButtonSourceRect(buttonevents.ButtonsList[counter].Button);

                    draw = new Rectangle(100 + buttonevents.ButtonsList[counter].DrawPosition, 500, 100, 100);
                    spritebatch.Draw(buttontexture, draw, source, Color.White * buttonevents.ButtonsList[counter].Alpha);
                    // If the button is used by the player, add the individual mark over it
                    if ((player.Length == 1) && (buttonevents.ButtonsList[counter].UsedByPlayer[0] == true))
                    {
                        if (buttonevents.ButtonsList[counter].PlayerSuccessful[0] == false)
                        {
                            // Black X
                            source = new Rectangle(768, 0, 128, 128);
                            spritebatch.Draw(buttontexture, draw, source, Color.White * buttonevents.ButtonsList[counter].Alpha);
                        }
                        else
                        {
                            // Yellow check mark
                            source = new Rectangle(768, 128, 128, 128);
                            spritebatch.Draw(buttontexture, draw, source, Color.White * buttonevents.ButtonsList[counter].Alpha);
                        }
                    }
                }
                else // Thumbstick is enabled
                {
                    //display the button icon
                    source = GetButtonSourceRect(buttonevents.ButtonsList[counter].Button);

                    draw = new Rectangle(150 + buttonevents.ButtonsList[counter].DrawPosition, 513, 75, 75);
                    spritebatch.Draw(buttontexture, draw, source, Color.White * buttonevents.ButtonsList[counter].Alpha);

                    switch (buttonevents.ButtonsList[counter].thumbstickdir)
                    {
                        case 1:
                            // Left
                            source = new Rectangle(4 * 128, 0, 128, 128);
                            break;
                        case 2:
                            // Up
                            source = new Rectangle(5 * 128, 1 * 128, 128, 128);
                            break;
                        case 3:
                            // Right
                            source = new Rectangle(4 * 128, 1 * 128, 128, 128);
                            break;
                        case 4:
                            // Down
                            source = new Rectangle(5 * 128, 0, 128, 128);
                            break;
                            
                    }

                    draw = new Rectangle(75 + buttonevents.ButtonsList[counter].DrawPosition, 513, 75, 75);
                    spritebatch.Draw(buttontexture, draw, source, Color.White * buttonevents.ButtonsList[counter].Alpha);

                    // If the button is used by the player, add the individual mark over it
                    if ((buttonevents.ButtonsList[counter].UsedByPlayer[0] == true) && (player.Count() == 1))
                    {
                        if (buttonevents.ButtonsList[counter].PlayerSuccessful[0] == false)
                        {
                            // Black X
                            source = new Rectangle(768, 0, 128, 128);
                            draw2 = new Rectangle(100 + buttonevents.ButtonsList[counter].DrawPosition, 500, 100, 100);
                            spritebatch.Draw(buttontexture, draw2, source, Color.White * buttonevents.ButtonsList[counter].Alpha);
                        }
                        else
                        {
                            // Yellow check mark
                            source = new Rectangle(768, 128, 128, 128);
                            draw2 = new Rectangle(100 + buttonevents.ButtonsList[counter].DrawPosition, 500, 100, 100);
                            spritebatch.Draw(buttontexture, draw2, source, Color.White * buttonevents.ButtonsList[counter].Alpha);
                        }
                    }
                }

            }
            // The target frame is two 128-wide halves at 590 and 662, green while a button is
            // inside the hit zone and yellow otherwise.
            draw = new Rectangle(590, 480, 128, 128);
            source = new Rectangle(0, 0, 128, 128);
            Color drawcolor;
            if (buttonevents.ItemInZone() == true)
            {
                drawcolor = Color.Green;
            }
            else
            {
                drawcolor = Color.Yellow;
            }
            spritebatch.Draw(bordertexture, draw, source, drawcolor);
            
            draw = new Rectangle(662, 480, 128, 128);
            source = new Rectangle(128, 0, 128, 128);
            spritebatch.Draw(bordertexture, draw, source, drawcolor);
        }

        /// <summary>
        /// Icons sit in a grid of 128 by 128 cells; any other button gets an empty rectangle and so
        /// draws nothing.
        /// </summary>
        protected Rectangle GetButtonSourceRect(Buttons button)
        {
            switch (button)
            {
                case Buttons.A:
                    return new Rectangle(0, 0, 128, 128);
                case Buttons.B:
                    return new Rectangle(1 * 128, 0, 128, 128);
                case Buttons.X:
                    return new Rectangle(1 * 128, 1 * 128, 128, 128);
                case Buttons.Y:
                    return new Rectangle(0, 1 * 128, 128, 128);
                case Buttons.RightTrigger:
                    return new Rectangle(3 * 128, 0, 128, 128);
                case Buttons.LeftTrigger:
                    return new Rectangle(3 * 128, 1 * 128, 128, 128);
                default:
                    return new Rectangle(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Colour indexes map to buttons: 0 B, 1 A, 2 X, 4 left trigger, 5 right trigger, and 3 or
        /// any other value Y.
        /// </summary>
        protected Buttons GetNextButton(int colornum)
        {
            switch (colornum)
            {
                case 0:
                    return Buttons.B;
                case 1:
                    return Buttons.A;
                case 2:
                    return Buttons.X;
                case 4:
                    return Buttons.LeftTrigger;
                case 5:
                    return Buttons.RightTrigger;
                default:
                    return Buttons.Y;

            }
        }
    }
}
