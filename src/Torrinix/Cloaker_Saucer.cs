/*
 * Runs an enemy that stays hidden until the player is near, then appears, fires a short burst and
 * hides again at a fresh spot far away. Cloaked holds the stage and Cloaking says whether the
 * craft is hiding or revealing. cloakanim and FireTime are millisecond timers. MoveSaucer
 * relocates the craft after a full cloak and then calls DeCloakAndFire to step the stages.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Torrinix
{

	public class Cloaker_Saucer
	{

		public int Life;
		public Vector2 Position;
		public Texture2D Texture;
		public Vector4 TextureSize;
		int FireRate;
		public int AnimationFrame;
		public Rectangle CollisionRect;
		public int ScoreValue;
		public int Cloaked;			// 3 = not visible, 2 = fog, 1 = visible, 0 = firing
		bool Cloaking;				// If true then must be de-cloaked
		public int cloakanim;
		int RemainingBullets;
		int FireTime;

		public Cloaker_Saucer()
		{
			Position = new Vector2(0,0);
			this.TextureSize = new Vector4(0,0,0,0);
			this.AnimationFrame = 0;
			this.FireRate = 0;
			this.Cloaked = 2;
			this.Cloaking = false;
			this.FireTime = 0;
			RemainingBullets = 3;
		}

		public void SaucerSpawn( Vector2 PlayerPos,
		                        int StartLife,
		                        int MaxSpeed,
		                        Texture2D MyTexture,
		                        Vector4 SourceSize,
		                        Rectangle CollisionBox,
		                        int MaxHovHeight,
		                        int FireFreq,
		                        int ScorePoints,
		                        int MaxX)
		{

			int Xpos = Global.RandomSeed.Next( MaxX);
			// DistanceToPoint never exceeds half of MaxX, so this loop ends only if MaxX is at
			// least 2560; Y then lands in 50..299.
			while( this.DistanceToPoint( Xpos, (int) PlayerPos.X, MaxX ) < 1280 )
			{
				Xpos = Global.RandomSeed.Next( MaxX);
			}
			int Ypos = Global.RandomSeed.Next( 250);
			Ypos += 50;
			Position.X = Xpos;
			Position.Y = Ypos;

			this.Cloaking = false;
			this.Life = StartLife;
			this.ScoreValue = ScorePoints;
			this.FireRate = FireFreq;
			this.CollisionRect = CollisionBox;
			this.Texture = MyTexture;
			this.TextureSize = SourceSize;
			this.AnimationFrame = 0;
			this.cloakanim = 0;
			this.Cloaked = 3;
			this.Cloaking = false;

		}

		public void MoveSaucer( int MaxX, Vector2 PlayerPos, int MaxY, int TimeMS, Rectangle BulletSource)
		{

			// Time is up so try to de-cloak
			if( this.Cloaking == true && this.Cloaked == 3)
			{
				// Relocation happens only after a full cloak cycle; clearing Cloaking means the
				// next reveal starts from stage 3.
				int Xpos = Global.RandomSeed.Next( MaxX);
				while( this.DistanceToPoint( Xpos, (int) PlayerPos.X, MaxX ) < 1280 )
				{
					Xpos = Global.RandomSeed.Next( MaxX);
				}
				int Ypos = Global.RandomSeed.Next( 250);
				Ypos += 50;
				Position.X = Xpos;
				Position.Y = Ypos;
				this.Cloaking = false;
			}

			this.DeCloakAndFire( PlayerPos, MaxX, TimeMS, BulletSource);
		}

		public void DeCloakAndFire( Vector2 TargetPos, int MapWidth, int TimeMS, Rectangle source)
		{
			int Angle;
			int Passes;
			Vector2 EmitPoint;
			int ShortDir = 0;
			int ShortDistance = 0;

    		// See if we can shoot the target

			if( Cloaked == 3 )
			{
				ShortDistance = 0;
				ShortDir = Global.ShortestRoute( (int) TargetPos.X, (int) this.Position.X, out ShortDistance, MapWidth);
				// Within 1000 pixels the craft jumps straight to visible (stage 1), skipping fog.
				// Farther away it stays hidden and nothing else runs.
				if( ShortDistance < 1000 )
				{
					this.Cloaking = false;
					this.Cloaked = 1;
					this.cloakanim = 500;
				}
				return;
			}

			if( Cloaked == 2 )       // In fog so animate tracking
			{
				if( Cloaking == true )
				{
					cloakanim -= TimeMS;
					if( cloakanim < 0 )
					{
						// Back to not visible
						this.Cloaked = 3;
						cloakanim = 500;
					}
				}
				else
				{
					cloakanim -= TimeMS;
					if( cloakanim < 0)
					{
						// Start to go completely visible
						this.Cloaked = 1;
						RemainingBullets = 3;
						cloakanim = 500;
					}
				}
			}
			// These stage checks are separate ifs, so a stage entered in this call is also stepped
			// in this call. For example, moving from 1 to 0 at once subtracts this frame's TimeMS
			// from the new FireTime of 500.
			if( Cloaked == 1 )       // Visible
			{
				if( Cloaking == true )
				{
					cloakanim -= TimeMS;
					if( cloakanim < 0 )
					{
						// Back to fog mode
						this.Cloaked = 2;
						cloakanim = 500;
					}
				}
				else
				{
					// After 500 ms visible, firing begins with three bullets and a 500 ms lead-in.
					cloakanim -= TimeMS;
					if( cloakanim < 0 )
					{
						// Start to fire now
						this.Cloaked = 0;
						this.RemainingBullets = 3;
						cloakanim = 500;
						FireTime = 500;
					}
				}
			}

			if( Cloaked == 0 )
			{
				FireTime -= TimeMS;
				if( FireTime < 0 )
				{
					// Counts 3→2→1→0 with a shot each time, then -1 starts the cloak. A tick that
					// finds no free slot still spends a bullet.
					RemainingBullets--;
					if( RemainingBullets < 0 )
					{
				 		// Hiding runs back through visible and fog, 500 ms each, to stage 3, where
				 		// MoveSaucer relocates the craft.
				 		Cloaking = true;		// Time to cloak again
						cloakanim = 500;
						this.Cloaked = 1;
						return;
					}

	    	    	for( Passes = 0; Passes < 50; Passes++ )
		    		{
			    		// The emit point uses half of TextureSize.W across and half of Z down.
			    		EmitPoint = new Vector2( this.Position.X + (this.TextureSize.W/2), this.Position.Y + (this.TextureSize.Z /2) );
						ShortDir = Global.ShortestRoute( (int) TargetPos.X, (int) this.Position.X, out ShortDistance, MapWidth);
						// The horizontal offset comes from the wrapped distance and direction, so
						// the aim holds across the map seam.
						Vector2 FromPoint = new Vector2( (ShortDistance * ShortDir), EmitPoint.Y - TargetPos.Y);
						Vector2 ToPoint = new Vector2( 0, 0);
			    	    Angle = Global.CalculateAngle( ToPoint, FromPoint);
						if( Global.Bullets[Passes].Range == 0)
						{
					     	 Global.Bullets[Passes].CreateProjectile( (int) EmitPoint.X, (int) EmitPoint.Y, Angle, 200, 10, source, 30, 5.0f);
					       	 Global.SoundManager.CreateSoundClip("saucershoot");
							 // The next shot of the burst follows 100 ms later.
							 FireTime = 100;
					     	 return;
						}
					}
				}
			}
		}

    	/// <summary>
    	/// Folds each X once into 0..MapWidth, then returns the shorter of the direct and wrapped
    	/// gaps. On a 4000-wide map, 100 and 3900 are 200 apart, not 3800.
    	/// </summary>
    	int DistanceToPoint( int FromX, int ToX, int MapWidth)
    	{
    		int HalfMapWidth = MapWidth;
    		int TempA, TempB;

    		if( FromX > HalfMapWidth)
    		{
    			FromX -= HalfMapWidth;
    		}
    		if( FromX < 0)
    		{
    			FromX += HalfMapWidth;
    		}
    		if( ToX > HalfMapWidth)
    		{
    			ToX -= HalfMapWidth;
    		}
    		if( ToX < 0)
    		{
    			ToX += HalfMapWidth;
    		}

    		if( ToX == FromX)
    		{
    			return 0;
    		}

    		if( ToX - FromX < 0)
    		{
    			TempA = ToX + ( HalfMapWidth - FromX);
    			TempB = FromX - ToX;
    			if( TempA > TempB)
    			{
    		    	return TempB;
    			}
    	    	return TempA;
    		}

    		TempA = FromX + ( HalfMapWidth - ToX);
    		TempB = ToX - FromX;
    		if( TempA > TempB)
    		{
    	    	return TempB;
    		}
    		return TempA;
    	}

    }
}
