using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Secret_Santa
{
	/// <summary>
	/// Moves a present along an arc frame by frame from start to end.
	/// </summary>
	public class ObjectThrower
	{
		private float xmomentum;
		private float maxx;
		private float ymomentum;
		private int movesremaining;
		private Vector2 position;
		private float angle;
		private int presentcolor;


		public ObjectThrower (Vector2 startposition, Vector2 endposition, float yforce, float startangle, int textureoffset)
		{
			//How long is this going to take?
			//Calculate number of frames of the throw
			position = startposition;
			ymomentum = yforce;

			int numberofframes = 0;
			float startingy = startposition.Y;
			float force = yforce;
			
			//In all attempts, the thrower will start at the same position
			while (startingy < endposition.Y)
			{
				startingy += force;
				force+= 0.5f;

				numberofframes++;
			}

			ymomentum = yforce;
			// Horizontal speed covers the distance in two thirds of the frames. The X clamp in
			// MovePresent then holds it at the end X.
			xmomentum = (endposition.X - startposition.X) / (numberofframes / 1.5f);
			maxx = endposition.X;
			movesremaining = numberofframes;
			angle = startangle;
			presentcolor = textureoffset;
		}


		public float PosX
		{
			get { return position.X; }
		}


		public float PosY
		{
			get { return position.Y; }
		}


		public float SpinAngle
		{
			get { return angle; }
		}


		public int SourceOffset
		{
			get { return presentcolor; }
		}


		/// <summary>
		/// Call once per frame. Returns true once the counted frames are used up.
		/// </summary>
		public bool MovePresent()
		{
			position.X += xmomentum;

			// The clamp stops motion at the end X, to the right or to the left.
			if ((xmomentum > 0 && position.X > maxx) || (xmomentum < 0 && position.X < maxx))
				position.X = maxx;

			position.Y += ymomentum;
			ymomentum += 0.5f;

			movesremaining--;
			angle += 5.0f;

			if (movesremaining < 1)
				return true;

			return false;
		}
	}
}
