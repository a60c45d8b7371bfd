using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;



namespace Secret_Santa
{
	public class Ladder
	{
		private Rectangle dimensions;
		private bool allowleft;
		private bool allowright;


		/// <summary>
		/// Dimensions are in world coordinates, not offsets from an owner.
		/// </summary>
		public Ladder(Rectangle ladderdimensions, bool allowapproachfromleft, bool allowapproachfromright)
		{
			dimensions = ladderdimensions;
			allowleft = allowapproachfromleft;
			allowright = allowapproachfromright;
		}


		public Rectangle Dimensions
		{
			get { return dimensions; }
		}


		/// <summary>
		/// movedirection 0 needs allowright and 1 needs allowleft. Any other value skips the
		/// approach check and tests only the rectangles.
		/// </summary>
		public bool CheckCollision(int movedirection, Vector2 objectposition, Rectangle objectcollision)
		{
			//Quick check on whether we're allowed to climb from this approach
			if (movedirection == 0 && !allowright)
				return false;
			else if (movedirection == 1 && !allowleft)
				return false;



			//Create the source rectangle for the object to check against
			Rectangle sourcerect = new Rectangle((int)(objectposition.X + objectcollision.Left),
												 (int)(objectposition.Y + objectcollision.Top),
												 objectcollision.Width, objectcollision.Height);

			//Create a rect for the area of collision
			Rectangle collidingwith;


			//Check to see if the person hit one of these objects
			//First off create the object's collsion area
			if (CheckRectangleCollision(sourcerect, dimensions, out collidingwith))
				return true;

			return false;
		}


		private bool CheckRectangleCollision(Rectangle one, Rectangle two, out Rectangle rtncollisionrect)
		{
			//Deals with easy ones first
			rtncollisionrect = new Rectangle(0, 0, 0, 0);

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
