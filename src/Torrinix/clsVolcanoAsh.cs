/*
 * A volcano ash particle, activated by this SetupAsh override, which moves in fixed 50 ms steps.
 * Every 500 ms it shrinks by one and falls faster. It deactivates when Size reaches zero or it
 * drops below GroundHeight.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Torrinix
{
	/// <summary>
	/// Contains falling volcanic ash
	/// </summary>
	public class clsVolcanoAsh : clsAsh
	{
		public int OffsetX;

		public Vector2 MoveVec;

		public int FadeTimer;
		public int MoveTimer;

		public clsVolcanoAsh()
		{
			OffsetX = 0;
		}

		public override void SetupAsh(Vector2 StartPos, Vector2 MoveVector, int StartSize, int VolcanoOffsetX)
		{
			Position = StartPos;
			MoveVec = MoveVector;
			Size = StartSize;
			OffsetX = VolcanoOffsetX;
			active = true;
			FadeTimer = 500;
			MoveTimer = 50;
		}

		/// <summary>
		/// Move the ash particle
		/// </summary>
		/// <param name="gameTime">
		/// How long since the last frame (ms)
		/// </param>
		public override void MoveAsh(int gameTime, int LayerMaxWidth, int GroundHeight)
		{
			if (!active)
			{
				return;
			}

			AnimTimer -= gameTime;
			if (AnimTimer < 0)
			{
				Frame++;
				if (Frame > 3)
				{
					Frame = 0;
				}
				AnimTimer += 50;
			}

			MoveTimer -= gameTime;
			if (MoveTimer < 0)
			{
				// Adding rather than resetting keeps leftover time, but a long frame still gives
				// only one step.
				MoveTimer += 50;

				Position.X += MoveVec.X;	// Move it along..
				Position.Y += MoveVec.Y;

				if (Position.X > LayerMaxWidth)
				{
					Position.X -= LayerMaxWidth;
				}
				if (Position.X < 0)
				{
					Position.X += LayerMaxWidth;
				}

				if (Position.Y > GroundHeight)
				{
					active = false;
				}
			}

			FadeTimer -= gameTime;
			if (FadeTimer < 0)
			{
				FadeTimer += 500;
				Size--;
				if (Size == 0)
				{
					active = false;
					return;
				}
				else
				{
					// Subtracting -3 adds 3 to the downward speed with each shrink, so ash falls
					// faster as it fades.
					MoveVec.Y -= -3.0f;
				}
			}



		}

	}
}
