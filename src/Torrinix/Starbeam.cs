/*
 * Sets up the display and the shared game objects, then sends each frame's update and draw to
 * whichever screen Global.DisplayMenuIndex selects. A constructor stores the graphics manager,
 * sprite batch and content manager, sets the back buffer size, and fills Global's resolution and
 * window rectangles. Initialize must be called next: it runs LoadContent for the font, base
 * textures, game over screen and explosions, then builds the menus into Global. Update and Draw
 * switch on the same index, so the screen that is updated is the screen that is drawn; Update
 * returns false only for index -1, after resetting it to 0.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace Torrinix
{
	/// <summary>
	/// Holds no game state of its own beyond the injected graphics objects and the font texture;
	/// the screens and the current index all live in Global.
	/// </summary>
	public class Starbeam
	{
		GraphicsDeviceManager graphics; 
        SpriteBatch spriteBatch;
        ContentManager Content;

        Texture2D FontTexture;

        ~Starbeam()
        {
        }

        public Starbeam(GraphicsDeviceManager graphicsd, SpriteBatch spriteb, ContentManager content)
        {
            int nWidth;
            int nHeight;
            float fScale1 = (float)((double)1.0F / 1280.0F);
            float fScale2 = (float)((double)1.0F / 720.0F); 
            float fScale, Adj2, Adj1;
            int OffsetX;


            graphics = graphicsd;
            spriteBatch = spriteb;
            Content = content;

            // The preferred size is read here, before the lines below overwrite it with 1280x720,
            // so Global.Resolution keeps the size that was configured before this constructor ran.
            nWidth = graphics.PreferredBackBufferWidth;
            nHeight = graphics.PreferredBackBufferHeight;

            fScale = fScale1 * nWidth;
            Adj2 = fScale2 * nHeight;

            
            if (fScale > Adj2)
            {
                fScale = Adj2;

                Adj1 = nWidth - (nHeight * fScale);
                OffsetX = (int)(Adj1 / 2.0);
            }
            else
            {
                OffsetX = 0;
            }


            // If the preferred size was 800x480, Resolution becomes (800, 480, 1, 1), yet the back
            // buffer is then requested at 1280x720.
            Global.Resolution = new Vector4(nWidth, nHeight, 1.0F, 1.0F);
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferredBackBufferWidth = 1280;

            graphics.IsFullScreen = false;

            // Both rectangles use the 1280x720 coordinate space; the game window covers only the
            // top 600 rows of it.
            Global.GameWindow = new Rectangle(0, 0, 1280, 600);
            Global.DisplayWindow = new Rectangle(0, 0, 1280, 720);
            
        }

        public Starbeam(GraphicsDeviceManager graphicsd, SpriteBatch spriteb, ContentManager content, int ResX, int ResY)
        {
            int nWidth;
            int nHeight;
            float fScale1 = (float)((double)1.0F / 1280.0F);
            float fScale2 = (float)((double)1.0F / 720.0F);
            float fScale, Adj2, Adj1;
            int OffsetX;

            graphics = graphicsd;
            Content = content;
            spriteBatch = spriteb;

            // The supplied resolution replaces the back buffer's preferred size, and
            // Global.Resolution records it before the back buffer is set from it.
            nWidth = ResX;
            nHeight = ResY;

            fScale = fScale1 * nWidth;
            Adj2 = fScale2 * nHeight;

            if (fScale > Adj2)
            {
                fScale = Adj2;

                Adj1 = nWidth - (nHeight * fScale);
                OffsetX = (int)(Adj1 / 2.0);
            }
            else
            {
                OffsetX = 0;
            }

            Global.Resolution = new Vector4(ResX, ResY, 1.0F, 1.0F);
            graphics.PreferredBackBufferWidth = (int)Global.Resolution.X;
            graphics.PreferredBackBufferHeight = (int)Global.Resolution.Y;
            graphics.IsFullScreen = false;

           
            // Only this constructor sets the content root, and the asset paths in LoadContent are
            // relative to it; the other constructor keeps whatever root the content manager
            // already had.
            Content.RootDirectory = "Content";

            Global.ScreenScale = 0.8F;

            Global.GameWindow = new Rectangle(0, 0, 1280, 600);
            Global.DisplayWindow = new Rectangle(0, 0, 1280, 720);

        }

		/// <summary>
		/// Allows the game to perform any initialization it needs to before starting to run.
		/// Loads the base content and creates all menus and screens.
		/// </summary>
		public void Initialize()
		{
            // LoadContent has to run first because FontTexture, which the FontManager below needs,
            // is only assigned there, and it also creates Global.GameEnd.
            LoadContent();

            Global.mainMenu = new MainMenu(graphics, spriteBatch, Content);
            Global.SplashMenu = new SplashScreen(graphics, spriteBatch, Content);

            Global.PauseScreen = new PauseMenu(graphics,spriteBatch,Content);
            Global.VideoMenu = new Video_Menu(graphics, spriteBatch, Content);
            Global.SplashStart = new Splash(graphics, spriteBatch, Content);
            Global.SoundMenu = new Sound_Menu(graphics, spriteBatch, Content);
            Global.HighScoresMenu = new HighScores(graphics, spriteBatch, Content);
            Global.ContinueMenu = new ContinueScreen(graphics, spriteBatch, Content);
            Global.PurchaseScreen = new PurchaseMenu(graphics, spriteBatch, Content);
            Global.GameCompleteScreen = new clsGameFinished(Content);

            Global.GameFont = new FontManager(FontTexture);

            // These entries are appended to the list, so calling Initialize a second time adds all
            // five resolutions again.
            Global.ResolutionsAvailable.Add(new Vector2((float)480, (float)320));
            Global.ResolutionsAvailable.Add(new Vector2((float)640, (float)480));
            Global.ResolutionsAvailable.Add(new Vector2((float)800, (float)480));
            Global.ResolutionsAvailable.Add(new Vector2((float)1280, (float)720));
            Global.ResolutionsAvailable.Add(new Vector2((float)1920, (float)1080));
            // Music and sound effect volumes both start at 50, and the player name starts with a
            // fixed default.
            Global.SoundManager.MusicVolume = 50;
            Global.SoundManager.SoundFXVolume = 50;
            Global.PlayerAccountName = "Unknown Hero";

		}

		/// <summary>
		/// Loads the fixed base content: font texture, base textures, game over screen and explosions.
		/// </summary>
		private void LoadContent()
		{
            // Load fixed static content
            String ContentRoot = Content.RootDirectory; 


            // The path is resolved against the content root, so with a root of "Content" this
            // loads Content/Starbeam/MainMenu/font.
            FontTexture = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Starbeam/MainMenu/font"); ;

            Global.TextureManager.LoadBaseTextures(Content);


            Global.GameEnd = new GameOver(graphics, spriteBatch, Content);

			// Fills slots 0 to 49, so Global.Explosions needs at least 50 elements or this loop
			// throws IndexOutOfRangeException.
			for (int i = 0; i < 50; i++)
			{
				Global.Explosions[i] = new Explosion();
			}

        }




		/// <summary>
		/// UnloadContent will be called once per game and is the place to unload
		/// all content.
		/// </summary>
		public void UnloadContent()
		{
		}

		/// <summary>
		/// Allows the game to run logic such as updating the world,
		/// checking for collisions, gathering input, and playing audio.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		public bool Update(GameTime gameTime)
		{	
			int elapsedTime;
			
			// TimeSpan.Milliseconds is only the millisecond part, from 0 to 999, and not the
			// total; a frame of 1.5 seconds gives 500 here.
			elapsedTime = (int) gameTime.ElapsedGameTime.Milliseconds;
			// The sound manager is checked every frame, before the active screen updates.
			Global.SoundManager.SoundCheck();
		    // Some screens are given the millisecond count and others the full GameTime, so a new
		    // case has to match the signature of its screen.
		    switch (Global.DisplayMenuIndex)
			{
                case 0:
                    Global.SplashMenu.Update(elapsedTime);
					break;
                case 1:   // Top Menu for NEW GAME game state
                    Global.mainMenu.Update(elapsedTime);
                    break;

                case 2:
                    Global.GameEnd.Update(gameTime);
                    break;
                case 3:
                    Global.PauseScreen.Update(gameTime);
                    break;
                case 4:
                    Global.VideoMenu.Update(gameTime);
                    break;
                case 5:
                    Global.SplashStart.Update(gameTime);
                    break;
                case 6:
                    Global.SoundMenu.Update(gameTime);
                    break;
                case 7:
                    Global.HighScoresMenu.Update(gameTime);
                    break;
                case 8:
                    Global.ContinueMenu.Update(gameTime);
                    break;

                case 9:
                    // Passes the same millisecond part that elapsedTime already holds.
                    Global.GameCompleteScreen.Update(gameTime.ElapsedGameTime.Milliseconds);
                    break;
                case 10:
                    // The purchase screen is the only screen that receives the content manager on
                    // each update.
                    Global.PurchaseScreen.Update(gameTime , Content);
                    break;

                case 11:   // Operational state of game at level 1
                    // Nothing in this class creates the level objects, so LevelOne to LevelFour
                    // must be assigned in Global before the index is set to 11 to 14.
                    Global.LevelOne.Update(elapsedTime);
                    break;

                case 12:   // Operational state of game at level 2
                    Global.LevelTwo.Update(elapsedTime);
                    break;

                case 13:   // Operational state of game at level 3
                    Global.LevelThree.Update(elapsedTime);
                    break;

                case 14:   // Operational state of game at level 4
                    Global.LevelFour.Update(elapsedTime);
                    break;

                // Index -1 updates no screen: it resets to the splash screen and returns false to
                // tell the caller that the game is starting over.
                case (-1):  // Start game over with reseting screen choice back to Splash Screen

                    Global.DisplayMenuIndex = 0;
                    return false;

                case 99:  // Screen resize Mode
                    // The resize screen is the only one that is also given Global.Controller.
                    Global.ResizeScreen.DoGameUpdate(elapsedTime, Global.Controller);
                    break;

                case 98:  // Trailer Mode
                    // When the trailer's Update returns true, the index moves to the purchase
                    // screen (10), the music switches to the "mainmenu" track, and the purchase
                    // screen is reset so it opens from its start.
                    if (Global.TrailerScreen.Update(elapsedTime))
                    {
                        Global.DisplayMenuIndex = 10;
                        Global.SoundManager.ChangeBackgroundTrack("mainmenu", Content);
                        Global.PurchaseScreen.Reset();
                    }
                    break;

                // Any index that is not listed, such as 15 or 50, behaves like index 1 and runs
                // the main menu.
                default:
                    Global.mainMenu.Update(elapsedTime);
					break;
			}

            return true;
		}

		/// <summary>
		/// This is called when the game should draw itself.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		public void Draw(GameTime gameTime)
		{
			
		    // Uses the same index mapping as Update, so the screen updated this frame is the
		    // screen drawn.
		    switch (Global.DisplayMenuIndex)
			{
                case 0:
                    Global.SplashMenu.Draw(gameTime);
                    break;
                case 1:  // Top Menu for NEW GAME game state
                    Global.mainMenu.Draw(gameTime);
                    break;

                case 2:
                    Global.GameEnd.Draw(gameTime);
                    break;

                case 3:
                    Global.PauseScreen.Draw(gameTime);
                    break;

                case 4:
                    Global.VideoMenu.Draw(gameTime);
                    break;

                case 5:
                    Global.SplashStart.Draw(gameTime);
                    break;

                case 6:
                    Global.SoundMenu.Draw(gameTime);
                    break;

                case 7:
                    Global.HighScoresMenu.Draw(gameTime);
                    break;
                case 8:
                    Global.ContinueMenu.Draw(gameTime);
                    break;

                case 9:
                   // The game complete screen and the trailer draw straight to the shared sprite
                   // batch, with no Begin or End in this method.
                   Global.GameCompleteScreen.Draw(spriteBatch);
                    break;

                case 10:
                    Global.PurchaseScreen.Draw(gameTime);
                    break;

                case 11:   // Operational state of game at level 1
                    Global.LevelOne.Draw(gameTime);
                    break;

                case 12:   // Operational state of game at level 2
                    // Drawing level two drops the reference to level one, so that level can be
                    // collected; each level case clears only the level just before it, so jumping
                    // from 11 to 13 leaves LevelOne set.
                    if (Global.LevelOne != null)
                    {
                        Global.LevelOne = null;
                    }
                    Global.LevelTwo.Draw(gameTime);
                    break;

                case 13:   // Operational state of game at level 3
                    if (Global.LevelTwo != null)
                    {
                        Global.LevelTwo = null;
                    }
                    Global.LevelThree.Draw(gameTime);
                    break;

                case 14:   // Operational state of game at level 4
                    if (Global.LevelThree != null)
                    {
                        Global.LevelThree = null;
                    }
                    Global.LevelFour.Draw(gameTime);
                    break;

                case 98:  // Trailer Mode
                    Global.TrailerScreen.Draw(spriteBatch);
                    break;

                case 99:  // Screen resize Mode
                    // The resize screen is the only screen whose drawing is wrapped in Begin and
                    // End here, because it draws into the batch it is given.
                    spriteBatch.Begin();
                    Global.ResizeScreen.Draw(spriteBatch);
                    spriteBatch.End();
                    break;

                // Index -1 draws nothing; Update has already reset the index to 0.
                case (-1):  // Start game over with reseting screen choice back to Splash Screen
                    break;

                default:
                    Global.mainMenu.Draw(gameTime);
					break;
			}

		}

	}
}
