using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Torrinix
{
	/// <summary>
	/// Scenery, Early warning system for the Player
	/// </summary>
	public class SteamJet
	{
		public bool Enabled;
		public int Frequency;
		public Vector2 Position;
		public Rectangle SourceSize;
		public Rectangle SteamCollision;
		public bool Blow;
		public int BlowTime;
		int MaxFrames;
		public int CurrentFrame;
		public int FrameTime;
		int AnimationSpeed;
		int MinBlowLength;

		public SteamJet()
		{
			Position = new Vector2(0, 0);
			Frequency = 0;
			Enabled = false;
			MaxFrames = 0;
			CurrentFrame = 0;
			MinBlowLength = 0;
			AnimationSpeed = 250;
		}

		/// <summary>
		/// Sets up the graphics for the steam jet
		/// </summary>
		/// <param name="TextureSource">
		/// Which section of the file to use
		/// </param>
		/// <param name="maxframes">
		/// Ho w many frames of animation it has
		/// </param>
		public void SetGraphics(Rectangle TextureSource, int maxframes)
		{
			MaxFrames = maxframes - 1;
			SourceSize = TextureSource;
		}

		/// <summary>
		/// Setup the steam jet at the position with its cycle speed
		/// </summary>
		/// <param name="position">
		/// Vector2 indicating X,Y
		/// </param>
		/// <param name="frequency">
		/// How often it should blow in ms
		/// </param>
		/// <param name="MinBlowTime">
		/// How long it should blow for
		/// </param>
		/// <param name="SteamHeight">
		/// The height of the steam jet
		/// </param>
		/// <param name="SteamWidth">
		/// How wide the steam should be (typically the graphic)
		/// </param>
		public void Initialise(Vector2 position, int frequency, int MinBlowTime, int SteamHeight = 750, int SteamWidth = 96)
		{
			Enabled = true;
			Position = position;
			Frequency = frequency;
			MinBlowLength = MinBlowTime;
			// The first eruption comes at a random time between Frequency and 2*Frequency-1 ms.
			// With 4000 that is 4000 to 7999 ms.
			BlowTime = Global.RandomSeed.Next(Frequency) + Frequency;
			// Collision spans SteamHeight downward from Position, with a default of 750 by 96.
			SteamCollision = new Rectangle((int)Position.X, (int)Position.Y, SteamWidth, SteamHeight);
		}

		/// <summary>
		/// Animate the steam jet
		/// </summary>
		/// <param name="TimeMS">
		/// How long since the last frame (ms)
		/// </param>
		/// <param name="MapMaxWidth">
		/// How wide the gameplay layer is
		/// </param>
		public void Animate(int TimeMS, int MapMaxWidth)
		{
			int Range = 0;

			if (Blow == false)
			{
				BlowTime -= TimeMS;
				if (BlowTime < 0)
				{ 
					// Each blow always lasts 1000 ms. MinBlowLength is stored but not used here.
					BlowTime = 1000;
					Blow = true;
					Global.ShortestRoute((int)Position.X, (int)Global.PlayerInfo.Position.X, out Range, MapMaxWidth);
					// The sound plays only when the player is within 1000 px along the wrapped
					// map.
					if (Range < 1000)
					{
						Global.SoundManager.CreateSoundClip("steamjet");
					}
				}
			}
			else
			{
				BlowTime -= TimeMS;
				if (BlowTime < 0)
				{
					BlowTime = Global.RandomSeed.Next(Frequency) + Frequency;
					Blow = false;
				}
			}

			FrameTime -= TimeMS;
			if (FrameTime < 0)
			{
				// FrameTime starts at 0, so the first update advances the frame at once.
				FrameTime += AnimationSpeed;
				CurrentFrame += 1;
				if (CurrentFrame > MaxFrames)
				{
					CurrentFrame = 0;
				}
			}

		}

		/// <summary>
		/// If the player is in the jet and active, cause some damage
		/// </summary>
		public void CheckToDamage()
		{
			Rectangle Collision, PlayerRect;


			if (Enabled && Blow)
			{
				PlayerRect = new Rectangle((int)(Global.PlayerInfo.Position.X + Global.PlayerInfo.CollisionBox.X), (int)(Global.PlayerInfo.Position.Y + Global.PlayerInfo.CollisionBox.Y), Global.PlayerInfo.CollisionBox.Width, Global.PlayerInfo.CollisionBox.Height);
				if (Global.RectangularCollision(PlayerRect, SteamCollision, out Collision) != 0)
				{
					// While inside the steam the player is pushed up 5 and loses 1 life on every
					// check, so damage scales with the call rate.
					Global.PlayerInfo.Motion.Y -= 5;
					Global.PlayerInfo.Life -= 1;
				}
				
			}

		}



	}
}
