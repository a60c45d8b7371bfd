using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Torrinix
{
	/// <summary>
	/// Contains boulders flying out from a volcano
	/// </summary>
	public class clsBouldersBasic
	{
		public int Foreground;
		public bool Enabled;					// Are they active?
		public int Angle;						// Current Angle of rotation
		public int AngleSpeed;					// Number of degrees added to the angle (spinning the boulder)
		public int ImageIndex;
		public Vector2 Position;				// XY of the boulders current bounding box start
		public Vector2 MoveVec;					// X and Y vectors for movement (Gravity).
		public Vector2 Size;					// Size in Pixels .. if the pixels are 128 then this is the multiplier (e.g. 0.5f) is 64x64
		public int OffsetX;

		public clsBouldersBasic()
		{
			Angle = 0;
			Foreground = 0;
			Enabled = false;
			Position = new Vector2(0, 0);
			AngleSpeed = 0;
		}

		/// <summary>
		/// Create a boulder
		/// </summary>
		/// <param name="MoveVector">
		/// How far along X and Y the boulder should move
		/// </param>
		/// <param name="StartPos">
		/// Starting position
		/// </param>
		/// <param name="sizemod">
		/// Size relative to 128 the boulders are 
		/// </param>
		public void CreateBoulder(Vector2 MoveVector, Vector2 StartPos, float sizemod, int VolcanoGraphicOffset)
		{
			
			Enabled = true;
			Angle = 0;
			Position = StartPos;
			MoveVec = MoveVector;
			Size.X = sizemod * 128;
			Size.Y = sizemod * 128;
			OffsetX = VolcanoGraphicOffset;
			// AngleSpeed is 0 to 9, so some boulders do not spin.
			AngleSpeed = Global.RandomSeed.Next(10);
		}

		/// <summary>
		/// Create a random boulder falling to the surface
		/// </summary>
		/// <param name="sizemod">
		/// Size relative to 128 the boulders are 
		/// </param>
		/// <param name="GroundY">
		/// Where the ground level is to calculate elevation
		/// </param>
		/// <param name="MapMaxX">
		/// How wide the playing area is
		/// </param>
		public virtual void CreateBoulder(float sizemod, int GroundY, int MapMaxX)
		{

		}

		/// <summary>
		/// Create a boulder
		/// </summary>
		/// <param name="MoveVector">
		/// How far along X and Y the boulder should move
		/// </param>
		/// <param name="StartPos">
		/// Starting position
		/// </param>
		/// <param name="sizemod">
		/// Size relative to 128 the boulders are 
		/// </param>
		public virtual void CreateBoulder(Vector2 MoveVector, Vector2 StartPos, float sizemod)
		{

			Enabled = true;
			Angle = 0;
			Position = StartPos;
			MoveVec = MoveVector;
			Size.X = sizemod * 128;
			Size.Y = sizemod * 128;
			OffsetX = 0;
			AngleSpeed = Global.RandomSeed.Next(10) + 5;
			ImageIndex = Global.RandomSeed.Next(5);
		}

		/// <summary>
		/// Move this boulder
		/// </summary>
		public virtual void MoveBoulder(int GroundY, int MapMaxX, int TimeMS)
		{
			// Movement is scaled so a MoveVec is per 60 ms. At TimeMS 30 the boulder moves half of
			// MoveVec.
			float TimeModifier = ((float)TimeMS / 60f);

			Position.X += MoveVec.X * TimeModifier;
			Position.Y += MoveVec.Y * TimeModifier;

			// A single wrap each way assumes one step never moves past a whole map width.
			if (Position.X < 0)
			{
				Position.X += MapMaxX;
			}
			if (Position.X > MapMaxX)
			{
				Position.X -= MapMaxX;	// Keep between 0 and width ...
			}

			Angle += AngleSpeed;
			if (Angle > 360)
			{
				Angle -= 360;
			}
			if (Angle < 0)
			{
				Angle += 360;
			}

			// A boulder is retired only once it leaves above the top; ground impact is handled by
			// the subclasses.
			if (Position.Y < -Size.Y)
			{
				Enabled = false;
			}



		}
	}

	/// <summary>
	/// A boulder spilling asteroids (for the volcano)!
	/// </summary>
	public class clsBoulders : clsBouldersBasic
	{
		public Rectangle CollisionBox;

		public clsBoulders()
		{
			CollisionBox = new Rectangle(38, 38, 58, 55);
		}

		public void MoveBoulderAsh(int GroundY, int MapMaxX, int TimeMS)
		{


			base.MoveBoulder(GroundY, MapMaxX, TimeMS);

			Rectangle Collision, PlayerRect;
			// 0.0078125 is 1/128, so this recovers sizemod from Size.X and scales the 128-px
			// collision box.
			float ModifiedSize = Size.X * 0.0078125f;

			PlayerRect = new Rectangle((int)(Global.PlayerInfo.Position.X + Global.PlayerInfo.CollisionBox.Left), (int)(Global.PlayerInfo.Position.Y + Global.PlayerInfo.CollisionBox.Top), Global.PlayerInfo.CollisionBox.Width, Global.PlayerInfo.CollisionBox.Height);
			if (Global.RectangularCollision(PlayerRect, new Rectangle((int)(Position.X + (int)((float)CollisionBox.Left * ModifiedSize)), (int)(Position.Y + (int)((float)CollisionBox.Top * ModifiedSize)), (int)((float)CollisionBox.Width * ModifiedSize), (int)((float)CollisionBox.Height * ModifiedSize)), out Collision) == 1)
			{
				if (Global.PlayerInfo.Invulnerable == false)
				{
					Global.PlayerInfo.Life -= 5;
				}
				Global.AddVibrate(0.25f, 500);
				Global.CreateExplosion(Position, Size);
				Global.SoundManager.CreateSoundClip("explosion");
				// The boulder is disabled on a player hit even when the player is invulnerable;
				// only the life loss is skipped.
				Enabled = false;
			}


			// Collision Detection for ground (Small area)
			if (Position.Y + (int)((float)CollisionBox.Bottom * ModifiedSize) > GroundY)
			{
				Global.CreateExplosion(Position, Size);
				Enabled = false;
			}
		}
	}

	/// <summary>
	/// A boulder spilling asteroids (for the volcano)!
	/// </summary>
	public class clsBuildingBoulder : clsBouldersBasic
	{
		public Rectangle CollisionBox;
		public int TargetBuilding;
		public int FlashRadar;
		public int AnimTimer;

		public clsBuildingBoulder()
		{
			TargetBuilding = 0;

			CollisionBox = new Rectangle(38, 38, 58, 55);
			FlashRadar = 0;
			AnimTimer = 0;
		}

		public override void CreateBoulder(float sizemod, int GroundY, int MapMaxWidth)
		{
			int X;

			Enabled = true;
			Angle = 0;

			int Index = Global.RandomSeed.Next(10);
			// Find Next Available Building
			do
			{
				// Picks randomly among the first 10 buildings until one has Life of 0 or more. If
				// none does, this loop never ends, and it assumes Global.Buildings has at least 10
				// entries.
				Index = Global.RandomSeed.Next(10);
			} while (Global.Buildings[Index].Life < 0);
			TargetBuilding = Index;
			MoveVec.X = Global.RandomSeed.Next(30) - 15;
			// MoveVec.Y is 1 or 2 and MoveVec.X is -15 to 14.
			MoveVec.Y = Global.RandomSeed.Next(2) + 1;
			Position.Y = sizemod * -128;
			// The building's centre, minus 64 to centre a 128-px boulder. This matches exactly
			// only when sizemod is 1.
			Position.X = Global.Buildings[Index].Position.X + (int)(Global.Buildings[Index].TextureSize.X / 2) - 64f;
			// Calculate where to update X
			X = (int)((GroundY + (int)(sizemod * 128) - CollisionBox.Bottom * sizemod) / MoveVec.Y);
			Position.X += -MoveVec.X * X;
			if (Position.X < 0)
			{
				Position.X += MapMaxWidth;
			}
			if (Position.X > MapMaxWidth)
			{
				Position.X -= MapMaxWidth;
			}
			Size.X = sizemod * 128;
			Size.Y = sizemod * 128;
			OffsetX = 0;
			AngleSpeed = Global.RandomSeed.Next(10) + 1;
			ImageIndex = Global.RandomSeed.Next(5);
		}


		public void MoveBoulderBuilding(int GroundY, int MapMaxX, int TimeMS)
		{
			base.MoveBoulder(GroundY, MapMaxX, TimeMS);

			AnimTimer -= TimeMS;
			if (AnimTimer < 0)
			{
				// Toggles FlashRadar every 500 ms, giving a 1-second blink cycle.
				AnimTimer += 500;
				if (FlashRadar == 0)
				{
					FlashRadar = 1;
				}
				else
				{
					FlashRadar = 0;
				}
			}

			Rectangle Collision, PlayerRect;
			float ModifiedSize = Size.X * 0.0078125f;

			PlayerRect = new Rectangle((int)(Global.PlayerInfo.Position.X + Global.PlayerInfo.CollisionBox.Left), (int)(Global.PlayerInfo.Position.Y + Global.PlayerInfo.CollisionBox.Top), Global.PlayerInfo.CollisionBox.Width, Global.PlayerInfo.CollisionBox.Height);
			if (Global.RectangularCollision(PlayerRect, new Rectangle((int)(Position.X + (int)((float)CollisionBox.Left * ModifiedSize)), (int)(Position.Y + (int)((float)CollisionBox.Top * ModifiedSize)), (int)((float)CollisionBox.Width * ModifiedSize), (int)((float)CollisionBox.Height * ModifiedSize)), out Collision) == 1)
			{
				if (Global.PlayerInfo.Invulnerable == false)
				{
					Global.PlayerInfo.Life -= 25;
				}
				Global.AddVibrate(0.75f, 500);
				Global.CreateExplosion(Position, Size);
				Global.SoundManager.CreateSoundClip("explosion");
				Enabled = false;
			}


			// Collision Detection for ground (Small area)
			if (Position.Y + (int)((float)CollisionBox.Bottom * ModifiedSize) > GroundY)
			{

				// If the building is still standing, destroy it
				if (Global.Buildings[TargetBuilding].Life > 0)
				{
					Global.Buildings[TargetBuilding].Life = 0;
					Global.Buildings[TargetBuilding].DamageFrame = 4;
					Global.CreateExplosion(Global.Buildings[TargetBuilding].Position, Global.Buildings[TargetBuilding].TextureSize);
					Global.SoundManager.CreateSoundClip("explosion");
				}
				else
				{
					Global.CreateExplosion(Position, Size);
					Global.SoundManager.CreateSoundClip("explosion");
				}
				Enabled = false;
			}
		}




	}
}
