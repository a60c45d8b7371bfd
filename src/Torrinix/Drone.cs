/*
 * A flying enemy that moves in legs on a map whose X wraps around, then fires at the player
 * between legs. Move spends the remaining Destination distance by at most MaxSpeed per call on
 * each axis. When both axes reach zero, it asks ShortestRoute which way the player lies, sets the
 * next leg and calls FireBullet. CreateDrone sets MaxSpeed, the only place it is set, so it has to
 * run before Move for the drone to travel.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Torrinix
{
	/// <summary>
	/// Basic Flying Enemy
	/// </summary>
	public class Drone
	{
		public int Life;
		public Vector2 Position;
		public Vector4 TextureSize;
		public Texture2D Texture;
		public int AnimationAngle;
		public int Speed;
		/// <summary>
		/// Cap on how far the drone moves along each axis in one Move call.
		/// </summary>
		int MaxSpeed;
		public int MoveDirection;
		public int RotAngle;
		public Vector2 Velocity;
		/// <summary>
		/// Remaining distance still to travel, not a map coordinate; X holds a size while
		/// MoveDirection gives its sign.
		/// </summary>
		public Vector2 Destination;
		public Rectangle CollisionBox;
		public int ScoreValue;

		public Drone()
		{
			Life = 0;
		}

		public void CreateDrone(Vector2 Pos, int life, Texture2D texture, Vector4 texturesize, Rectangle collisionbox, int maxspeed, int Score)
		{
			Position = Pos;
			Life = life;
			Texture = texture;
			TextureSize = texturesize;
			CollisionBox = collisionbox;
			MaxSpeed = maxspeed;
			MoveDirection = 0;
			Destination.X = 0;
			Destination.Y = 0;
			ScoreValue = Score;
		}
		
		public void Move(int MapMaxWidth)
		{
			int FinalDestination;

			RotAngle += 10;
			if (RotAngle > 360)
			{
				RotAngle -= 360;
			}

			// x
			if (MoveDirection == 0)
			{
				// With MaxSpeed 8 and Destination.X 20, three calls move 8, 8 and then 4, leaving
				// Destination.X at 0.
				if (Destination.X > MaxSpeed)
				{
					Position.X += MaxSpeed;
					Destination.X -= MaxSpeed;
				}
				else
				{
					Position.X += Destination.X;
					Destination.X = 0;
				}

				if (Position.X > MapMaxWidth)
				{
					Position.X -= MapMaxWidth;
				}


			}
			else
			{
				if (Destination.X > MaxSpeed)
				{
					Position.X -= MaxSpeed;
					Destination.X -= MaxSpeed;
				}
				else
				{
					Position.X -= Destination.X;
					Destination.X = 0;
				}

				if (Position.X < 0)
				{
					Position.X += MapMaxWidth;
				}
			}


			// y
			if (Destination.Y > 0)
			{
				if (Destination.Y > MaxSpeed)
				{
					Destination.Y -= MaxSpeed;
					Position.Y += MaxSpeed;
				}
				else
				{
					Position.Y += Destination.Y;
					Destination.Y = 0;
				}
			}
			if (Destination.Y < 0)
			{
				if (Destination.Y < -MaxSpeed)
				{
					Destination.Y += MaxSpeed;
					Position.Y -= MaxSpeed;
				}
				else
				{
					// Destination.Y is negative here, so adding it moves the drone up.
					Position.Y += Destination.Y;
					Destination.Y = 0;
				}
			}

			// if X and Y are complete then we need a new destination , up or down on the left or right
			if (Destination.X == 0 && Destination.Y == 0)
			{
				FinalDestination = 0;
				// Dir 0 (same X as the player) falls into the else branch, so the drone heads
				// right 500 units.
				int Dir = ShortestRoute(MapMaxWidth, (int)Position.X, (int)Global.PlayerInfo.Position.X, ref FinalDestination);
				FireBullet(Global.PlayerInfo.Position, MapMaxWidth);
				if (Dir == -1)
				{
					// Take the Right Route
					Destination.X = FinalDestination + 500;
					// Aims 150 below the player, clamped so this leg never moves up.
					Destination.Y = (Global.PlayerInfo.Position.Y+150) - Position.Y;
					if (Destination.Y < 0)
					{
						Destination.Y = 0;
					}
					MoveDirection = -1;

				}
				else
				{
					Destination.X = FinalDestination + 500;
					// Aims 150 above the player; the cap limits any downward move to 450.
					Destination.Y = (Global.PlayerInfo.Position.Y - 150) - Position.Y;
					if (Destination.Y > 450)
					{
						Destination.Y = 450;
					}

					MoveDirection = 0;	// Facing Right
				}
			}

		}

		/// <summary>
		/// Wraps each X once into the map, then returns the direction (1 or -1) and writes the
		/// distance to rtnRange. With width 1000, From 900 and To 100, the wrapped path is 200
		/// against 800 straight, so it returns 1 with 200. On 0, rtnRange is left unchanged.
		/// </summary>
		public int ShortestRoute(int MapMaxWidth, int FromX, int ToX, ref int rtnRange)
		{
			if (FromX > MapMaxWidth)
			{
				FromX -= MapMaxWidth;
			}
			if (FromX < 0)
			{
				FromX += MapMaxWidth;
			}
			if (ToX > MapMaxWidth)
			{
				ToX -= MapMaxWidth;
			}
			if (ToX < 0)
			{
				ToX += MapMaxWidth;
			}

			if (ToX == FromX)
			{
				return 0;
			}
			else if (ToX - FromX < 0)
			{
				// To is less than From
				int NormalRange = (ToX + MapMaxWidth) - FromX;

				int LoopedRange = FromX - ToX;

				if (NormalRange > LoopedRange)
				{
					// Use Looped Range
					rtnRange = LoopedRange;
					return -1;
				}
				else
				{
					rtnRange = NormalRange;
					return 1;
				}

			}
			else if (FromX - ToX < 0)
			{
				// From is less than To
				int NormalRange = (FromX + MapMaxWidth) - ToX;

				int LoopedRange = ToX - FromX;

				if (NormalRange > LoopedRange)
				{
					// Use Looped Range
					rtnRange = LoopedRange;
					return 1;
				}
				else
				{
					// Use Normal Range
					rtnRange = NormalRange;
					return -1;
				}
			}
			else
			{
				return 0;
			}


		}

		public void FireBullet(Vector2 TargetPos, int MapWidth)
		{
			int Angle, i;
			Vector2 DroneCentrePos;
			int Range = 0;

			int RouteInt = Global.ShortestRoute((int)TargetPos.X, (int)Position.X, out Range, MapWidth);

			DroneCentrePos = new Vector2(Position.X + (TextureSize.X / 2), Position.Y + (TextureSize.Y / 2));

			// Work out the angle to fire..
			Vector2 Diff = new Vector2(Range * RouteInt, DroneCentrePos.Y - TargetPos.Y);

			Vector2 ZeroVector = new Vector2(0,0);
			Angle = Global.CalculateAngle(ZeroVector, Diff);



			// A slot with Range 0 is free; only the first free slot fires, and if all 50 are busy
			// nothing fires and no sound plays.
			for (i = 0; i < 50; i++)
			{
				if (Global.Bullets[i].Range == 0)
				{
					Global.Bullets[i].CreateProjectile((int)DroneCentrePos.X, (int)DroneCentrePos.Y, Angle, 50, 10, new Rectangle(0, 0, 1, 1), 20, 5.0f);
					Global.SoundManager.CreateSoundClip("saucershoot");
					return;
				}
			}

		}
	}
}
