/*
 * Runs a mine that rises or sinks to a fixed height while advancing RotAngle, then bursts into a
 * ring of bullets once the player is near. MoveSaucer runs each frame and arms the mine on
 * reaching its height. Explode reads the global player position, fills the shared bullet pool and
 * sets Life to 0.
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
	public class Mine_Saucer
	{
		public int Life;
		public Vector2 Position;
		int Speed;
		public int Direction;
		public int HoverHeight;
		public Texture2D Texture;
		public Vector4 TextureSize;
		int FireRate;
		public int AnimationFrame;
		int NextAnimChange;
		public int RotAngle;
		/// <summary>
		/// Set to 1 once the mine reaches HoverHeight; while it is 1, every call checks whether to
		/// burst.
		/// </summary>
		int Live;
		public Rectangle CollisionRect;
		public int ScoreValue;

		public Mine_Saucer()
		{
			Position = new Vector2(0,0);
			this.Speed = 0;
			this.Direction = 0;
			this.TextureSize = new Vector4(0,0,0,0);
			this.AnimationFrame = 0;
			this.FireRate = 0;
		}

		public void SaucerSpawn( Vector2 StartPos,
		                        int StartLife,
		                        int MaxSpeed,
		                        Texture2D MyTexture,
		                        Vector4 SourceSize,
		                        Rectangle CollisionBox,
		                     	int MaxHovHeight = 300,
		    	                int FireFreq = 1000,
		    	                int ScorePoints = 50 )
		{

			Position = StartPos;
			this.Life = StartLife;
			this.ScoreValue = ScorePoints;
			this.FireRate = FireFreq;
			this.CollisionRect = CollisionBox;
			this.Direction = Global.RandomSeed.Next( 2 );
			this.Speed = Global.RandomSeed.Next( MaxSpeed ) + 1;
			this.Texture = MyTexture;
			this.TextureSize = SourceSize;
			this.AnimationFrame = 0;
			// The height is fixed at half of MaxHovHeight, which gives 150 with the default of
			// 300.
			this.HoverHeight = MaxHovHeight / 2;
			this.Live = 0;
			this.RotAngle = 0;

		}

		public void MoveSaucer( int MaxX, Vector2 PlayerPos, int MaxY, int TimeMS, Rectangle BulletSourceRect)
		{
			float TimePassed = 0.016666668f * TimeMS;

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

			// The cast truncates: a 16 ms frame adds 10 × 0.267 = 2.67, rounded down to 2 degrees,
			// and a 5 ms frame adds nothing.
			this.RotAngle += (int) (10.0f * TimePassed);
			if( this.RotAngle > 360 )
			{
				this.RotAngle -= 360;
			}

			if( this.Position.Y != this.HoverHeight )
			{
				if( this.Position.Y > this.HoverHeight  )
				{
					// Snapping to the height here also arms the mine in the same call.
					if( this.Position.Y - (this.Speed * TimePassed) < this.HoverHeight )
					{
						this.Position.Y = this.HoverHeight;
						this.Live = 1;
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
						this.Live = 1;
					}
					else
					{
						this.Position.Y += (this.Speed * TimePassed);
					}
				}
			}
			else
			{
				this.Live = 1;
			}

			if( this.Live == 1 )
			{
				this.Explode( MaxX, BulletSourceRect);
			}
		}

		void Explode( int MaxX, Rectangle source )
		{
			int Angle;

			// Only the wrapped X distance counts; Y does not matter, so any player within 900
			// pixels across sets it off.
			if( this.DistanceToPoint( (int) Global.PlayerInfo.Position.X, (int) this.Position.X, MaxX ) < 900 )
			{
				// Life is set to 0 here. Live goes back to 0, though the next call re-arms it
				// while Y equals HoverHeight.
				this.Live = 0;
				this.Life = 0;
				// Eighteen bullets at 0, 20, …, 340 degrees are fired from Position itself. Each
				// takes the first free slot of 50, and an angle that finds none is skipped.
				for( Angle = 0; Angle < 360; Angle += 20)
				{
	    	    	for( int Count = 0; Count < 50; Count++ )
		    		{
						if( Global.Bullets[Count].Range == 0)
						{
					     	 Global.Bullets[Count].CreateProjectile( (int) this.Position.X, (int) this.Position.Y, Angle, 1200, 10, source, 25, 5.0f);
					     	 break;
						}
					}
				}
				// The explosion size is taken from TextureSize.Z and W.
				Global.CreateExplosion( this.Position, new Vector2( this.TextureSize.Z, this.TextureSize.W) );
				Global.SoundManager.CreateSoundClip("explosion");
			}
		}

    	/// <summary>
    	/// Returns the smaller of the direct and around-the-map X gaps after folding each X into
    	/// 0..MapWidth; with a width of 4000, 50 and 3950 give 100.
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
