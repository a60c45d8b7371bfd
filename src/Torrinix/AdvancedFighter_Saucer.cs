/*
 * Runs one enemy craft that crosses a wrapping map, settles at a random height and fires
 * three-shot spreads at the player. SaucerSpawn sets its state first. MoveSaucer is then called
 * each frame with the elapsed milliseconds and calls FireBullet once the craft is below the top
 * band. Shots are taken from the shared Global.Bullets pool.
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

	public class AdvancedFighter_Saucer
	{

		public int Life;
		public Vector2 Position;
		int Speed;
		public int Direction;      // Current direction, and will shoot when passed player
		public int HoverHeight;
		public Texture2D Texture;
		public Vector4 TextureSize;
		int FireRate;
		/// <summary>
		/// Countdown to the next volley; it only runs down while the player is in range and the
		/// craft is below the top band.
		/// </summary>
		int LastFire;
		public int AnimationFrame;
		int NextAnimChange;
		public Rectangle CollisionRect;
		public int ScoreValue;

		public AdvancedFighter_Saucer()
		{
			Position = new Vector2(0,0);
			this.Speed = 0;
			this.Direction = 0;
			this.TextureSize = new Vector4(0,0,0,0);
			this.AnimationFrame = 0;
			this.FireRate = 0;
			this.LastFire = 0;
		}

		public void SaucerSpawn( Vector2 StartPos,
		                        int StartLife,
		                        int MaxSpeed,
		                        Texture2D MyTexture,
		                        Vector4 SourceSize,
		                        Rectangle CollisionBox,
		                        int MaxHovHeight,
		                        int FireFreq,
		                        int ScorePoints)
		{

			Position = StartPos;
			this.Life = StartLife;
			this.ScoreValue = ScorePoints;
			this.FireRate = FireFreq;
			this.LastFire = 0;
			this.CollisionRect = CollisionBox;
			this.Direction = Global.RandomSeed.Next( 2 );
			// Next(MaxSpeed) yields 0..MaxSpeed-1, so Speed is 1..MaxSpeed, e.g. 1 to 4 for
			// MaxSpeed 4.
			this.Speed = Global.RandomSeed.Next( MaxSpeed ) + 1;
			this.Texture = MyTexture;
			this.TextureSize = SourceSize;
			this.AnimationFrame = 0;
			// Range is [SourceSize.Y, MaxHovHeight), e.g. 64..399 for a 64-pixel sprite and a
			// limit of 400.
			this.HoverHeight = Global.RandomSeed.Next( MaxHovHeight - (int) SourceSize.Y) + (int) SourceSize.Y;

		}

		public void MoveSaucer( int MaxX, Vector2 PlayerPos, int MaxY, int TimeMS, Rectangle BulletSoureRect)
		{
			// At 60 fps TimeMS is about 16.7 and TimePassed about 0.28, so a Speed of 3 moves
			// about 0.83 pixels.
			float TimePassed = 0.016666668f * TimeMS;
			int Move;

			// Flips between frames 0 and 1 every 100 ms; the countdown starts at 0, so the first
			// call flips at once.
			this.NextAnimChange -= TimeMS;
			if( this.NextAnimChange < 0 )
			{
				this.AnimationFrame++;
				if( this.AnimationFrame > 1 )
				{
	    			this.AnimationFrame = 0;
				}
				this.NextAnimChange = 100;
			}

			switch( this.Direction)
			{
			case 0:
	    		// Moving Right
				this.Position.X += (this.Speed * TimePassed);
				// Wraps at the map width: with MaxX 4000, an X of 4002.5 becomes 2.5.
				if( this.Position.X > MaxX )
				{
					this.Position.X -= MaxX;
				}
				break;
			default:
	    		// Moving Left
				this.Position.X -= (this.Speed * TimePassed);
				if( this.Position.X < 0 )
				{
					this.Position.X += MaxX;
				}
				break;
			}

			if( this.Position.Y != this.HoverHeight )
			{
				if( this.Position.Y > this.HoverHeight  )
				{
					// Clamping instead of overshooting lets Y equal HoverHeight exactly.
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
			else
			{
				// Random Stop
				Move = Global.RandomSeed.Next( 1000 );
				// Once settled, a 1-in-1000 chance per call, not scaled by time, picks a new
				// height.
				if( Move == 0)
				{
					this.HoverHeight = Global.RandomSeed.Next( MaxY - (int) this.TextureSize.Y ) + (int) this.TextureSize.Y;
				}
			}
			// A craft hovering at exactly TextureSize.Y never fires.
			if( this.Position.Y > this.TextureSize.Y )
			{
				this.FireBullet( new Vector2( PlayerPos.X, PlayerPos.Y), MaxX, TimeMS, BulletSoureRect);
			}
		}

		public void FireBullet( Vector2 TargetPos, int MapWidth, int TimeMS, Rectangle Source)
		{
			int Angle;
			int Passes;
			Vector2 EmitPoint;
			int ShortDir = 0;
			int ShortDistance = 0;

    		// See if we can shoot the target
			ShortDistance = 0;
			// Beyond 1100 pixels of wrapped distance the method returns before the fire timer
			// moves.
			ShortDir = Global.ShortestRoute( (int) TargetPos.X, (int) this.Position.X, out ShortDistance, MapWidth);
			if( ShortDistance > 1100 )
			{
				return;
			}

    		// LastFire starts at 0, so the first eligible call fires at once.
    		this.LastFire -= TimeMS;
    		if( this.LastFire < 0)
    		{
    			this.LastFire = FireRate;
    			EmitPoint = new Vector2( this.Position.X + (this.TextureSize.X / 2), this.Position.Y + (this.TextureSize.Y /2) );
	    		Vector2 FromPoint = new Vector2( (ShortDistance * ShortDir), EmitPoint.Y - TargetPos.Y);

	    		Vector2 ToPoint = new Vector2( 0, 0);

    	    	// The offset built from ShortDistance times ShortDir keeps the aim correct across
    	    	// the map seam; minus 10 starts the spread.
    	    	Angle = Global.CalculateAngle( ToPoint, FromPoint) - 10;

    	    	// Shots go out at aim-10, aim and aim+10. Each takes the first of 50 slots with
    	    	// Range 0, and a shot with no free slot is dropped. The sound plays once per
    	    	// volley regardless.
    	    	for( int Count = 0; Count < 3; Count++ )
	    		{
    		    	for( Passes = 0; Passes < 50; Passes++)
					{
						if( Global.Bullets[Passes].Range == 0)
						{
				    		Global.Bullets[Passes].CreateProjectile( (int) EmitPoint.X, (int) EmitPoint.Y, Angle, 200, 10, Source, 30, 5.0f);
				     		break;
						}
					}
					Angle+=10;
				}
		       	Global.SoundManager.CreateSoundClip("saucershoot");
			}
		}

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
