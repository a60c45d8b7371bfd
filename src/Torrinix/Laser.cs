using Microsoft.Xna.Framework;

namespace Torrinix
{
    class Laser
    {
        public Vector2 Position;        // X, Y
        public Vector2 Size;            // X Length, Y Width... because we know it's hitting in the Y plane.
        /// <summary>
        /// Set to 3 when fired; the firing loop treats only 0 as a free slot.
        /// </summary>
        public int LifeSpan;            // 0 = off, 1 = counts down to off... when > 0 then kills what it touches.
        public int Damage;              // Damage when laser touches something.
        public int Direction;           // 0 = Left, 1 = Right

        public Laser()
        {
            Position = new Vector2(0, 0);
            LifeSpan = 0;
            Damage = 0;
            Direction = 0;
        }

        /// <summary>
        /// Takes its extent from the rectangle returned by AI.LaserFire.
        /// </summary>
        public void Fire(Rectangle DrawRect, int direction)
        {
            Position = new Vector2(DrawRect.X, DrawRect.Y);
            Size = new Vector2(DrawRect.Width, DrawRect.Height);
            LifeSpan = 3;
            Damage = 100;
            Direction = direction;
        }
    }
}
