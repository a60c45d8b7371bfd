/*
 * Provides three pieces of menu drawing: a bitmap font that cuts glyphs out of one texture, a base
 * menu that paints a full-screen background with falling snow and then calls a text hook, and the
 * start menu built on that base. Fonts stands alone: DrawText centres a string on a point,
 * measures it with GetTextLineWidth, then draws each known character scaled from a base size of
 * 16. MenuBase owns the snow simulation, which Update advances once per call, and draws the
 * background, snow and DrawFont in that order. MainMenu loads its textures through the protected
 * setters and overrides DrawFont and CheckInput.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Android.Content;
using Secret_Santa;
using Secret_Santa.Code.Save;


namespace Secret_Santa
{
    public class Fonts
    {
        /// <summary>
        /// Pairs one character code with its source rectangle in the font texture.
        /// </summary>
        class CharPosition
        {
            int ascii;
            public int Ascii { set { ascii = value;} get {return ascii;} }
            Rectangle source;
            public Rectangle Source { set {source = value;} get {return source;} }

            /// <summary>
            /// texturecoords carries the right and bottom edges in its width and height slots, and
            /// subtracting X and Y turns them into a real size. Example: (12,87,30,112) becomes an
            /// 18 by 25 source rectangle at 12,87.
            /// </summary>
            public CharPosition(int asc,Rectangle texturecoords)
            {
                Ascii=asc;
                Source=new Rectangle(texturecoords.X,texturecoords.Y,texturecoords.Width-texturecoords.X,texturecoords.Height-texturecoords.Y);              
            }
        }


        Texture2D font;
        CharPosition[] characters;

        public Fonts(Texture2D fonttexture)
        {
            font=fonttexture;
            // Both DrawText and GetTextLineWidth scan all 65 slots and read each one's Ascii, so
            // every slot must be filled.
            characters=new CharPosition[65];
            //Numbers
            characters[0]=new CharPosition(48,new Rectangle(12,87,30,112));//0
            characters[1]=new CharPosition(49,new Rectangle(30,87,39,112));//1
            characters[2]=new CharPosition(50,new Rectangle(40,87,56,112));
            characters[3]=new CharPosition(51,new Rectangle(58,87,75,112));
            characters[4]=new CharPosition(52,new Rectangle(76,87,94,112));
            characters[5]=new CharPosition(53,new Rectangle(95,87,112,112));
            characters[6]=new CharPosition(54,new Rectangle(111,87,130,112));
            characters[7]=new CharPosition(55,new Rectangle(130,87,148,112));
            characters[8]=new CharPosition(56,new Rectangle(148,87,166,112));
            characters[9]=new CharPosition(57,new Rectangle(166,87,185,112));//9
            //Lower case
            characters[10]=new CharPosition(97,new Rectangle(13,52,30,84));//a
            characters[11]=new CharPosition(98,new Rectangle(30,52,48,84));
            characters[12]=new CharPosition(99,new Rectangle(48,52,66,84));
            characters[13]=new CharPosition(100,new Rectangle(66,52,84,84));
            characters[14]=new CharPosition(101,new Rectangle(84,52,103,84));
            characters[15]=new CharPosition(102,new Rectangle(103,52,120,84));
            characters[16]=new CharPosition(103,new Rectangle(120,52,137,84));
            characters[17]=new CharPosition(104,new Rectangle(137,52,156,84));
            characters[18]=new CharPosition(105,new Rectangle(156,52,164,84));
            characters[19]=new CharPosition(106,new Rectangle(164,52,182,84));
            characters[20]=new CharPosition(107,new Rectangle(182,52,200,84));
            characters[21]=new CharPosition(108,new Rectangle(200,52,209,84));
            characters[22]=new CharPosition(109,new Rectangle(209,52,236,84));
            characters[23]=new CharPosition(110,new Rectangle(237,52,254,84));
            characters[24]=new CharPosition(111,new Rectangle(254,52,272,84));
            characters[25]=new CharPosition(112,new Rectangle(272,52,291,84));
            characters[26]=new CharPosition(113,new Rectangle(291,52,309,84));
            characters[27]=new CharPosition(114,new Rectangle(309,52,327,84));
            characters[28]=new CharPosition(115,new Rectangle(327,52,346,84));
            characters[29]=new CharPosition(116,new Rectangle(346,52,363,84));
            characters[30]=new CharPosition(117,new Rectangle(363,52,381,84));
            characters[31]=new CharPosition(118,new Rectangle(381,52,400,84));
            characters[32]=new CharPosition(119,new Rectangle(400,52,427,84));
            characters[33]=new CharPosition(120,new Rectangle(427,52,444,84));
            characters[34]=new CharPosition(121,new Rectangle(445,52,464,84));
            characters[35]=new CharPosition(122,new Rectangle(464,52,481,84));//z
            //Upper case
            characters[36]=new CharPosition(65,new Rectangle(12,16,30,42));//A
            characters[37]=new CharPosition(66,new Rectangle(30,16,48,42));
            characters[38]=new CharPosition(67,new Rectangle(48,16,66,42));
            characters[39]=new CharPosition(68,new Rectangle(67,16,84,42));
            characters[40]=new CharPosition(69,new Rectangle(85,16,102,42));
            characters[41]=new CharPosition(70,new Rectangle(102,16,121,42));
            characters[42]=new CharPosition(71,new Rectangle(121,16,139,42));
            characters[43]=new CharPosition(72,new Rectangle(139,16,157,42));
            characters[44]=new CharPosition(73,new Rectangle(157,16,172,42));
            characters[45]=new CharPosition(74,new Rectangle(172,16,190,42));
            characters[46]=new CharPosition(75,new Rectangle(190,16,209,42));
            characters[47]=new CharPosition(76,new Rectangle(209,16,227,42));
            characters[48]=new CharPosition(77,new Rectangle(227,16,254,42));
            characters[49]=new CharPosition(78,new Rectangle(254,16,272,42));
            characters[50]=new CharPosition(79,new Rectangle(272,16,291,42));
            characters[51]=new CharPosition(80,new Rectangle(291,16,308,42));
            characters[52]=new CharPosition(81,new Rectangle(309,16,327,42));
            characters[53]=new CharPosition(82,new Rectangle(327,16,345,42));
            characters[54]=new CharPosition(83,new Rectangle(345,16,363,42));
            characters[55]=new CharPosition(84,new Rectangle(363,16,381,42));
            characters[56]=new CharPosition(85,new Rectangle(381,16,400,42));
            characters[57]=new CharPosition(86,new Rectangle(400,16,418,42));
            characters[58]=new CharPosition(87,new Rectangle(418,16,445,42));
            characters[59]=new CharPosition(88,new Rectangle(445,16,463,42));
            characters[60]=new CharPosition(89,new Rectangle(463,16,482,42));
            characters[61]=new CharPosition(90,new Rectangle(482,16,500,42));//Z
            //Misc
            characters[62]=new CharPosition(32,new Rectangle(185,87,205,108));//Space
            characters[63]=new CharPosition(58,new Rectangle(212,87,221,108));//Colon
            characters[64]=new CharPosition(63,new Rectangle(235,87,255,113));//?
        }

        ~Fonts()
        {
            characters=null;
        }

        /// <summary>
        /// At fontsize 16 glyphs keep their texture width. Other sizes scale each width by fontsize
        /// / 16 and give every glyph a height of 25 × fontsize / 16; for example, fontsize 32 makes
        /// an 18-pixel glyph 36 wide and 50 tall.
        /// </summary>
        public void DrawText(Vector2 drawpos,SpriteBatch sdraw,string drawtext,int fontsize,Color textcolor)
        {
            Rectangle sourcepos;
            Rectangle dest=new Rectangle();
            // Both flags are fixed at 1, so the centring step and the copy below always run.
            int centertext=1;
            int makefloat=1;
            int i,j;

            int textlinewidth;
            int cnt;
            int chartoplot;

            if (makefloat==1)
            {
                drawpos=new Vector2(drawpos.X,drawpos.Y);
            }

            if (centertext==1)
            {
                textlinewidth=GetTextLineWidth(drawtext,fontsize);
                drawpos.X=(drawpos.X-(textlinewidth/2));
                // The text is moved left by half its measured width. The upward shift uses integer
                // fontsize / 16, so it changes in whole steps: sizes 16 to 31 all shift up by 12
                // pixels, and 32 shifts up by 25.
                drawpos.Y=(drawpos.Y-(((25*(fontsize/16)))/2));
            }

            dest=new Rectangle((int)drawpos.X,(int)drawpos.Y,fontsize,(int)((25.0f*fontsize)/16.0f));
            // cnt is the running x position. Each drawn glyph advances it by its own scaled width,
            // which gives proportional spacing.
            cnt=(int)drawpos.X;

            for (i=0;i<drawtext.Length;i++)
            {
                chartoplot=(int)drawtext[i];

                // Searches all 65 entries without stopping at the first match. A code with no
                // entry draws nothing and leaves cnt where it was.
                for (j=0;j<65;j++)
                {
                    if (characters[j].Ascii==chartoplot)
                    {
                        sourcepos=characters[j].Source;

                        // The scaled width is truncated per glyph, whereas GetTextLineWidth sums
                        // floats and truncates once. The drawn line can therefore be a few pixels
                        // narrower than the width used for centring.
                        dest=new Rectangle(cnt,dest.Top,(int)(sourcepos.Width*((float)fontsize/16.0f)),dest.Height);

                        sdraw.Draw(font,dest,sourcepos,textcolor);
                        cnt+=dest.Width;
                    }
                }

            }
        }

        /// <summary>
        /// Returns the scaled pixel width of the string, using the same lookup and fontsize / 16
        /// scale as DrawText. Unknown characters add nothing, and an empty string gives 0.
        /// </summary>
        int GetTextLineWidth(string drawtext,int fontsize)
        {
            int chartoplot;
            float linewidth=0;
            int i,j;

            for (i=0;i<drawtext.Length;i++)
            {
                chartoplot=(int)drawtext[i];

                for (j=0;j<65;j++)
                {
                    if (characters[j].Ascii==chartoplot)
                    {
                        linewidth+=(characters[j].Source.Width*((float)fontsize/16.0f));
                    }
                }

            }

            return((int)(linewidth));
        }
    }

    public class MenuBase
    {
        /// <summary>
        /// Must be set before subclasses draw or read input, because they check IsTrialMode on it.
        /// </summary>
        protected GamerServicesManager gamerservicesmanager;
        public GamerServicesManager GamerServicesManager { set { gamerservicesmanager=value;} }

        SnowWeather weather;
        Texture2D texturebackground;        
        Texture2D texturesnow;

        /// <summary>
        /// Write-only setters through which subclass constructors supply their textures. Draw and
        /// DrawSnow use both textures, so both must be set before the first Draw.
        /// </summary>
        protected Texture2D BackgroundTexture { set {texturebackground=value;} }
        protected Texture2D SnowTexture { set {texturesnow=value;} }

        public MenuBase()
        {
            weather=new SnowWeather(-500,1280+500,700);
        }

        ~MenuBase()
        {
            weather=null;
        }

        /// <summary>
        /// Advances the snow one step per call and ignores timems, so snow speed follows the call
        /// rate. It leaves displayindex untouched and always returns true.
        /// </summary>
        public bool Update(int timems,ref int displayindex)
        {
            weather.DoSnow(-500,1280+500,0,700);
            return(true);
        }
        
        /// <summary>
        /// Draws back to front: the 1280×720 background is copied one to one, then the snow, then
        /// the subclass text from DrawFont, so the menu text stays above the flakes.
        /// </summary>
        public virtual void Draw(SpriteBatch spritebatch)
        {

            Rectangle backgroundsize=new Rectangle(0,0,1280,720);            
            Rectangle destbackgroundsize=new Rectangle(0,0,1280,720);                        
            
            spritebatch.Draw(texturebackground,destbackgroundsize,backgroundsize,Color.White);
            
            DrawSnow(spritebatch);

            DrawFont(spritebatch);
        }
        public virtual void DrawFont(SpriteBatch spritebatch){}
        /// <summary>
        /// These defaults return false, meaning no selection; each subclass overrides the overload
        /// its caller uses.
        /// </summary>
        public virtual bool CheckInput(PlayerIndex padindex,ref int displayindex,int timems) { return(false); }
        public virtual bool CheckInput(PlayerIndex padindex,ref int displayindex,int timems,ref Multiplayer_Turns newlevel) { return(false); }
        public virtual bool CheckInput(PlayerIndex padindex,ref int displayindex,int timems,ref Multiplayer_Race newlevel) { return(false); }



        /// <summary>
        /// For each flake, X and Y give the position, Z scales the 16×16 source, and W is a
        /// rotation in degrees converted to radians. The origin (8,8) is the centre of the source,
        /// so flakes spin about their middle; a Z of 0.5 draws an 8×8 flake.
        /// </summary>
        void DrawSnow(SpriteBatch spritebatch)
        {
            int i;
            Rectangle drawrect;
            Rectangle sourcerect =new Rectangle(0,0,16,16);  
            Color col=new Color(255,255,255,255);

            for (i=0;i<weather.SnowFlakes.Count();i++)
            {
                drawrect=new Rectangle((int)(weather.SnowFlakes[i].X+8),(int)weather.SnowFlakes[i].Y+8,(int)(16*weather.SnowFlakes[i].Z),(int)(16*weather.SnowFlakes[i].Z) );                        
                spritebatch.Draw(texturesnow,drawrect,sourcerect,col,Microsoft.Xna.Framework.MathHelper.ToRadians(weather.SnowFlakes[i].W),new Vector2(8,8),SpriteEffects.None, 0);
                
            }
            
        }        
    }

    /// <summary>
    /// Rows are indexed 0 to 3 from top to bottom. Row 2, BUY GAME, exists only in trial mode, and
    /// navigation steps over it otherwise.
    /// </summary>
    public class MainMenu:MenuBase
    {
        SpriteFont menufont;        
        int highlighted;
        int delay;

        public MainMenu(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            SnowTexture=content.Load<Texture2D>("SantaDash/LevelContent/snowflake");   
            BackgroundTexture=content.Load<Texture2D>("SantaDash/Menus/startmenu");   
            menufont=content.Load<SpriteFont>("SantaDash/Fonts/menufont");               
        }

        ~MainMenu()
        {
            SnowTexture=null;
            BackgroundTexture=null;
            menufont=null;
        }

        /// <summary>
        /// Outside trial mode EXIT GAME is drawn at 500. In trial mode BUY GAME takes 450 and EXIT
        /// GAME sits at 550, leaving 500 empty.
        /// </summary>
        public override void DrawFont(SpriteBatch spritebatch)
        {
            if (highlighted==0) DrawCenteredText(spritebatch,menufont,"SINGLE PLAYER",new Vector2(1280/2,350),Color.Yellow);
            else DrawCenteredText(spritebatch,menufont,"SINGLE PLAYER",new Vector2(1280/2,350),Color.Red);

            if (highlighted==1) DrawCenteredText(spritebatch,menufont,"MULTIPLAYER",new Vector2(1280/2,400),Color.Yellow);
            else DrawCenteredText(spritebatch,menufont,"MULTIPLAYER",new Vector2(1280/2,400),Color.Red);

            if (gamerservicesmanager.IsTrialMode==true)
            {
                if (highlighted==2) DrawCenteredText(spritebatch,menufont,"BUY GAME",new Vector2(1280/2,450),Color.Yellow);
                else DrawCenteredText(spritebatch,menufont,"BUY GAME",new Vector2(1280/2,450),Color.Red);

                if (highlighted==3) DrawCenteredText(spritebatch,menufont,"EXIT GAME",new Vector2(1280/2,550),Color.Yellow);
                else DrawCenteredText(spritebatch,menufont,"EXIT GAME",new Vector2(1280/2,550),Color.Red);
            }
            else
            {
                if (highlighted==3) DrawCenteredText(spritebatch,menufont,"EXIT GAME",new Vector2(1280/2,500),Color.Yellow);
                else DrawCenteredText(spritebatch,menufont,"EXIT GAME",new Vector2(1280/2,500),Color.Red);
            }
        }

        public override bool CheckInput(PlayerIndex padindex,ref int displayindex,int timems)
        {
            GamePadState pad=GamePad.GetState(padindex);
            KeyboardState kboard=Keyboard.GetState();

            // Input is ignored until delay has been counted down to zero, and the call that
            // reaches zero still reads nothing.
            if (delay>0)
            {
                delay-=timems;
                if (delay<0) delay=0;
                return(false);
            }


            GamePadThumbSticks sticks=pad.ThumbSticks;            
            // Outside trial mode, moving down from row 1 lands on 2 and becomes 3, and the last
            // row clamps at 3. The up branch mirrors this, going from 3 to 1 and clamping at 0.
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
                // Rows map to displayindex 9, 10, 5 and -1, and the caller decides what each value
                // opens or does.
                switch (highlighted)
                {
                    case 0 : displayindex=9;return(true);
                    case 1 : displayindex=10;return(true);
                    case 2 : displayindex=5;return(true);
                    case 3 : displayindex=-1;return(true);
                }
                delay=250;
            }
            return(false);
        }

        /// <summary>
        /// Selects the top row and ignores input for the next 1000 ms of elapsed time passed to
        /// CheckInput.
        /// </summary>
        public void Reset() { highlighted=0;delay=1000; }

        /// <summary>
        /// Centres text on pos by subtracting half its measured size.
        /// </summary>
        void DrawCenteredText(SpriteBatch spritebatch,SpriteFont font,string text,Vector2 pos,Color color)
        {
            
            Vector2 origin=font.MeasureString(text)/2;
            spritebatch.DrawString(font,text,pos-origin,color);
        }

    }


}
