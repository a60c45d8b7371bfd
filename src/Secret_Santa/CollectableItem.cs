/*
 * Holds a pickup that pulses its draw scale and tests overlap against another object's collision
 * rectangle. Update moves the pulse factor by 0.1 every 100 ms, and CheckForCollisions offsets
 * both rectangles by their world positions before an inclusive-edge overlap test. The collected
 * flag, draw layer, texture offset and restart position are only stored and exposed for other
 * code.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Secret_Santa
{
	public class CollectableItem
	{
		private Vector2 position;
		private Vector2 size;
		private Rectangle collisionbox;
		private int textureaffsetx;
		private bool collected;
		private int drawlayer;
		private int animtimer;
		private float animdirection;
		private float sizemod;
		private Vector2 restartpos;


		public CollectableItem()
		{
			position = new Vector2(0, 0);
			size = new Vector2(0, 0);
			collisionbox = new Rectangle(0, 0, 0, 0);
			collected = false;
			textureaffsetx = 0;
			drawlayer = 0;
			// Here animdirection and sizemod stay 0, so the first pulse step finds sizemod under
			// 0.8 and turns the direction up from 0.
			restartpos = new Vector2(-1, -1);
		}


		public CollectableItem(Vector2 startpos, Vector2 itemsize, Rectangle collision, int sourceoffsetx, Vector2 restartposition)
		{
			collected = false;
			collisionbox = collision;
			position = startpos;
			size = itemsize;
			textureaffsetx = sourceoffsetx;
			drawlayer = 1;
			animdirection = 0.1f;
			animtimer = 100;
			sizemod = 1.0f;
			restartpos = restartposition;
		}


		public Vector2 Position
		{
			get { return position; }
			set { position = value; }
		}


		public Vector2 Size
		{
			get { return size; }
		}


		public int DrawLayer
		{
			get { return drawlayer; }
			set { drawlayer = value; }
		}


		public int TextureOffsetX
		{
			get { return textureaffsetx; }
		}


		public bool Collected
		{
			get { return collected; }
			set { collected = value; }
		}


		public Rectangle CollisionBox
		{
			get { return collisionbox; }
		}


		public float SizePulseMod
		{
			get { return sizemod; }
		}


		public Vector2 SantaRestartPosition
		{
			get { return restartpos; }
		}


		public void Update(int timems)
		{
			// Resetting to 1.0 before the step keeps a collected item within one 0.1 step of
			// normal size.
			if (collected)
				sizemod = 1.0f;

			animtimer -= timems;

			if (animtimer < 0)
			{
				animtimer += 100;
				sizemod += animdirection;

				// The direction flips only after passing a bound, so the scale overshoots 1.2 or
				// 0.8 by up to one step before turning.
				if (animdirection > 0)
				{
					if (sizemod > 1.2f)
						animdirection = -0.1f;
				}
				else
				{
					if (sizemod < 0.8f)
						animdirection = 0.1f;
				}
			}
		}


		/// <summary>
		/// Positions are truncated to whole pixels; only the hit or miss result is used, and the
		/// intersection rectangle is discarded.
		/// </summary>
		public bool CheckForCollisions(Vector2 objectposition, Rectangle objectcollision)
		{
			//Create the source rectangle for the object to check against
			Rectangle sourcerect = new Rectangle((int)(objectposition.X + objectcollision.Left),
												 (int)(objectposition.Y + objectcollision.Top),
												 objectcollision.Width, objectcollision.Height);

			//Create the collision box for this item
			Rectangle collisionrect = new Rectangle((int)(position.X + collisionbox.Left),
													(int)(position.Y + collisionbox.Top),
													collisionbox.Width, collisionbox.Height);


			//Create a rect for the area of collision
			Rectangle collidingwith;

			//First check to see if we actually hit the object
			if (CheckRectangleCollision(sourcerect, collisionrect, out collidingwith))
				return true;

			return false;
		}


		private bool CheckRectangleCollision(Rectangle one, Rectangle two, out Rectangle rtncollisionrect)
		{
			//Deals with easy ones first
			rtncollisionrect = new Rectangle(0, 0, 0, 0);

			// Strict comparisons make touching edges count as a hit: with one at 0,0 sized 10 by
			// 10 and two at 10,0, one.Right 10 is not less than two.Left 10, so the result is true
			// with a zero-width intersection.
			if (one.Bottom < two.Top)
				return false;

			if (one.Top > two.Bottom)
				return false;

			if (one.Right < two.Left)
				return false;

			if (one.Left > two.Right)
				return false;

			int top;
			int bottom;
			int left;
			int right;

			//The rectangles are colliding
			//Check each corner and set the collision rectangle to the intersect vertices
			if (one.Top < two.Top)
				top = two.Top;
			else
				top = one.Top;

			if (one.Bottom > two.Bottom)
				bottom = two.Bottom;
			else
				bottom = one.Bottom;

			if (one.Left < two.Left)
				left = two.Left;
			else
				left = one.Left;

			if (one.Right > two.Right)
				right = two.Right;
			else
				right = one.Right;

			//Set the value to return
			rtncollisionrect = new Rectangle(left, top, right - left, bottom - top);


			//Has to be colliding
			return true;
		}
	}
}
