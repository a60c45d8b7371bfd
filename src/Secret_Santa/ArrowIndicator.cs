/*
 * Drives a two-frame sprite animation at a fixed position. Update counts a millisecond timer down
 * and flips the frame between 0 and 1 each time the timer runs out, and GetSourceRectangle turns
 * the frame number into a 16x32 slice of a horizontal strip. The protected properties let
 * subclasses move the indicator or change its timing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Secret_Santa
{
    public class ArrowIndicator
    {
        bool active;
        Texture2D texture;
        int animcurrentframe;
        int animtimer;
        int animspeed;
        Vector2 position;

        /// <summary>
        /// Leaves the indicator inactive with no texture and an interval of 0, so Update flips the
        /// frame on every call with positive time.
        /// </summary>
        public ArrowIndicator()
        {
            active = false;
            position = new Vector2(0,0);
        }
        public ArrowIndicator(Texture2D usetexture , Vector2 startposition)
        {
            texture = usetexture;
            position = startposition;
            active = true;
            animspeed = 100;
            // The timer starts full, so the first frame lasts a little over one interval.
            animtimer = animspeed;
        }

        public int AnimationTimerInterval
        {
            get { return animspeed; }
            set
            {
                animspeed = value;
            }
        }
        public virtual Rectangle GetSourceRectangle
        {
            get
            {
                // Frame 0 reads x 0–15 of the texture and frame 1 reads x 16–31.
                Rectangle rect = new Rectangle(animcurrentframe * 16, 0, 16, 32);
                return rect;
            }
        }
        public Texture2D Texture
        {
            get
            {
                return texture;
            }
            set
            {
                texture = value;
            }
        }
        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                active = value;
            }
        }
        public int PosX
        {
            get
            {
                return (int)position.X;
            }
        }
        public int PosY
        {
            get
            {
                return (int)position.Y;
            }
        }

        protected Vector2 Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }
        protected int CurrentAnimationFrame
        {
            get
            {
                return animcurrentframe;
            }
            set
            {
                animcurrentframe = value;
            }
        }
        protected int AnimTimer
        {
            get
            {
                return animtimer;
            }
            set
            {
                animtimer = value;
            }
        }
        protected int AnimSpeed
        {
            get
            {
                return animspeed;
            }
            set
            {
                animspeed = value;
            }
        }

        /// <summary>
        /// The frame changes only when the timer goes below zero. With 16 ms steps the timer runs
        /// 100, 84 … 4, then -12 on the seventh call, so frames change about every 112 ms. A new
        /// interval takes effect only at the next timer reset.
        /// </summary>
        public virtual void Update(int timems)
        {
            animtimer -= timems;
            if (animtimer < 0)
            {
                animtimer = animspeed;
                animcurrentframe += 1;
                if (animcurrentframe > 1)
                    animcurrentframe = 0;
            }
        }
    }
}
