/*
 * Shows a carousel of five promotional pages over a fixed 1280x720 template, each page being a
 * cover image, a QR code image and a list of feature lines. The constructors load the template and
 * the font, then CreatePromotions fills three parallel collections whose entry i all describe the
 * same page. Draw renders the page chosen by displayindex. Either Update overload moves
 * displayindex left or right with wrap-around, or reports that the player wants to leave. Reset
 * should be called when the panel is opened: it restarts at the first page and arms an input delay
 * so a held button does not act at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Promotions_Panel
{
    public class Promotions
    {
        /// <summary>
        /// Parallel arrays indexed by displayindex. Both get exactly five entries, and
        /// promotions.Length drives both the wrap-around and the page counter.
        /// </summary>
        Texture2D[] promotions, qrtextures;
        /// <summary>
        /// One list of feature lines per page, added in the same order as the array slots, so
        /// descriptions[i] matches promotions[i] and qrtextures[i].
        /// </summary>
        List<List<string>> descriptions;
        Texture2D background;
        /// <summary>
        /// Current page, kept in 0..4 by the wrap-around in both Update overloads.
        /// </summary>
        int displayindex;
        SpriteFont font;
        Color fontcolor;
        /// <summary>
        /// Milliseconds left before input is read again. Update counts it down and sets it to 500
        /// after each page change. It starts at zero, so input is read from the first Update unless
        /// Reset is called.
        /// </summary>
        int keyboarddelay;

        /// <summary>
        /// Uses a font supplied by the caller; the other constructor loads its own font from
        /// content instead.
        /// </summary>
        public Promotions(ContentManager content,SpriteFont font,Color fontcolor)
        {
            background = content.Load<Texture2D>("Promotions/Template");
            displayindex = 0;
            this.font = font;
            this.fontcolor = fontcolor;
            CreatePromotions(content);
        }

        public Promotions(ContentManager content, Color fontcolor)
        {
            background = content.Load<Texture2D>("Promotions/Template");
            displayindex = 0;
            font = content.Load<SpriteFont>("Promotions/Font");
            this.fontcolor = fontcolor;
            CreatePromotions(content);
        }

        /// <summary>
        /// Loads each page's cover and QR textures into slot i and appends its feature lines, so
        /// the order of the descriptions.Add calls must follow the slot numbers. Each list holds
        /// four or five lines, which Draw stacks 50 pixels apart.
        /// </summary>
        void CreatePromotions(ContentManager content)
        {
            promotions = new Texture2D[5];
            qrtextures = new Texture2D[5];
            descriptions = new List<List<string>>();

            //load jigsaw jolt christmas
            promotions[0] = content.Load<Texture2D>("Promotions/JJXmas");
            qrtextures[0] = content.Load<Texture2D>("Promotions/JJXmasQR");

            List<String> descriptiontemp = new List<string>();
            descriptiontemp.Add("15 Jigsaw Puzzles To Complete");
            descriptiontemp.Add("3 Difficulty Modes");
            descriptiontemp.Add("Play Cooperatively with a friend");
            descriptiontemp.Add("Load Old Jigsaws To Resume Where You Left Off");
            descriptions.Add(descriptiontemp);
            //load alien siege
            promotions[1] = content.Load<Texture2D>("Promotions/AlienSiege");
            qrtextures[1] = content.Load<Texture2D>("Promotions/ASiegeQR");
            descriptiontemp = new List<string>();
            descriptiontemp.Add("Defend Your Cities From Alien Invasion");
            descriptiontemp.Add("Two Player Cooperative Play");
            descriptiontemp.Add("3 Difficulty Modes");
            descriptiontemp.Add("Four Different Worlds To Defend");
            descriptiontemp.Add("Upgrade Your Weapons To Enhance Your Defences");
            descriptions.Add(descriptiontemp);

            //load jigsaw jolt
            promotions[2] = content.Load<Texture2D>("Promotions/JJ");
            qrtextures[2] = content.Load<Texture2D>("Promotions/JJQR");
            descriptiontemp = new List<string>();
            descriptiontemp.Add("21 Different Puzzles");
            descriptiontemp.Add("Two Player Cooperative Play");
            descriptiontemp.Add("3 Difficulty Modes");
            descriptiontemp.Add("Load Old Jigsaws To Resume Where You Left Off");
            descriptions.Add(descriptiontemp);

            //load spaceman
            promotions[3] = content.Load<Texture2D>("Promotions/Spaceman");
            qrtextures[3] = content.Load<Texture2D>("Promotions/SpacemanQR");
            descriptiontemp = new List<string>();
            descriptiontemp.Add("Game Designed For Young Kids");
            descriptiontemp.Add("Three Different Mini Games To Play");
            descriptiontemp.Add("Maths Game With 3 Difficulty Levels");
            descriptiontemp.Add("10 Spot The Difference Games To Play");
            descriptiontemp.Add("Ten Jigsaws To Complete");
            descriptions.Add(descriptiontemp);

            //load starbeam
            promotions[4] = content.Load<Texture2D>("Promotions/Starbeam");
            qrtextures[4] = content.Load<Texture2D>("Promotions/StarbeamQR");
            descriptiontemp = new List<string>();
            descriptiontemp.Add("Protect The Human Race From Alien Invasion");
            descriptiontemp.Add("Four Different Levels With 3 Rounds Each");
            descriptiontemp.Add("Unique Worlds With Natural Hazards");
            descriptiontemp.Add("Five Unique Enemies To Defeat");
            descriptions.Add(descriptiontemp);



        }
        /// <summary>
        /// Draws the background, then the current page's cover scaled to 373x500, the QR image
        /// scaled to 150x150, and the feature lines. Source rectangles cover the whole texture, so
        /// any texture size is stretched to fit.
        /// </summary>
        public void Draw(SpriteBatch spritebatch)
        {
            Rectangle sourcerect = new Rectangle(0, 0, 1280, 720);
            Rectangle destrect = new Rectangle(0, 0, 1280, 720);
            spritebatch.Draw(background, destrect, sourcerect, Color.White);

            sourcerect = new Rectangle(0, 0, promotions[displayindex].Width, promotions[displayindex].Height);
            destrect = new Rectangle(128, 72, 373, 500);
            spritebatch.Draw(promotions[displayindex], destrect, sourcerect, Color.White);

            sourcerect = new Rectangle(0, 0, qrtextures[displayindex].Width, qrtextures[displayindex].Height);
            destrect = new Rectangle(1000, 450, 150, 150);
            spritebatch.Draw(qrtextures[displayindex], destrect, sourcerect, Color.White);

            // Lines start at y=150 and step 50 pixels, so the fifth line (x=4) lands at y=350.
            for (int x = 0; x < descriptions[displayindex].Count(); x++)
            {
                spritebatch.DrawString(font, descriptions[displayindex][x], new Vector2(550, 150 + x * 50), fontcolor);
            }

            // Centers the hint horizontally by subtracting half its measured width from 640, the
            // middle of the 1280-wide screen.
            Vector2 stringsize=font.MeasureString("Use Thumbsticks To See More Or Press B To Return To Main Menu");
            spritebatch.DrawString(font, "Use Thumbsticks To See More Or Press B To Return To Main Menu", new Vector2(640 - stringsize.X/2, 650), Color.Black);
            // Shows a one-based page counter; for example, displayindex 2 gives "3 Of 5".
            spritebatch.DrawString(font, (displayindex + 1) + " Of " + promotions.Length, new Vector2(710, 560), fontcolor);

        }

        /// <summary>
        /// Returns to the first page and blocks input for 500 ms, so a button still held from the
        /// previous screen neither flips a page nor exits.
        /// </summary>
        public void Reset()
        {
            keyboarddelay = 500;
            displayindex = 0;
        }
        /// <summary>
        /// returned true for exit main menu
        /// </summary>
        public bool Update(int timems, PlayerIndex player)
        {
            // While the delay runs, each call only subtracts the elapsed time and returns false.
            // For example, 500 ms at 16 ms per call takes 32 calls to reach zero, and input is
            // read on the call after that.
            if (keyboarddelay > 0)
            {
                keyboarddelay -= timems;
                if (keyboarddelay < 0)
                {
                    keyboarddelay = 0;
                }
                return false;
            }

            GamePadState pad = GamePad.GetState(player);
            KeyboardState keyb = Keyboard.GetState();

            // Uses the non-short-circuit | so every button is tested. Any of these on the given
            // pad, or B on the keyboard, returns true at once without moving the page.
            if (pad.IsButtonDown(Buttons.B) | pad.IsButtonDown(Buttons.Back) | pad.IsButtonDown(Buttons.Start) | keyb.IsKeyDown(Keys.B))
            {
                return true;
            }
            // Moves to the next page on any right input; a thumbstick counts only past half
            // deflection. Index 4 wraps to 0.
            if (pad.IsButtonDown(Buttons.A) | pad.IsButtonDown(Buttons.RightShoulder) | pad.IsButtonDown(Buttons.RightTrigger) | pad.IsButtonDown(Buttons.DPadRight)
                | pad.ThumbSticks.Left.X > 0.5f | pad.ThumbSticks.Right.X > 0.5f | keyb.IsKeyDown(Keys.Right))
            {
                displayindex++;
                if (displayindex > promotions.Length - 1)
                {
                    displayindex = 0;
                }
                keyboarddelay = 500;
            }

            // This is not an else. If right and left inputs are both held, the index moves forward
            // then back and ends unchanged, but the 500 ms delay is still set.
            if (pad.IsButtonDown(Buttons.LeftShoulder) | pad.IsButtonDown(Buttons.LeftTrigger) | pad.IsButtonDown(Buttons.DPadLeft)
                | pad.ThumbSticks.Left.X < -0.5f | pad.ThumbSticks.Right.X < -0.5f | keyb.IsKeyDown(Keys.Left))
            {
                displayindex--;
                if (displayindex < 0)
                {
                    displayindex = promotions.Length - 1;
                }
                keyboarddelay = 500;
            }

            return false;
        }

        /// <summary>
        /// Works like the other overload but polls all four gamepad indices in turn. The keyboard
        /// is tested inside each pass, so keyboard input takes effect on the first pass (pad 0).
        /// </summary>
        public bool Update(int timems)
        {
            if (keyboarddelay > 0)
            {
                keyboarddelay -= timems;
                if (keyboarddelay < 0)
                {
                    keyboarddelay = 0;
                }
                return false;
            }

            KeyboardState keyb = Keyboard.GetState();
            for (int pi = 0; pi < 4; pi++)
            {
                GamePadState pad = GamePad.GetState((PlayerIndex)pi);

                if (pad.IsButtonDown(Buttons.B) | pad.IsButtonDown(Buttons.Back) | pad.IsButtonDown(Buttons.Start) | keyb.IsKeyDown(Keys.B))
                {
                    return true;
                }
                if (pad.IsButtonDown(Buttons.A) | pad.IsButtonDown(Buttons.RightShoulder) | pad.IsButtonDown(Buttons.RightTrigger) | pad.IsButtonDown(Buttons.DPadRight)
                    | pad.ThumbSticks.Left.X > 0.5f | pad.ThumbSticks.Right.X > 0.5f | keyb.IsKeyDown(Keys.Right))
                {
                    displayindex++;
                    if (displayindex > promotions.Length - 1)
                    {
                        displayindex = 0;
                    }
                    keyboarddelay = 500;
                    // The break stops after the first pad that moved the page, so two pads pushing
                    // at once move only one step. A left input on that same pad is not checked.
                    break;
                }

                if (pad.IsButtonDown(Buttons.LeftShoulder) | pad.IsButtonDown(Buttons.LeftTrigger) | pad.IsButtonDown(Buttons.DPadLeft)
                    | pad.ThumbSticks.Left.X < -0.5f | pad.ThumbSticks.Right.X < -0.5f | keyb.IsKeyDown(Keys.Left))
                {
                    displayindex--;
                    if (displayindex < 0)
                    {
                        displayindex = promotions.Length - 1;
                    }
                    keyboarddelay = 500;
                    break;
                }
            }

            return false;
        }


    }
}
