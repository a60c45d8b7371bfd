/*
 * Draws text from a bitmap font sheet. The texture constructor fills a 65-entry table that maps
 * character codes to glyph rectangles on the sheet. Each DrawText overload scales the size and
 * position by Global.Resolution, can center the line using GetTextLineWidth, then draws each
 * character in turn and advances by its scaled width. Characters missing from the table are
 * skipped. The table is filled only by the texture constructor, so drawing needs an instance built
 * that way.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Torrinix
{
    class FontManager
    {
        /// <summary>
        /// Sheet texture that every glyph rectangle refers to.
        /// </summary>
        Texture2D Font;

        /// <summary>
        /// One table entry: a character code and the sheet rectangle its glyph is copied from.
        /// </summary>
        class CharPosition
        {
            /// <summary>
            /// A class that represents the position and dimensions of a character
            /// within a 'font' type texture.
            /// </summary>
            /// 
            /// <param name="Asc">Ascii value of the character.</param>
            /// <param name="TextureCoords">Coordinates within the texture.</param>
            public CharPosition(int Asc, Rectangle TextureCoords)
            {
                Ascii = Asc;
                // The incoming rectangle is read as left, top, right and bottom edges and turned
                // into position and size; e.g. (12, 87, 30, 112) for '0' becomes X 12, Y 87, width
                // 18, height 25.
                Source = new Rectangle(TextureCoords.X, TextureCoords.Y, TextureCoords.Width - TextureCoords.X, TextureCoords.Height - TextureCoords.Y);
            }

            public int Ascii; //See ASCII table
            public Rectangle Source; //Coordinates of character within texture.
        }

        /*** Create Precise Numeral and Character Representations For Creating Message Text ***/
        CharPosition[] Characters;

        ~FontManager()
        {
            Characters = null;
        }

        /// <summary>
        /// Leaves Font and the character table unset.
        /// </summary>
        public FontManager()
        {

        }

        /// <summary>
        /// Initialises font character structure.
        /// </summary>
        /// <param name="FontTexture">An image containing one or more fonts.</param>
        public FontManager(Texture2D FontTexture)
        {
            // The table below is searched linearly by character code, so entry order only affects
            // lookup time; the array size 65 has to agree with the number of entries and with the
            // 65-step loops in the draw methods.
            Font = FontTexture;

            //Create Array and Coordinates For Each Character On The Sprite Sheet
            /*** Numbers 1-9, Lowercase, Uppercase, Symbols ***/
            Characters = new CharPosition[65];

            /*** Numerals ***/
            Characters[0] = new CharPosition((int)'0', new Rectangle(12, 87, 30, 112));
            // Numerals sit in the sheet row from y 87 to 112, so each is 25 pixels tall; '1' is
            // only 39 - 30 = 9 wide, and that narrower width is also how far the pen advances
            // after it.
            Characters[1] = new CharPosition((int)'1', new Rectangle(30, 87, 39, 112));
            Characters[2] = new CharPosition((int)'2', new Rectangle(40, 87, 56, 112));
            Characters[3] = new CharPosition((int)'3', new Rectangle(58, 87, 75, 112));
            Characters[4] = new CharPosition((int)'4', new Rectangle(76, 87, 94, 112));
            Characters[5] = new CharPosition((int)'5', new Rectangle(95, 87, 112, 112));
            Characters[6] = new CharPosition((int)'6', new Rectangle(111, 87, 130, 112));
            Characters[7] = new CharPosition((int)'7', new Rectangle(130, 87, 148, 112));
            Characters[8] = new CharPosition((int)'8', new Rectangle(148, 87, 166, 112));
            Characters[9] = new CharPosition((int)'9', new Rectangle(166, 87, 185, 112));

            /*** Lowercase ***/
            Characters[10] = new CharPosition((int)'a', new Rectangle(13, 52, 30, 84));
            // The lowercase row spans y 52 to 84 (32 tall); widths run from 8 for 'i' (164 - 156)
            // to 27 for 'm' (236 - 209).
            Characters[11] = new CharPosition((int)'b', new Rectangle(30, 52, 48, 84));
            Characters[12] = new CharPosition((int)'c', new Rectangle(48, 52, 66, 84));
            Characters[13] = new CharPosition((int)'d', new Rectangle(66, 52, 84, 84));
            Characters[14] = new CharPosition((int)'e', new Rectangle(84, 52, 103, 84));
            Characters[15] = new CharPosition((int)'f', new Rectangle(103, 52, 120, 84));
            Characters[16] = new CharPosition((int)'g', new Rectangle(120, 52, 137, 84));
            Characters[17] = new CharPosition((int)'h', new Rectangle(137, 52, 156, 84));
            Characters[18] = new CharPosition((int)'i', new Rectangle(156, 52, 164, 84));
            Characters[19] = new CharPosition((int)'j', new Rectangle(164, 52, 182, 84));
            Characters[20] = new CharPosition((int)'k', new Rectangle(182, 52, 200, 84));
            Characters[21] = new CharPosition((int)'l', new Rectangle(200, 52, 209, 84));
            Characters[22] = new CharPosition((int)'m', new Rectangle(209, 52, 236, 84));
            Characters[23] = new CharPosition((int)'n', new Rectangle(237, 52, 254, 84));
            Characters[24] = new CharPosition((int)'o', new Rectangle(254, 52, 272, 84));
            Characters[25] = new CharPosition((int)'p', new Rectangle(272, 52, 291, 84));
            Characters[26] = new CharPosition((int)'q', new Rectangle(291, 52, 309, 84));
            Characters[27] = new CharPosition((int)'r', new Rectangle(309, 52, 327, 84));
            Characters[28] = new CharPosition((int)'s', new Rectangle(327, 52, 346, 84));
            Characters[29] = new CharPosition((int)'t', new Rectangle(346, 52, 363, 84));
            Characters[30] = new CharPosition((int)'u', new Rectangle(363, 52, 381, 84));
            Characters[31] = new CharPosition((int)'v', new Rectangle(381, 52, 400, 84));
            Characters[32] = new CharPosition((int)'w', new Rectangle(400, 52, 427, 84));
            Characters[33] = new CharPosition((int)'x', new Rectangle(427, 52, 444, 84));
            Characters[34] = new CharPosition((int)'y', new Rectangle(445, 52, 464, 84));
            Characters[35] = new CharPosition((int)'z', new Rectangle(464, 52, 481, 84));

            /*** Uppercase ***/
            Characters[36] = new CharPosition((int)'A', new Rectangle(12, 16, 30, 42));
            // The uppercase row spans y 16 to 42 (26 tall); 'M' and 'W' are the widest at 27.
            Characters[37] = new CharPosition((int)'B', new Rectangle(30, 16, 48, 42));
            Characters[38] = new CharPosition((int)'C', new Rectangle(48, 16, 66, 42));
            Characters[39] = new CharPosition((int)'D', new Rectangle(67, 16, 84, 42));
            Characters[40] = new CharPosition((int)'E', new Rectangle(85, 16, 102, 42));
            Characters[41] = new CharPosition((int)'F', new Rectangle(102, 16, 121, 42));
            Characters[42] = new CharPosition((int)'G', new Rectangle(121, 16, 139, 42));
            Characters[43] = new CharPosition((int)'H', new Rectangle(139, 16, 157, 42));
            Characters[44] = new CharPosition((int)'I', new Rectangle(157, 16, 172, 42));
            Characters[45] = new CharPosition((int)'J', new Rectangle(172, 16, 190, 42));
            Characters[46] = new CharPosition((int)'K', new Rectangle(190, 16, 209, 42));
            Characters[47] = new CharPosition((int)'L', new Rectangle(209, 16, 227, 42));
            Characters[48] = new CharPosition((int)'M', new Rectangle(227, 16, 254, 42));
            Characters[49] = new CharPosition((int)'N', new Rectangle(254, 16, 272, 42));
            Characters[50] = new CharPosition((int)'O', new Rectangle(272, 16, 291, 42));
            Characters[51] = new CharPosition((int)'P', new Rectangle(291, 16, 308, 42));
            Characters[52] = new CharPosition((int)'Q', new Rectangle(309, 16, 327, 42));
            Characters[53] = new CharPosition((int)'R', new Rectangle(327, 16, 345, 42));
            Characters[54] = new CharPosition((int)'S', new Rectangle(345, 16, 363, 42));
            Characters[55] = new CharPosition((int)'T', new Rectangle(363, 16, 381, 42));
            Characters[56] = new CharPosition((int)'U', new Rectangle(381, 16, 400, 42));
            Characters[57] = new CharPosition((int)'V', new Rectangle(400, 16, 418, 42));
            Characters[58] = new CharPosition((int)'W', new Rectangle(418, 16, 445, 42));
            Characters[59] = new CharPosition((int)'X', new Rectangle(445, 16, 463, 42));
            Characters[60] = new CharPosition((int)'Y', new Rectangle(463, 16, 482, 42));
            Characters[61] = new CharPosition((int)'Z', new Rectangle(482, 16, 500, 42));

            /*** Symbols ***/
            Characters[62] = new CharPosition((int)' ', new Rectangle(185, 87, 205, 108)); //Space
            // Symbols share the numeral row but end at different bottoms: the colon is 21 tall and
            // the question mark 26; the space is 20 wide.
            Characters[63] = new CharPosition((int)':', new Rectangle(212, 87, 221, 108)); //Colon
            Characters[64] = new CharPosition((int)'?', new Rectangle(235, 87, 255, 113)); //Question Mark
        }

        /// <summary>
        /// Uses fixed settings: the line is always centered on DrawPos and the position is always
        /// mapped through Global.Resolution; the other overloads take these choices as parameters.
        /// </summary>
        public void DrawText(Vector2 DrawPos, SpriteBatch SDraw, string DrawText, int FontSize, Color TextColor)
        {
            //Takes a position, text, size, and colour as parameters.
            //Draws the text to screen from font-sheet.
            var Centeralign = 1;
            var ResMod = 1;

            /*** Resolution Modifier ***/
            FontSize = (int)(FontSize * Global.Resolution.Z);



            // Z scales both coordinates and W is then added to X only; e.g. Z 0.5 and W 100 turn
            // (400, 300) into (300, 150).
            if (ResMod == 1)
            {
                DrawPos = new Vector2((float)(DrawPos.X * Global.Resolution.Z + Global.Resolution.W), (float)(DrawPos.Y * Global.Resolution.Z));
            }

            /*** Destination Rectangle ***/
            Rectangle DestRec, SourceRec;
            int Correction;
            int TextCount, CharCount;

            if (Centeralign == 1)
            {
                // Measured with the already scaled FontSize, so it matches the widths used when
                // drawing below.
                Correction = GetTextLineWidth(DrawText, FontSize);
                // Moving the start left by half the line width centers the text on DrawPos.X;
                // Correction / 2 is integer division.
                DrawPos.X = (int)(DrawPos.X - Correction / 2);

                // FontSize / 16 is integer division, so the upward shift moves in steps: sizes 16
                // to 31 give 25 * 1 / 2 = 12, size 32 gives 25, and below 16 there is no shift; at
                // size 16 it is half the 25-pixel height set below.
                DrawPos.Y = (int)(DrawPos.Y - 25 * (FontSize / 16) / 2);
            }
            // Height is 1.5625 times FontSize (25 at size 16) for every glyph, so each source
            // rectangle is stretched to this height whatever its own height; only the width
            // changes per character.
            DestRec = new Rectangle((int)DrawPos.X, (int)DrawPos.Y, FontSize, (int)(1.5625f * FontSize));

            int CharLen = DrawText.Length;
            int TextCorrect;
            int i;

            TextCorrect = (int)DrawPos.X;
            // A space has its own sheet rectangle, so it advances like any glyph; a character
            // missing from the table, such as '.', draws nothing and leaves the pen where it is.
            for (TextCount = 0; TextCount < CharLen; TextCount++)
            {
                CharCount = DrawText[TextCount];
                for (i = 0; i < 65; i++)
                {
                    if (Characters[i].Ascii == CharCount)
                    {
                        SourceRec = Characters[i].Source;
                        // Width scales the sheet width by FontSize / 16 as a float; e.g. 'A' (18
                        // wide) at FontSize 32 is drawn 36 wide.
                        DestRec = new Rectangle(TextCorrect, DestRec.Top, (int)(SourceRec.Width * (FontSize / 16f)), DestRec.Height);
                        SDraw.Draw(Font, DestRec, SourceRec, TextColor);
                        // The next glyph starts at this one's right edge; each width is truncated
                        // to int here while GetTextLineWidth truncates only the total, so the
                        // drawn line can be up to a pixel per glyph narrower than the measured
                        // one.
                        TextCorrect = TextCorrect + DestRec.Width;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same as the first overload except that centering happens only when Center is 1; the
        /// position is still always mapped through Global.Resolution.
        /// </summary>
        public void DrawText(Vector2 DrawPos, SpriteBatch SDraw, string DrawText, int FontSize, Color TextColor, int Center)
        {
            //Takes a position, text, size, and colour as parameters.
            //Draws the text to screen from font-sheet.
            var ResMod = 1;

            /*** Resolution Modifier ***/
            FontSize = (int)(FontSize * Global.Resolution.Z);



            if (ResMod == 1)
            {
                DrawPos = new Vector2((float)(DrawPos.X * Global.Resolution.Z + Global.Resolution.W), (float)(DrawPos.Y * Global.Resolution.Z));
            }

            /*** Destination Rectangle ***/
            Rectangle DestRec, SourceRec;
            int Correction;
            int TextCount, CharCount;

            if (Center == 1)
            {
                Correction = GetTextLineWidth(DrawText, FontSize);
                DrawPos.X = (int)(DrawPos.X - Correction / 2);

                DrawPos.Y = (int)(DrawPos.Y - 25 * (FontSize / 16) / 2);
            }
            DestRec = new Rectangle((int)DrawPos.X, (int)DrawPos.Y, FontSize, (int)(1.5625f * FontSize));

            int CharLen = DrawText.Length;
            int TextCorrect;
            int i;

            TextCorrect = (int)DrawPos.X;
            for (TextCount = 0; TextCount < CharLen; TextCount++)
            {
                CharCount = DrawText[TextCount];
                for (i = 0; i < 65; i++)
                {
                    if (Characters[i].Ascii == CharCount)
                    {
                        SourceRec = Characters[i].Source;
                        // Same scaling as in the other overloads, written as width / 16 *
                        // FontSize; results can differ only by float rounding.
                        DestRec = new Rectangle(TextCorrect, DestRec.Top, (int)(SourceRec.Width / 16f * FontSize), DestRec.Height);
                        SDraw.Draw(Font, DestRec, SourceRec, TextColor);
                        TextCorrect = TextCorrect + DestRec.Width;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Takes both choices as parameters: Center 1 centers the line on DrawPos and ResMod 1 maps
        /// DrawPos through Global.Resolution; any other value skips that step.
        /// </summary>
        public void DrawText(Vector2 DrawPos, SpriteBatch SDraw, string DrawText, int FontSize, Color TextColor, int Center, int ResMod)
        {
            //Takes a position, text, size, and colour as parameters.
            //Draws the text to screen from font-sheet.

            /*** Resolution Modifier ***/
            FontSize = (int)(FontSize * Global.Resolution.Z);



            // With ResMod other than 1, DrawPos is used as given while FontSize has still been
            // scaled by Z.
            if (ResMod == 1)
            {
                DrawPos = new Vector2((float)(DrawPos.X * Global.Resolution.Z + Global.Resolution.W), (float)(DrawPos.Y * Global.Resolution.Z));
            }

            /*** Destination Rectangle ***/
            Rectangle DestRec, SourceRec;
            int Correction;
            int TextCount, CharCount;

            if (Center == 1)
            {
                Correction = GetTextLineWidth(DrawText, FontSize);
                DrawPos.X = (int)(DrawPos.X - Correction / 2);

                DrawPos.Y = (int)(DrawPos.Y - 25 * (FontSize / 16) / 2);
            }
            DestRec = new Rectangle((int)DrawPos.X, (int)DrawPos.Y, FontSize, (int)(1.5625f * FontSize));

            int CharLen = DrawText.Length;
            int TextCorrect;
            int i;

            TextCorrect = (int)DrawPos.X;
            for (TextCount = 0; TextCount < CharLen; TextCount++)
            {
                CharCount = DrawText[TextCount];
                for (i = 0; i < 65; i++)
                {
                    if (Characters[i].Ascii == CharCount)
                    {
                        SourceRec = Characters[i].Source;
                        DestRec = new Rectangle(TextCorrect, DestRec.Top, (int)(SourceRec.Width * (float)(FontSize / 16f)), DestRec.Height);
                        SDraw.Draw(Font, DestRec, SourceRec, TextColor);
                        TextCorrect = TextCorrect + DestRec.Width;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Sums each known character's sheet width times FontSize / 16 as a float and truncates
        /// once at the end; unknown characters add nothing and an empty string gives 0. E.g. "AB"
        /// at FontSize 16 gives 18 + 18 = 36.
        /// </summary>
        private int GetTextLineWidth(string DrawText, int FontSize)
        {
            int TextCount, CharCount;
            int i;
            float PixelCount;
            PixelCount = 0;
            for (TextCount = 0; TextCount < DrawText.Length; TextCount++)
            {
                CharCount = DrawText[TextCount];
                for (i = 0; i < 65; i++)
                {
                    if (Characters[i].Ascii == CharCount)
                    { 
                        PixelCount = PixelCount + Characters[i].Source.Width * (FontSize / 16f); break;
                    }
                }
            }
            return (int)PixelCount;
        }
    }
}
