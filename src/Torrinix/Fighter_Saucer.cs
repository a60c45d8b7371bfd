/*
 * Runs one basic enemy craft: it drifts left or right across a wrapping map, closes on a random
 * hover height and fires single aimed shots when the player is near. SaucerSpawn must be called
 * before MoveSaucer. MoveSaucer then runs every frame with the elapsed milliseconds and triggers
 * FireBullet below the top band.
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

	public class Fighter_Saucer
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
		/// Milliseconds until the next shot. It starts at 0, so the first in-range call fires at
		/// once, then it reloads to FireRate.
		/// </summary>
		int LastFire;
		public int AnimationFrame;
		int NextAnimChange;
		public Rectangle CollisionRect;
		public int ScoreValue;

		public Fighter_Saucer()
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
			// 0 means rightward; MoveSaucer treats every other value as leftward.
			this.Direction = Global.RandomSeed.Next( 2 );
			// Speed ends up in 1..MaxSpeed; a negative MaxSpeed makes Random.Next throw.
			this.Speed = Global.RandomSeed.Next( MaxSpeed ) + 1;
			this.Texture = MyTexture;
			this.TextureSize = SourceSize;
			this.AnimationFrame = 0;
			// Lands in [SourceSize.Y, MaxHovHeight), keeping the craft at least one sprite height
			// from the top.
			this.HoverHeight = Global.RandomSeed.Next( MaxHovHeight - (int) SourceSize.Y) + (int) SourceSize.Y;

		}

		public void MoveSaucer( int MaxX, Vector2 PlayerPos, int MaxY, int TimeMS, Rectangle BulletSource)
		{
			// A 33 ms frame gives a TimePassed of 0.55, so a Speed of 2 moves 1.1 pixels.
			float TimePassed = 0.016666668f * TimeMS;
			int Move;

			this.NextAnimChange -= TimeMS;
			if( this.NextAnimChange < 0 )
			{
				this.AnimationFrame++;
				if( this.AnimationFrame > 1 )
				{
	    			this.AnimationFrame = 0;
				}
				this.NextAnimChange = 250;
			}

			switch( this.Direction)
			{
			case 0:
	    		// Moving Right
				this.Position.X += (this.Speed * TimePassed);
				if( this.Position.X > MaxX )
				{
					// Subtracting MaxX wraps the right edge back to the left: 4003 on a 4000-wide
					// map becomes 3.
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
					// Checking before stepping stops the craft at HoverHeight instead of passing
					// it, which the equality test above relies on.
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
				// Rolls once per call, not per millisecond, so higher frame rates re-pick heights
				// more often.
				if( Move == 0)
				{
					this.HoverHeight = Global.RandomSeed.Next( MaxY - (int) this.TextureSize.Y ) + (int) this.TextureSize.Y;
				}
			}
			if( this.Position.Y > this.TextureSize.Y )
			{
				this.FireBullet( new Vector2( PlayerPos.X, PlayerPos.Y), MaxX, TimeMS, BulletSource);
			}
		}

		public void FireBullet( Vector2 TargetPos, int MapWidth, int TimeMS, Rectangle source)
		{
			int Angle;
			int Passes;
			Vector2 EmitPoint;
			int ShortDir = 0;
			int ShortDistance = 0;

    		// See if we can shoot the target
			ShortDistance = 0;
			// The returned direction times the out distance gives a signed, wrap-aware X offset,
			// which is used for aiming below.
			ShortDir = Global.ShortestRoute( (int) TargetPos.X, (int) this.Position.X, out ShortDistance, MapWidth);
			// Beyond 1100 pixels it returns before LastFire counts down.
			if( ShortDistance > 1100 )
			{
				return;
			}

			this.LastFire -= TimeMS;
			if( this.LastFire < 0 )
			{
		    	this.LastFire = FireRate;
		    	EmitPoint = new Vector2( this.Position.X + (this.TextureSize.X / 2), this.Position.Y + (this.TextureSize.Y /2) );
		    	Vector2 FromPoint = new Vector2( (ShortDistance * ShortDir), EmitPoint.Y - TargetPos.Y);

		    	Vector2 ToPoint = new Vector2( 0, 0);

		    	// The angle runs from the origin to that offset, so shots aim at the player across
		    	// the map seam.
		    	Angle = Global.CalculateAngle( ToPoint, FromPoint);
				for( Passes = 0; Passes < 50; Passes++)
				{
					// The first of 50 slots with Range 0 takes the shot and the sound plays; if no
					// slot is free, nothing fires and LastFire stays reloaded.
					if( Global.Bullets[Passes].Range == 0)
					{
		       			Global.Bullets[Passes].CreateProjectile( (int) EmitPoint.X, (int) EmitPoint.Y, Angle, 200, 10, source, 25, 7.0f);
		       			Global.SoundManager.CreateSoundClip("saucershoot");
						return;
					}
				}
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
