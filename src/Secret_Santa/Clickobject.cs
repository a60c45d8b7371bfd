/*
 * Holds one input prompt: a required button, optionally paired with a stick direction, plus a
 * position and alpha for drawing. CheckInput scores a gamepad or keyboard state for one of four
 * players: 1 for the right input, 0 for a wrong one, and -1 when nothing relevant is pressed or
 * that player has already used the prompt. The per-player used and success arrays are filled in by
 * callers through the array properties. CheckIfAllAreUsed reports when every active player has
 * responded.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Secret_Santa
{
    public class ClickObject
    {
        Buttons button;
        /// <summary>
        /// 0 means no direction is needed; 1 up, 2 right, 3 down and 4 left, as tested in
        /// CheckInput.
        /// </summary>
        byte thumbstick;
        float position;
        int alpha;
        /// <summary>
        /// Indexed by player 0–3. CheckInput returns -1 for any player whose entry is true.
        /// </summary>
        bool[] usedbyplayer;
        bool[] playersuccess;
        /// <summary>
        /// Set by CheckIfAllAreUsed and never cleared within this class.
        /// </summary>
        bool allusedchecked;

        public bool[] UsedByPlayer
        {
            get
            {
                return usedbyplayer;
            }
            set
            {
                usedbyplayer = value;
            }
        }
        public bool AllUsedAndChecked
        {
            get
            {
                return allusedchecked;
            }
        }
        public bool[] PlayerSuccessful
        {
            get
            {
                return playersuccess;
            }
            set
            {
                playersuccess = value;
            }
        }

        public Buttons Button
        {get {return button;} set {button=value;}}
        /// <summary>
        /// The getter scales the stored int by about 1/255, so 255 reads as about 1.0. The setter
        /// stores the truncated value as given.
        /// </summary>
        public float Alpha
        { get {return .003921569f * alpha;}
             set {alpha = (int)value;}
        }
        public float Position { get {return position;} set {position=value;}}
        /// <summary>
        /// Offset 50 left of position, so a position of 300 draws at 250.
        /// </summary>
        public int DrawPosition
        {
            get 
            {
                return (int)position - 50;
            }
        }
        public byte thumbstickdir { get {return thumbstick;} set {thumbstick=value;}}

        /// <summary>
        /// Position and alpha both start at 0.
        /// </summary>
        public ClickObject()
        {
            
            button = 0;
            thumbstick=0;
            alpha=0;
            usedbyplayer = new bool[4];
            playersuccess =new bool[4];
        }

        /// <summary>
        /// Alpha stays at its default 0 here; only the three-argument constructor sets 255.
        /// </summary>
        public ClickObject(Buttons button, byte thumbstick)
        {
            this.button = button;
            this.thumbstick = thumbstick;
            position = 0;
            usedbyplayer = new bool[4];
            playersuccess = new bool[4];
        }
        public ClickObject(Buttons button, byte thumbstick, int position)
        {
            this.button = button;
            this.thumbstick = thumbstick;
            this.position = position;
            alpha = 255;
            usedbyplayer = new bool[4];
            playersuccess = new bool[4];
        }
        /// <summary>
        /// The required button is tested first. Holding it with the wrong direction gives 0, and a
        /// thumbstick code outside 0–4 falls through to the wrong-button tests. Otherwise any of X,
        /// Y, B, A or either trigger counts as a wrong press (0), and no relevant press gives -1.
        /// Example: with button A and thumbstick 2, holding A with left stick X at 0.3 returns 0,
        /// and at 0.6 it returns 1. player must be 0–3.
        /// </summary>
        public int CheckInput(GamePadState state, int player)
        {
            if (usedbyplayer[player])
                return -1;
            if (state.IsButtonDown(button))
            {
                if (thumbstick != 0)
                {
                    switch (thumbstick)
                    {
                        case 1:
                            if (state.ThumbSticks.Left.Y > .5f)
                                return 1;
                            else
                                return 0;
                        case 2:
                            if (state.ThumbSticks.Left.X > .5f)
                                return 1;
                            else
                                return 0;
                        case 3:
                            if (state.ThumbSticks.Left.Y < -.5f)
                                return 1;
                            else
                                return 0;
                        case 4:
                            if (state.ThumbSticks.Left.X < -.5f)
                                return 1;
                            else
                                return 0;
                    }
                }
                else
                    return 1;
            }
            if (state.IsButtonDown(Buttons.X))
                return 0;
            if (state.IsButtonDown(Buttons.Y))
                return 0;
            if (state.IsButtonDown(Buttons.B))
                return 0;
            if (state.IsButtonDown(Buttons.A))
                return 0;
            if (state.IsButtonDown(Buttons.RightTrigger))
                return 0;
            if (state.IsButtonDown(Buttons.LeftTrigger))
                return 0;
            return -1;
        }
        /// <summary>
        /// Maps each of the six face and trigger buttons to a key; any other button maps to Escape.
        /// </summary>
        Microsoft.Xna.Framework.Input.Keys ConvertButtonToKey(Buttons button)
        {
            switch (button)
            {
                case Buttons.A:
                    return Keys.G;
                case Buttons.B:
                    return Keys.R;
                case Buttons.Y:
                    return Keys.Y;
                case Buttons.X:
                    return Keys.B;
                case Buttons.RightTrigger:
                    return Keys.NumPad6;
                case Buttons.LeftTrigger:
                    return Keys.NumPad4;
            }
            return Keys.Escape;
        }
        /// <summary>
        /// Keyboard version of the gamepad check, with the same order and results. Arrow keys
        /// replace the stick directions, and playerindex is used only for the used check.
        /// </summary>
        public int CheckInput(Microsoft.Xna.Framework.Input.KeyboardState state, int playerindex)
        {
            if (usedbyplayer[playerindex])
                return -1;
            if (state.IsKeyDown(ConvertButtonToKey(button)))
            {
                if (thumbstick != 0)
                {
                    switch (thumbstick)
                    {
                        case 1:
                            if (state.IsKeyDown(Keys.Up))
                                return 1;
                            else
                                return 0;
                        case 2:
                            if (state.IsKeyDown(Keys.Right))
                                return 1;
                            else
                                return 0;
                        case 3:
                            if (state.IsKeyDown(Keys.Down))
                                return 1;
                            else
                                return 0;
                        case 4:
                            if (state.IsKeyDown(Keys.Left))
                                return 1;
                            else
                                return 0;
                    }
                }
                else
                    return 1;
            }
            if (state.IsKeyDown(ConvertButtonToKey(Buttons.X)))
                return 0;
            if (state.IsKeyDown(ConvertButtonToKey(Buttons.Y)))
                return 0;
            if (state.IsKeyDown(ConvertButtonToKey(Buttons.B)))
                return 0;
            if (state.IsKeyDown(ConvertButtonToKey(Buttons.A)))
                return 0;
            if (state.IsKeyDown(ConvertButtonToKey(Buttons.RightTrigger)))
                return 0;
            if (state.IsKeyDown(ConvertButtonToKey(Buttons.LeftTrigger)))
                return 0;
            return -1;
        }
        /// <summary>
        /// Returns false at the first active controller whose used flag is clear. Inactive
        /// controllers are ignored, so with none active it returns true. Both arrays need at least
        /// four entries.
        /// </summary>
        public bool CheckIfAllAreUsed(bool[] activecontrollers)
        {
            for (int i = 0; i < 4; i++)
            {
                if (activecontrollers[i])
                {
                    if (!usedbyplayer[i])
                        return false;
                }
            }
            allusedchecked = true;
            return true;
        }
    }
}
