using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Torrinix
{
	/// <summary>
	/// Contains falling volcanic ash
	/// </summary>
	public class clsAsh
	{
		public bool active;		// Is it presently active?
		public int life;		// How long until it loops around?
		
		public Vector2 Position;

		public int Velocity;	// Fall speed
		public int Size;
		public int Frame;
		public int AnimTimer;


		public clsAsh()
		{
			life = 0;

			active = false;
			Position = new Vector2(0, 0);
			Velocity = 0;
			Size = 0;
			Frame = 0;
			AnimTimer = 0;
		}

		/// <summary>
		/// Initialise this ash particle
		/// </summary>
		/// <param name="StartPos">
		/// Starting defined by a vector2 containing X and Y
		/// </param>
		/// <param name="MoveVector">
		/// The gravity (wind) vector defined by X and Y
		/// </param>
		/// <param name="Size">
		/// How big the particle should be
		/// </param>
		/// <param name="VolcanoOffsetX">
		/// Where the volcano image is in case the wind defines the ash should stay inside
		/// </param>
		public virtual void SetupAsh(Vector2 StartPos, Vector2 MoveVector, int Size, int VolcanoOffsetX)
		{

		}

		/// <summary>
		/// Initialise this ash particle
		/// </summary>
		public void SetupAsh(int MaxWidth, int StartPosY, Vector2 PlayerPos)
		{
			int X;
			
			active = true;
			// Next(n) returns 0 to n-1, so Size is 3 to 5 and Velocity 5 to 9.
			Size = Global.RandomSeed.Next(3) + 3;	// Random Size between 3 and 5.
			Velocity = Global.RandomSeed.Next(5) + 5;	// Random Velocity between 5 and 9

			X = Global.RandomSeed.Next(2000);					// Between 0 and 1999.
			X -= 1000;						// Between -1000 and 999.
			X = (int)PlayerPos.X + X;						// Generate within the range of the screen
			// Wraps onto the looping map. This holds only while PlayerPos.X is within [0,
			// MaxWidth], since a single wrap covers at most one width.
			if (X > MaxWidth)
			{
				X -= MaxWidth;		// Looped back
			}
			if (X < 0)
			{
				X += MaxWidth;		// Looped back
			}


			Position = new Vector2(X, StartPosY);
			Frame = 0;


		}


		/// <summary>
		/// Move the ash particle
		/// </summary>
		/// <param name="gameTime">
		/// How long since the last frame (ms)
		/// </param>
		public virtual void MoveAsh(int gameTime, int LayerMaxWidth, int GroundHeight)
		{


		}

		/// <summary>
		/// Move the ash particle
		/// </summary>
		/// <param name="gameTime">
		/// How long since the last frame (ms)
		/// </param>
		public void MoveAsh(int gameTime)
		{
			float MS;

			// Scales speed by elapsed ms over 1/60 s steps. At 16 ms, a Velocity of 6 moves about
			// 1.6 px.
			MS = gameTime * (float)(1f / 60f);	// Normalised Speed

			
			if (active)
			{
				AnimTimer -= gameTime;
				if (AnimTimer < 0)
				{
					AnimTimer += 50;
					Frame += 1;
					if (Frame > 3)
					{
						Frame = 0;
					}
				}

				// On average one shrink every 20 updates; the particle dies when Size reaches 0.
				if (Global.RandomSeed.Next(20) == 1)
				{
					Size -= 1;
					if (Size < 1)
					{
						active = false;
						return;
					}

				}


				// Ash only falls; the ground check is left to the caller.
				Position.Y += Velocity * MS;

			}



		}
	}
}
