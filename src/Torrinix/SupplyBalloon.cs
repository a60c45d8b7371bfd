/*
 * A supply balloon enters above the top edge at a random X and drifts sideways at a random speed
 * and direction, wrapping across the screen. It sinks to a random hover height and stays there
 * while cycling through four animation frames. CreateBalloon sets all of this up and Move advances
 * it by the elapsed milliseconds. Type and CrateDropOffset are stored for callers.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Torrinix
{
    public class SupplyBalloon
    {
        public Int32 Active;
        public Texture2D Texture;
        public Vector2 TextureSize;
        public Rectangle CollisionBox;

        public Vector2 Position;
        private Int32 HoverHeight;
        public Int32 Speed;
        public Vector2 CrateDropOffset;
        public Int32 AnimationFrame;
        private Int32 NextAnim;

        public SupplyBalloon()
        {
            Position = new Vector2(0, 0);
        }

        public Int32 Type;
        //0 normal
        //1 fire rate booster
        //2 invuln booster

        public void CreateBalloon(Int32 MaxX, Int32 MaxY, Int32 MaxSpeed, Texture2D UseTexture,
                                  Vector2 TextureDimensions, Rectangle ColBox, Vector2 CrateOffsetPos, Int32 BalloonType)
        {
            Texture = UseTexture;
            CollisionBox = ColBox;
            TextureSize = TextureDimensions;
            int x = Global.RandomSeed.Next(MaxX);
            // Starting one texture height above 0 keeps the balloon off screen until it descends.
            Position = new Vector2(x, -TextureSize.Y);

            CrateDropOffset = CrateOffsetPos;

            int sp = Global.RandomSeed.Next(2);

            // Speed falls between MaxSpeed/2 and MaxSpeed/2 plus MaxSpeed/2 minus 1: with MaxSpeed
            // 10, Next(5)+5 gives 5 to 9. The speed is negated half the time so the balloon moves
            // left.
            if (sp == 0)
            {
                sp = Global.RandomSeed.Next(MaxSpeed / 2) + (MaxSpeed / 2);
                Speed = sp;
            }
            else
            {
                sp = Global.RandomSeed.Next(MaxSpeed / 2) + (MaxSpeed / 2);
                Speed = -sp;
            }

            // Uses the texture's own height: with MaxY 200 and a 64-pixel texture, the hover
            // height is 64 to 263.
            x = Global.RandomSeed.Next(MaxY) + Texture.Height;

            HoverHeight = x;
            AnimationFrame = 0;
            NextAnim = 0;
            Type = BalloonType;
            Active = 1; //good to go!
        }

        public void Move(Int32 MaxX, Int32 MSExpTime)
        {
            // Movement is per 60 ms, as for the ship: 16 ms gives 0.2667.
            float ExT = (1f / 60f) * MSExpTime;

            // Frames run from 0 to 3 and each lasts about 250 ms; since NextAnim starts at 0, the
            // first Move with a positive time advances from frame 0 at once.
            NextAnim -= MSExpTime;
            if (NextAnim < 0)
            {
                AnimationFrame++;
                if (AnimationFrame > 3)
                {
                    AnimationFrame = 0;
                }
                NextAnim = 250;
            }

            Position.X = Position.X + (Speed * ExT);

            if (Position.X > MaxX)
            {
                Position.X = Position.X - MaxX;
            }
            if (Position.X < 0)
            {
                Position.X = Position.X + MaxX;
            }

            if (Position.Y != HoverHeight)
            {
                // Descends 5 per 60 ms and snaps to HoverHeight instead of passing it; a balloon
                // already below that height snaps straight up to it.
                if (Position.Y + (5 * ExT) > HoverHeight)
                {
                    Position.Y = HoverHeight;
                }
                else
                {
                    Position.Y = Position.Y + (5 * ExT);
                }          
            }
        }
    }
}
