/*
 * One shot in the shared bullet pool. CreateProjectile makes it live with a position, angle, speed
 * and damage, and Move advances it each frame along its angle, wrapping X and retiring it past the
 * vertical bounds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Torrinix
{
    class Projectile
    {
        public Vector2 Position;
        public int Angle;      
        private int Speed;     
        /// <summary>
        /// Non-zero marks the shot as live. Move treats 0 as idle and Player.CheckBullets needs it
        /// above 0; nothing here counts it down.
        /// </summary>
        public int Range;
        public int MaxDamage;
        public float SizeMod;

        public Rectangle Source;    // Rectangle within Shots.png that holds the desired bullet graphic.

        public Projectile()
        {
            Source = new Rectangle(3, 0, 1, 1);
            Position = new Vector2(0, 0);
            Range = 0;
            MaxDamage = 0;
            Angle = 0;
            Speed = 0; ;
        }

        public void CreateProjectile(int PosX, int PosY, int FireAngle, int MaxRange, int Damage, Rectangle ImageBoxSource, int MoveSpeed, float SizePerc)
        {
            Source = ImageBoxSource;
            Position.X = PosX;
            Position.Y = PosY;
            Range = MaxRange;
            MaxDamage = Damage;
            Angle = FireAngle;
            Speed = MoveSpeed;
            SizeMod = SizePerc;
        }

        public void Move(int XMin, int XMax, int YMin, int YMax, int timems)        // Speed per frame...
        {
            float adjMove;
            // Speed is per 60 ms, as for the ship: a 30 ms frame moves half of Speed.
            adjMove = 0.016666668f * timems;

            if (Range == 0)
                return;

            double ConAngle = Angle * 3.1415927f / 180f;
            float YMove = (float)(Speed * adjMove * Math.Sin((double)(ConAngle)));
            float XMove = (float)(Speed * adjMove * Math.Cos((double)(ConAngle)));
            // Angle 0 heads up the screen and 90 heads right, matching Global.CalculateAngle. The
            // sine term, held in YMove, moves X.
            Position.X += YMove;
            Position.Y -= XMove;

            if (Position.X > XMax)
            {
                Position.X = Position.X - XMax;
            }

            if (Position.X < XMin)
            {
                Position.X = Position.X + XMax;
            }
            
            // Going past YMax or above 0 retires the shot, while X instead wraps by XMax.
            if (Position.Y > YMax)
            {
                Range = 0;
            }

            if (Position.Y < 0)
            {
                Range = 0;
            }
        }
    }
}
