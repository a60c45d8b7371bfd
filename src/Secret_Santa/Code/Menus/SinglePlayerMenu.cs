/*
 * Draws and drives the single-player menu: two play modes, a buy entry shown only in trial mode,
 * and a return entry, with two high-score tables beside them. CheckInput moves the highlight with
 * a delay between moves; on confirm it writes the chosen screen number into displayindex and
 * returns true. DrawFont paints the entries with the highlighted one in yellow. Draw adds the
 * score tables from the SavesManager, which must be assigned through SaveManager before Draw runs.
 * Reset should be called when the menu opens, so the highlight restarts at the top and held keys
 * are ignored for a second.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Secret_Santa.Code.Menus
{
    public class SinglePlayerMenu : MenuBase
    {
        SpriteFont menufont, scorefont;

        /// <summary>
        /// Selected entry, from 0 to 3. Entry 2 is the buy item and is skipped outside trial mode.
        /// </summary>
        int highlighted;
        /// <summary>
        /// Milliseconds left before input is read again.
        /// </summary>
        int delay;

        SavesManager savemanager;

        /// <summary>
        /// Write-only. Draw reads both score tables from the manager set here.
        /// </summary>
        public SavesManager SaveManager
        {
            set { savemanager = value; }
        }

        public SinglePlayerMenu(ContentManager content)
        {
            SnowTexture = content.Load<Texture2D>("SantaDash/LevelContent/snowflake");
            BackgroundTexture = content.Load<Texture2D>("SantaDash/Menus/mainmenu");

            menufont = content.Load<SpriteFont>("SantaDash/Fonts/menufont");
            scorefont = content.Load<SpriteFont>("SantaDash/Fonts/highscores");

        }

        ~SinglePlayerMenu()
        {
            SnowTexture = null;
            BackgroundTexture = null;
            menufont = null;
        }

        /// <summary>
        /// Used to draw the main game options
        /// </summary>
        /// <param name="spritebatch"></param>
        public override void DrawFont(SpriteBatch spritebatch)
        {
            // The highlighted entry is yellow and the rest are red. Rows sit 50 pixels apart from
            // y=400, centered on x=640.
            if (highlighted == 0)
                DrawCenteredText(spritebatch, menufont, "PLAY SANTA DASH", new Vector2(640, 400), Color.Yellow);
            else
                DrawCenteredText(spritebatch, menufont, "PLAY SANTA DASH", new Vector2(640, 400), Color.Red);
            if (highlighted == 1)
                DrawCenteredText(spritebatch, menufont, "PLAY 60 SECOND RUSH", new Vector2(640, 450), Color.Yellow);
            else
                DrawCenteredText(spritebatch, menufont, "PLAY 60 SECOND RUSH", new Vector2(640, 450), Color.Red);
            //display purchase item if in trial mode
            if (gamerservicesmanager.IsTrialMode)
            {
                if(highlighted==2)
                    DrawCenteredText(spritebatch, menufont, "BUY GAME", new Vector2(640, 500), Color.Yellow);
                else
                    DrawCenteredText(spritebatch, menufont, "BUY GAME", new Vector2(640, 500), Color.Red);
                if (highlighted == 3)
                    DrawCenteredText(spritebatch, menufont, "MAIN MENU", new Vector2(640, 550), Color.Yellow);
                else
                    DrawCenteredText(spritebatch, menufont, "MAIN MENU", new Vector2(640, 550), Color.Red);
            }
            else
            {
                // Outside trial mode the buy entry is not drawn and the main menu entry moves up
                // to y=500. It keeps index 3, so the mapping in CheckInput stays the same.
                if (highlighted == 3)
                    DrawCenteredText(spritebatch, menufont, "MAIN MENU", new Vector2(640, 500), Color.Yellow);
                else
                    DrawCenteredText(spritebatch, menufont, "MAIN MENU", new Vector2(640, 500), Color.Red);
            }
        }

        /// <summary>
        /// Reads only the given pad plus the keyboard. While delay runs, each call just counts down
        /// and returns false.
        /// </summary>
        public override bool CheckInput(PlayerIndex padindex, ref int displayindex,int timems)
        {
            GamePadState gp = GamePad.GetState(padindex);
            KeyboardState keyb = Keyboard.GetState();

            if (delay > 0)
            {
                delay -= timems;
                if (delay < 0)
                {
                    delay = 0;
                }
                return false;
            }
 
            GamePadThumbSticks sticks = gp.ThumbSticks;
            // Moving down clamps at 3 rather than wrapping. Outside trial mode, moving down from 1
            // lands on 2 and is bumped to 3, skipping the buy entry.
            if (sticks.Left.Y < -0.5f | keyb.IsKeyDown(Keys.Down) | gp.IsButtonDown(Buttons.DPadDown))
            {
                highlighted++;
                if(highlighted==2 & !gamerservicesmanager.IsTrialMode)
                {
                    highlighted=3;
                }
                if (highlighted > 3)
                {
                    highlighted = 3;
                }
             
                delay = 500;
            }
            // This is not an else, so down and up in the same call both apply. Outside trial mode,
            // moving up from 3 lands on 2 and is bumped to 1.
            if (gp.ThumbSticks.Left.Y > 0.5f | keyb.IsKeyDown(Keys.Up) | gp.IsButtonDown(Buttons.DPadUp))
            {
                highlighted--;
                if (highlighted == 2 & !gamerservicesmanager.IsTrialMode)
                {
                    highlighted = 1;
                }
                if (highlighted < 0)
                {
                    highlighted = 0;
                }
                delay = 500;
            }
            // Checked after navigation in the same call, so confirm acts on the entry just moved
            // to. Each entry returns its own screen number: entry 0 gives 1, entry 1 gives 7,
            // entry 2 gives 5, and entry 3 gives 0.
            if (gp.IsButtonDown(Buttons.A) | keyb.IsKeyDown(Keys.Enter))
            {
                switch (highlighted)
                {
                    case 0:
                        displayindex = 1;
                        return true;
                    case 1:
                        displayindex = 7;
                        return true;
                    case 2:
                        displayindex = 5;
                        return true;
                    case 3:
                        displayindex = 0;
                        return true;
                }
                delay = 250;
            }
            return false;
        }
        /// <summary>
        /// Ensures that key presses are invalidated when the menu first loads
        /// </summary>
        public void Reset()
        {
            // The 1000 ms delay is twice the 500 ms used between moves, giving extra time for a
            // button held over from the previous screen to be released.
            highlighted = 0;
            delay = 1000;
        }

        /// <summary>
        /// Treats pos as the text's center. For example, text measuring 200x40 at (640,400) is
        /// drawn from (540,380).
        /// </summary>
        void DrawCenteredText(SpriteBatch spritebatch, SpriteFont font, string text, Vector2 pos, Color color)
        {
            Vector2 size = font.MeasureString(text);

            pos -= size / 2;

            spritebatch.DrawString(font, text, pos, color);

        }

        public override void Draw(SpriteBatch spritebatch)
        {
            base.Draw(spritebatch);
            // The left table sits at x=40 and the right at x=940. DrawHighScores centers each
            // header 150 pixels right of its position.
            DrawHighScores(spritebatch, new Vector2(40, 315), savemanager.SinglePlayerScores, "Dash Leaders");
            DrawHighScores(spritebatch, new Vector2(940, 315), savemanager.SinglePlayerRushSaves, "Rush leaders");
        }

        /// <summary>
        /// Lists up to five entries and skips slots whose Name is null, so scores.saveditems must
        /// hold at least five items. Rows step 30 pixels down from position.Y+60, showing rank,
        /// trimmed name and distance in meters at fixed x offsets.
        /// </summary>
        void DrawHighScores(SpriteBatch spritebatch, Vector2 position, Code.Save.GameSave scores, string header)
        {
            Vector2 size = menufont.MeasureString(header);
            spritebatch.DrawString(menufont, header, new Vector2((int)(position.X + 150) - size.X / 2, position.Y + 10), Color.Yellow);

            if (gamerservicesmanager.IsTrialMode == false)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (scores.saveditems[i].Name != null)
                    {
                        spritebatch.DrawString(scorefont, (i + 1) + ".", new Vector2(position.X + 10, position.Y + 60 + i * 30), Color.Red);
                        spritebatch.DrawString(scorefont, scores.saveditems[i].Name.Trim(), new Vector2(position.X + 30, position.Y + 60 + i * 30), Color.Red);
                        spritebatch.DrawString(scorefont, scores.saveditems[i].Distance.ToString() + "m", new Vector2(position.X + 235, position.Y + 60 + i * 30), Color.Red);
                    }
                }
            }
            else
            {
                // In trial mode the table is replaced by a two-line notice centered on the same
                // column.
                size = scorefont.MeasureString("SCORES NOT AVAILABLE");
                spritebatch.DrawString(scorefont, "SCORES NOT AVAILABLE", new Vector2(position.X+150 - size.X / 2, position.Y + 100),Color.Red);
                size = scorefont.MeasureString("IN TRIAL MODE");
                spritebatch.DrawString(scorefont, "IN TRIAL MODE", new Vector2(position.X + 150 - size.X / 2, position.Y + 140), Color.Red);
            }
            
        }
    }
}
