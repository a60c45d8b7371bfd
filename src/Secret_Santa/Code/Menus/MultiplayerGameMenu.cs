/*
 * Runs a four-row menu over the shared snowy background, beside panels showing the latest
 * cooperative result and a list of race winners. GamerServicesManager and SaveManager must be set
 * before use, because the rows, the input rules and both panels read the trial flag and the saves.
 * Reset selects the top row and starts a one-second lockout. Each frame, CheckInput spends the
 * elapsed milliseconds against that lockout, then moves the highlight or reports a choice through
 * displayindex. Draw paints the background, snow and rows before the two panels.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Secret_Santa.Code.Save;

namespace Secret_Santa.Code.Menus
{
    public class MultiplayerGameMenu:MenuBase
    {
        SpriteFont menufont;        
        SpriteFont scorefont;
        /// <summary>
        /// Selected row, 0 to 3. Row 2 is BUY GAME, which is drawn only in trial mode, so outside
        /// trial mode navigation steps over 2.
        /// </summary>
        int highlighted;
        /// <summary>
        /// Milliseconds left before input is read again. Reset and each move set it, and CheckInput
        /// counts it down.
        /// </summary>
        int delay;
        SavesManager savemanager;
        public SavesManager SaveManager { set { savemanager=value;} }


        public MultiplayerGameMenu(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            SnowTexture=content.Load<Texture2D>("SantaDash/LevelContent/snowflake");               
            BackgroundTexture=content.Load<Texture2D>("SantaDash/Menus/mainmenu");               
            menufont=content.Load<SpriteFont>("SantaDash/Fonts/menufont");              
            scorefont=content.Load<SpriteFont>("SantaDash/Fonts/highscores");              
        }

        ~MultiplayerGameMenu()
        {
            SnowTexture=null;
            BackgroundTexture=null;
            menufont=null;
        }

        public override void DrawFont(SpriteBatch spritebatch)
        {
            // Row 1 is drawn at y 450 and row 0 at y 400, so row 0 is the top entry. The selected
            // row is yellow and the others are red.
            if (highlighted==1) DrawCenteredText(spritebatch,menufont,"COOP PLAY",new Vector2(1280/2,450),Color.Yellow);
            else DrawCenteredText(spritebatch,menufont,"COOP PLAY",new Vector2(1280/2,450),Color.Red);

            if (highlighted==0) DrawCenteredText(spritebatch,menufont,"SANTA RACE",new Vector2(1280/2,400),Color.Yellow);
            else DrawCenteredText(spritebatch,menufont,"SANTA RACE",new Vector2(1280/2,400),Color.Red);


            // Outside trial mode BUY GAME is not drawn, and MAIN MENU moves up from 550 to 500 so
            // no gap is left.
            if (gamerservicesmanager.IsTrialMode==true)
            {
                if (highlighted==2) DrawCenteredText(spritebatch,menufont,"BUY GAME",new Vector2(1280/2,500),Color.Yellow);
                else DrawCenteredText(spritebatch,menufont,"BUY GAME",new Vector2(1280/2,500),Color.Red);

                if (highlighted==3) DrawCenteredText(spritebatch,menufont,"MAIN MENU",new Vector2(1280/2,550),Color.Yellow);
                else DrawCenteredText(spritebatch,menufont,"MAIN MENU",new Vector2(1280/2,550),Color.Red);
            }
            else
            {
                if (highlighted==3) DrawCenteredText(spritebatch,menufont,"MAIN MENU",new Vector2(1280/2,500),Color.Yellow);
                else DrawCenteredText(spritebatch,menufont,"MAIN MENU",new Vector2(1280/2,500),Color.Red);
            }
        }

        /// <summary>
        /// Returns true only when a row is confirmed, with displayindex set for the caller;
        /// otherwise displayindex is left untouched.
        /// </summary>
        public override bool CheckInput(PlayerIndex padindex,ref int displayindex,int timems)
        {
            GamePadState pad=GamePad.GetState(padindex);
            KeyboardState kboard=Keyboard.GetState();

            // The call that brings the lockout to zero still returns without reading input.
            // Example: 500 ms at 16 ms per call skips 32 calls.
            if (delay>0)
            {
                delay-=timems;
                if (delay<0) delay=0;
                return(false);
            }
                                    
            GamePadThumbSticks sticks=pad.ThumbSticks;            
            // Outside trial mode, moving down from row 1 lands on 2 and jumps to 3, and moving
            // down from 3 clamps at 3. The up branch below mirrors this, going from 3 to 1.
            if ((sticks.Left.Y<-0.5f) || (kboard.IsKeyDown(Keys.Down))|| (pad.IsButtonDown(Buttons.DPadDown)))
            {
                highlighted++;
                if ((highlighted==2) && (gamerservicesmanager.IsTrialMode==false)) highlighted=3;
                if (highlighted>3) highlighted=3;
                delay=500;
            }
            if ((pad.ThumbSticks.Left.Y>0.5f) || (kboard.IsKeyDown(Keys.Up))|| (pad.IsButtonDown(Buttons.DPadUp)))
            {
                highlighted--;
                if ((highlighted==2) && (gamerservicesmanager.IsTrialMode==false)) highlighted=1;
                if (highlighted<0) highlighted=0;
                delay=500;
            }
            if ((pad.IsButtonDown(Buttons.A) || (kboard.IsKeyDown(Keys.Enter)))) 
            {
                // Rows map to displayindex values 2, 11, 5 and 0, which the caller interprets.
                switch (highlighted)
                {
                    case 1 : displayindex=2;return(true);
                    case 0 : displayindex=11;return(true);
                    case 2 : displayindex=5;return(true);
                    case 3 : displayindex=0;return(true);
                }
                delay=250;
            }
            return(false);
        }

        /// <summary>
        /// Ignores input for the next 1000 ms of elapsed time passed to CheckInput, so a button
        /// still held when the menu appears is not taken as a choice.
        /// </summary>
        public void Reset() { highlighted=0;delay=1000; }

        /// <summary>
        /// Subtracting half the measured size makes pos the centre of the text rather than its
        /// top-left corner.
        /// </summary>
        void DrawCenteredText(SpriteBatch spritebatch,SpriteFont font,string text,Vector2 pos,Color color)
        {            
            Vector2 origin=font.MeasureString(text)/2;
            spritebatch.DrawString(font,text,pos-origin,color);
        }


        public override void Draw(SpriteBatch spritebatch)
        {
            base.Draw(spritebatch);

            DrawCoopScores(spritebatch,new Vector2(40,315),savemanager.CoopSaves,"LAST COOP GAME");
            DrawRaceScores(spritebatch,new Vector2(940,315),savemanager.MultiplayerRaceSaves,"RACE WINNERS");
        }

        /// <summary>
        /// Shows only the first coop save. The header and messages are centred in a 300-pixel
        /// column at position.X + 150 − width / 2; for example, a 120-pixel header at x 40 starts
        /// at 130.
        /// </summary>
        void DrawCoopScores(SpriteBatch spritebatch,Vector2 position,CoopGameSave scores,string header)
        {
            Vector2 size;

            size=menufont.MeasureString(header);
            spritebatch.DrawString(menufont,header,new Vector2(((int)position.X+(int)(300/2))-size.X/2,position.Y+10),Color.Yellow);

            if (gamerservicesmanager.IsTrialMode==false)
            {
		            // A distance of 0 is taken to mean no game has been saved.
		            if (scores.saveditems[0].Distance!=0)
		            {
		                spritebatch.DrawString(scorefont,"PLAYERS",new Vector2(position.X+10,position.Y+60),Color.Yellow);

		                // Draws up to four names, 20 pixels apart. A null name is skipped but
		                // keeps its slot, which leaves a blank line.
		                for (int i=0;i<4;i++)
		                {
		                    if (scores.saveditems[0].Names[i]!=null)
		                    {
		                        spritebatch.DrawString(scorefont,scores.saveditems[0].Names[i].Trim(),new Vector2(position.X+10+20,position.Y+90+(i*20)),Color.Red);
		                    }
		                }
		
		                size=scorefont.MeasureString("DISTANCE: "+scores.saveditems[0].Distance.ToString()+"M");
		                spritebatch.DrawString(scorefont,"DISTANCE: "+scores.saveditems[0].Distance.ToString()+"M",new Vector2(position.X+(int)(300/2)-size.X/2,position.Y+200),Color.Yellow);                
		            }
		            else
		            {
		                size=scorefont.MeasureString("NO RESULTS");
		                spritebatch.DrawString(scorefont,"NO RESULTS",new Vector2(position.X+(int)(300/2)-size.X/2,position.Y+50),Color.Red);
		            }
            }
            else
            {
                size=scorefont.MeasureString("SCORES NOT AVAILABLE");
                spritebatch.DrawString(scorefont,"SCORES NOT AVAILABLE",new Vector2(position.X+(int)(300/2)-size.X/2,position.Y+100),Color.Red);
                size=scorefont.MeasureString("IN TRIAL MODE");
                spritebatch.DrawString(scorefont,"IN TRIAL MODE",new Vector2(position.X+(int)(300/2)-size.X/2,position.Y+140),Color.Red);
            }
        }

        /// <summary>
        /// Lists the first five race saves as rank, name and distance, in columns at +10, +30 and
        /// +235, with rows 30 pixels apart.
        /// </summary>
        void DrawRaceScores(SpriteBatch spritebatch,Vector2 position,GameSave scores,string header)
        {
            Vector2 size;

            size=menufont.MeasureString(header);
            spritebatch.DrawString(menufont,header,new Vector2(((int)position.X+(int)(300/2))-size.X/2,position.Y+10),Color.Yellow);

		     if (gamerservicesmanager.IsTrialMode==false)
		     {
		            for (int i=0;i<5;i++)
		            {
		                    // A null name skips the row, but the rank comes from the slot index,
		                    // so later entries keep their numbers.
		                    if (scores.saveditems[i].Name!=null)
		                    {
		                        spritebatch.DrawString(scorefont,(i+1).ToString()+".",new Vector2(position.X+10,position.Y+60+(i*30)),Color.Red);
		                        spritebatch.DrawString(scorefont,scores.saveditems[i].Name.Trim(),new Vector2(position.X+30,position.Y+60+(i*30)),Color.Red);                   
		                        spritebatch.DrawString(scorefont,scores.saveditems[i].Distance.ToString()+"m",new Vector2(position.X+235,position.Y+60+(i*30)),Color.Red);
		                    }
		            }
            }
            else
            {
                size=scorefont.MeasureString("SCORES NOT AVAILABLE");
                spritebatch.DrawString(scorefont,"SCORES NOT AVAILABLE",new Vector2(position.X+(int)(300/2)-size.X/2,position.Y+100),Color.Red);
                size=scorefont.MeasureString("IN TRIAL MODE");
                spritebatch.DrawString(scorefont,"IN TRIAL MODE",new Vector2(position.X+(int)(300/2)-size.X/2,position.Y+140),Color.Red);
            
            }
        }
    }

}
