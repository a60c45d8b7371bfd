/*
 * Plays a one-shot sprite-sheet animation whose frames sit side by side in one row of the texture.
 * CreateExplosion sets it up and marks it active, Animate advances frames from elapsed
 * milliseconds, and the two rectangle methods give the sheet cell and screen area to draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Torrinix
{
	class Explosion
	{
		public int Active;
		Vector2 Position;
		Vector2 Size;
		public int AnimationFrame;
		int AnimInterval;
		int MaxFrames;
		Texture2D Texture;
		Vector2 TextureSize;

		public Explosion()
		{

		}

		public void CreateExplosion(Vector2 ExpPosition, Vector2 ExpSize, Texture2D ExpTexture, Vector2 TextureDimensions, int ExpMaxFrames)
		{
			Position = ExpPosition;
			Size = ExpSize;
			Texture = ExpTexture;
			TextureSize = TextureDimensions;
			AnimationFrame = 0;
			AnimInterval = 10;
			MaxFrames = ExpMaxFrames;
			Active = 1;



		}

		public Rectangle GetSourceRect()
		{
			return new Rectangle((int)(AnimationFrame * TextureSize.X), 0, (int)TextureSize.X, (int)TextureSize.Y);
		}

		public Rectangle GetDestinationRect()
		{
			return new Rectangle((int)Position.X, (int)Position.Y, (int)Size.X, (int)Size.Y);
		}

		public void Animate(int TimeExpMS)
		{
			if (Active == 0) { return; }
			AnimInterval = AnimInterval - TimeExpMS;
			if (AnimInterval < 0)
			{
				AnimationFrame++;
				// Frames 0 through MaxFrames are all shown; stepping past MaxFrames clears Active,
				// after which Animate does nothing.
				if (AnimationFrame > MaxFrames)
				{
					Active = 0;
				}
				// Only the first frame uses the 10 ms interval set in CreateExplosion; every later
				// frame waits 50 ms.
				AnimInterval = 50;
			}

		}


	}
}
