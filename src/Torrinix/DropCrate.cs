/*
 * A falling supply crate: CreateCrate fills in its position, horizontal speed, texture data and
 * bonus values and sets Active to 1. Move is then called with the elapsed milliseconds to apply
 * gravity and wrap the crate across the screen width. Once its bottom edge passes MaxY, Move sets
 * Active to 0 and triggers an explosion and the "explosion" sound.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Torrinix
{
    public class DropCrate

    {
        /// <summary>
        /// Holds 1 while the crate is in play and 0 after it hits the ground; Move doesn't read it,
        /// so stopping updates is up to the caller.
        /// </summary>
        public Int32 Active;
        public Vector2 Position;
        public Vector2 MoveVector;
        public Int32 HealthBoost;
        public Int32 FireRateBoost;
        public Int32 InvulnTime;

        public Texture2D Texture;
        public Vector2 TextureSize;
        public Rectangle CollisionRect;

        public void CreateCrate(Vector2 Pos, Int32 MoveSpeedX, Texture2D CrateTexture, Rectangle CollisionBox,
                                Vector2 TextureDimensions, Int32 HealthBonus, Int32 FireBonus, Int32 InvulnerableTime)
        {
            Position = Pos;
            // Vertical speed starts at 0, so the crate falls from rest and gravity in Move builds
            // it up.
            MoveVector = new Vector2(MoveSpeedX, 0);
            Texture = CrateTexture;
            TextureSize = TextureDimensions;
            CollisionRect = CollisionBox;
            HealthBoost = HealthBonus;
            FireRateBoost = FireBonus;
            InvulnTime = InvulnerableTime;

            Active = 1; //Good to go!
        }

        public void Move(Int32 MaxX, Int32 MaxY, Int32 timems)
        {
            float ExT = (1f / 60f) * timems;
            
            // Gravity adds 1 per 60 ms to the vertical speed, capped at 10, so it reaches terminal
            // speed after about 600 ms.
            MoveVector.Y = MoveVector.Y + (ExT * 1);
            if (MoveVector.Y > 10) { MoveVector.Y = 10; }

            Position.X = Position.X + (MoveVector.X * ExT);
            // Each call wraps at most once: with MaxX 800, X 805 becomes 5 and X -3 becomes 797.
            if (Position.X > MaxX)
            {
                Position.X = Position.X - MaxX;
            }
            if (Position.X < 0)
            {
                Position.X = Position.X + MaxX;
            }
            Position.Y = Position.Y + (MoveVector.Y * ExT);
            // The test uses the bottom edge, so the crate crashes as soon as any part of it passes
            // MaxY.
            if (Position.Y + TextureSize.Y > MaxY)
            {
                Active = 0; //We hit the ground a bit too hard!
                Global.CreateExplosion(Position, TextureSize);
                Global.SoundManager.CreateSoundClip("explosion");
            }
        }
    }
}
