/*
 * Runs a building attacker. It picks a living building from Global.Buildings, flies to that
 * building's attack point, drops to attack height and drains the building's Life with its laser
 * frame by frame, then picks another target. SaucerSpawn must run first. MoveSaucer is called each
 * frame with the elapsed milliseconds and also drives the body, radar-blink and laser animations.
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

	public class Saucer
	{

		public int Life;
		public Vector2 Position;
		int Speed;
		public int Destination;      // Which building is the saucers target
		public int HoverHeight;
		public Texture2D Texture;
		public Vector4 TextureSize;
		/// <summary>
		/// Set to 1 while the laser drains the target's Life, and cleared to 0 whenever a new
		/// target is sought.
		/// </summary>
		public int LaserActive;
		public int AnimationFrame;
		int NextAnimChange;
		public int RadarBlink;
		public Vector2 LaserEmit;
		public int LaserFrame;
		public int LaserAnimChange;
		public Rectangle CollisionRect;
		public int ScoreValue;

		public Saucer()
		{
			Position = new Vector2(0,0);
			this.Speed = 0;
			this.Destination = -1;
			this.TextureSize = new Vector4(0,0,0,0);
			this.AnimationFrame = 0;
			this.RadarBlink = 0;
		}

		public void SaucerSpawn( int MapMaxWidth,
		                        		int StartPosY,
		                        		int StartLife,
		                        		int MaxSpeed,
		                        		Texture2D MyTexture,
		                        		Vector4 SourceSize,
		                        		Vector2 LaserPos,
		                        		Rectangle CollisionBox,
		                        		int MaxHovHeight,
		                        		int ScorePoints)
		{

			// FindDestination runs first because the spawn loop indexes Global.Buildings by
			// Destination. The loop ends only if MapMaxWidth is at least 2000, since the wrapped
			// distance never exceeds half the width.
			FindDestination();
			do {
				Position = new Vector2( Global.RandomSeed.Next( MapMaxWidth ), StartPosY);
			} while( this.DistanceToPoint( (int) Position.X, (int) Global.Buildings[this.Destination].Position.X, MapMaxWidth ) < 1000 );

			this.Life = StartLife;
			this.ScoreValue = ScorePoints;
			this.CollisionRect = CollisionBox;
			this.Speed = Global.RandomSeed.Next( MaxSpeed ) + 1;
			this.Texture = MyTexture;
			this.TextureSize = SourceSize;
			this.AnimationFrame = 0;
			this.RadarBlink = 0;
			// Hover height lies in [SourceSize.Y, MaxHovHeight). It only governs the side-to-side
			// approach; the attack descent uses the building's own height.
			this.HoverHeight = Global.RandomSeed.Next( MaxHovHeight - (int) SourceSize.Y) + (int) SourceSize.Y;
			this.LaserEmit = LaserPos;
			this.LaserActive = 0;

		}

		public void MoveSaucer( int MaxX, Vector2 PlayerPos, int TimeMS)
		{
			// Scales speeds to elapsed time at 1/60 per millisecond, as for the ship and every other
			// mover: a 16.67 ms frame gives about 0.28 and a 33 ms frame about 0.55.
			float TimePassed = 0.016666668f * TimeMS;

			this.NextAnimChange -= TimeMS;
			if( this.NextAnimChange < 0 )
			{
				this.AnimationFrame++;
				if( this.AnimationFrame > 1 )
				{
					this.AnimationFrame = 0;
				}
				// The radar light toggles with the body frame, both every 250 ms.
				this.RadarBlink++;
				if( this.RadarBlink > 1 )
				{
					this.RadarBlink = 0;
				}
				this.NextAnimChange = 250;
			}

			this.LaserAnimChange -= TimeMS;
			if( this.LaserAnimChange < 0 )
			{
				// Adding instead of resetting keeps the overshoot: at -10 ms, the next change
				// comes in 240 ms.
				this.LaserAnimChange += 250;
				this.LaserFrame++;
				if( this.LaserFrame > 1 )
				{
					this.LaserFrame = 0;
				}
			}

			// With no target, it retries once per frame; if FindDestination still finds nothing,
			// the saucer does not move.
			if( this.Destination == -1 )
			{
				FindDestination();
				this.LaserActive = 0;
				if( this.Destination == -1 )
				{
					return;
				}
			}

			if( Global.Buildings[this.Destination].Life > 0 )
			{
				// The attack point is the building's X plus AttackHeight.Z. The direction is
				// chosen by plain X comparison, not by the shorter way round the wrap.
				if( this.Position.X < (Global.Buildings[this.Destination].Position.X + Global.Buildings[this.Destination].AttackHeight.Z) )
				{
					// Snaps to the attack X rather than passing it, so the exact-equality branch
					// below can be reached.
					if( (int) this.Position.X + (this.Speed * TimePassed) > (int) (Global.Buildings[this.Destination].Position.X + Global.Buildings[this.Destination].AttackHeight.Z) )
					{
						this.Position.X = Global.Buildings[this.Destination].Position.X + Global.Buildings[this.Destination].AttackHeight.Z;
					}
					else
					{
						this.Position.X += (this.Speed * TimePassed);
						if( this.Position.X > MaxX )
						{
							this.Position.X -= MaxX;
						}
					}
					if( this.Position.Y != this.HoverHeight )
					{
						if( this.Position.Y > this.HoverHeight  )
						{
							this.Position.Y -= (this.Speed * TimePassed);
							if( this.Position.Y < this.HoverHeight )
							{
								this.Position.Y = this.HoverHeight;
							}
						}
						else if( this.Position.Y < this.HoverHeight )
						{
							this.Position.Y += (this.Speed * TimePassed);
							if( this.Position.Y > this.HoverHeight )
							{
								this.Position.Y = this.HoverHeight;
							}
						}
					}
				}
				else if( this.Position.X > (Global.Buildings[this.Destination].Position.X + Global.Buildings[this.Destination].AttackHeight.Z) )
				{
					if( this.Position.X - (this.Speed * TimePassed) < (Global.Buildings[this.Destination].Position.X + Global.Buildings[this.Destination].AttackHeight.Z) )
					{
						this.Position.X = Global.Buildings[this.Destination].Position.X + Global.Buildings[this.Destination].AttackHeight.Z;
					}
					else
					{
						this.Position.X -= (this.Speed * TimePassed);
						if( this.Position.X < 0 )
						{
							this.Position.X += MaxX;
						}
					}
					if( this.Position.Y != this.HoverHeight )
					{
						if( this.Position.Y > this.HoverHeight  )
						{
							if( this.Position.Y - (this.Speed * TimePassed) < this.HoverHeight )
							{
								this.Position.Y = this.HoverHeight;
							}
							else
							{
								this.Position.Y -= (this.Speed * TimePassed);
							}
						}
						else if( this.Position.Y < this.HoverHeight )
						{
							if( this.Position.Y + (this.Speed * TimePassed) > this.HoverHeight )
							{
								this.Position.Y = this.HoverHeight;
							}
							else
							{
								this.Position.Y += (this.Speed * TimePassed);
							}
						}

					}

				}
				else
				{

					// At the attack X the saucer sinks (Y grows) to the building's Y minus
					// AttackHeight.X, returning each call until it gets there. A saucer that is
					// already lower starts the laser at once.
					if( this.Position.Y < ( Global.Buildings[this.Destination].Position.Y - Global.Buildings[this.Destination].AttackHeight.X) )
					{
						if( this.Position.Y + (this.Speed * TimePassed)  >  ( Global.Buildings[this.Destination].Position.Y - Global.Buildings[this.Destination].AttackHeight.X) )
						{
							this.Position.Y = Global.Buildings[this.Destination].Position.Y - Global.Buildings[this.Destination].AttackHeight.X;
						}
						else
						{
							this.Position.Y += (this.Speed * TimePassed);
						}
						return;
					}
					this.LaserActive = 1;
					if( Global.Buildings[this.Destination].Life > 0 )
					{
						// Life drops by one per call, not scaled by time, so the drain rate
						// follows the frame rate.
						Global.Buildings[this.Destination].Life--;
						// The damage frame depends on the remaining Life: 0 gives 4 plus an
						// explosion, 1..33 gives 3, 34..67 gives 2, 68..109 gives 1 and 110 or
						// more gives 0. For example, 100 drops to 99 and shows frame 1.
						if( Global.Buildings[this.Destination].Life <= 0 )
						{
							Global.Buildings[this.Destination].Life = 0;
							Global.Buildings[this.Destination].DamageFrame = 4;
							Global.CreateExplosion( Global.Buildings[this.Destination].Position, Global.Buildings[this.Destination].TextureSize );
							Global.SoundManager.CreateSoundClip("explosion");
						}
						else if( Global.Buildings[this.Destination].Life < 34 )
						{
							Global.Buildings[this.Destination].DamageFrame = 3;
						}
						else if( Global.Buildings[this.Destination].Life < 68 )
						{
							Global.Buildings[this.Destination].DamageFrame = 2;
						}
						else if( Global.Buildings[this.Destination].Life < 110 )
						{
							Global.Buildings[this.Destination].DamageFrame = 1;
						}
						else
						{
							Global.Buildings[this.Destination].DamageFrame = 0;
						}
					}

				}
			}
			else
			{
				// Once the target's Life is 0, the next call picks another building and switches
				// the laser off.
				FindDestination();
				this.LaserActive = 0;
			}

		}

		public void FindDestination()
		{
			int TempDest = -1;
			int CheckDest;
			int Num = 0;
			do {
				// Draws up to 999 random indices from 0..4 and keeps the first with Life above 0.
				// Buildings needs at least five entries. Destination stays -1 if every draw hits a
				// dead building, which always happens once all five are down.
				CheckDest = Global.RandomSeed.Next( 5 );
				if( Global.Buildings[CheckDest].Life > 0 )
				{
					TempDest = CheckDest;
				}
				Num++;
			} while( TempDest == -1 && Num < 999 );
			this.Destination = TempDest;
		}

		public void FireBullet( Vector2 TargetPos, int MapWidth)
		{
			int Roll;

			// Fires only within 800 pixels of wrapped X distance, and then with a 1-in-50 chance
			// per call.
			if( DistanceToPoint( (int) TargetPos.X, (int) this.Position.X, MapWidth) > 800 )
			{
				return;
			}
			Roll = Global.RandomSeed.Next( 50 );
			if( Roll == 1)
			{

				int Passes;
				int Angle;
				Vector2 EmitPoint;
				EmitPoint = new Vector2( this.Position.X + (this.TextureSize.X / 2), this.Position.Y + (this.TextureSize.Y /2) );

				// Here the angle comes from raw positions, with the target first and the emit
				// point second.
				Angle = Global.CalculateAngle( TargetPos, EmitPoint);

				for( Passes = 0; Passes < 50; Passes++)
				{
					if( Global.Bullets[Passes].Range == 0)
					{
						// The first free slot of 50 takes the shot. No sound is played, and a full
						// pool means no shot.
						Global.Bullets[Passes].CreateProjectile( (int) EmitPoint.X, (int) EmitPoint.Y, Angle, 50, 10, new Rectangle( 0, 0, 1, 1), 20, 5.0f);
						return;
					}
				}
			}
		}

    	/// <summary>
    	/// Folds each X once into 0..MapWidth and returns the shorter of the direct and wrapped
    	/// gaps; on a 4000-wide map, 3900 and 100 are 200 apart.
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
