using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Secret_Santa
{
	/// <summary>
	/// Scenery with any number of solid boxes and climbing boxes, each an offset from PosX and
	/// PosY.
	/// </summary>
	public class ObjectBase
	{
		private Vector2 position;
		private Vector2 size;
		private List<Rectangle> collisionboxes;
		private List<Rectangle> climbingboxes;
		private int drawlayer;


		public ObjectBase()
		{
			position = new Vector2(0, 0);
			size = new Vector2(0, 0);
			collisionboxes = new List<Rectangle>();
			climbingboxes = new List<Rectangle>();
			drawlayer = 0;
		}


		/// <summary>
		/// Setting takes whole pixels, and reading truncates any fraction.
		/// </summary>
		public int PosX
		{
			get { return (int)position.X; }
			set { position.X = value; }
		}


		public int PosY
		{
			get { return (int)position.Y; }
			set { position.Y = value; }
		}


		public int SizeX
		{
			get { return (int)size.X; }
			set { size.X = value; }
		}


		public int SizeY
		{
			get { return (int)size.Y; }
			set { size.Y = value; }
		}


		public int CollisionBoxCount
		{
			get { return collisionboxes.Count(); }
		}


		public List<Rectangle> CollisionBoxes
		{
			get { return collisionboxes; }
		}


		public List<Rectangle> ClimbingBoxes
		{
			get { return climbingboxes; }
		}


		public int ClimbingBoxCount
		{
			get { return climbingboxes.Count(); }
		}


		public int DrawLayer
		{
			get { return drawlayer; }
			set { drawlayer = value; }
		}


		/// <summary>
		/// This adds a box rather than replacing one, so calling it twice leaves two boxes.
		/// </summary>
		public void SetCollisionBox (Rectangle newcollisionbox)
		{
			collisionboxes.Add(newcollisionbox);
		}


		public void SetClimbingBox (Rectangle newclimbingbox)
		{
			climbingboxes.Add(newclimbingbox);
		}


		/// <summary>
		/// Returns the index of the first solid box hit in insertion order, or -1 if none is hit,
		/// so the order boxes were added decides which index is reported.
		/// </summary>
		public int CheckForCollisions(Vector2 objectposition, Rectangle objectcollision)
		{
			//Create the source rectangle for the object to check against
			Rectangle sourcerect = new Rectangle((int)(objectposition.X + objectcollision.Left),
												 (int)(objectposition.Y + objectcollision.Top),
												 objectcollision.Width, objectcollision.Height);

			//Create a rect for the area of collision
			Rectangle collidingwith;


			//Check to see if the person hit one of these objects
			//First off create the object's collsion area
			for (int i = 0; i < CollisionBoxCount; i++)
			{
				Rectangle objectcollisionrect = new Rectangle(PosX + collisionboxes[i].Left,
															  PosY + collisionboxes[i].Top,
															  collisionboxes[i].Width, collisionboxes[i].Height);

				//First check to see if we actually hit the object
				if (CheckRectangleCollision(sourcerect, objectcollisionrect, out collidingwith))
					return i;
			}

			return -1;
		}


		/// <summary>
		/// Same as CheckForCollisions, but for climbing boxes.
		/// </summary>
		public int CheckToClimb(Vector2 objectposition, Rectangle objectcollision)
		{
			//Create the source rectangle for the object to check against
			Rectangle sourcerect = new Rectangle((int)(objectposition.X + objectcollision.Left),
												 (int)(objectposition.Y + objectcollision.Top),
												 objectcollision.Width, objectcollision.Height);

			//Create a rect for the area of collision
			Rectangle collidingwith;


			//Check to see if the person hit one of these objects
			//First off create the object's collsion area
			for (int i = 0; i < climbingboxes.Count(); i++)
			{
				Rectangle objectclimbingrect = new Rectangle(PosX + climbingboxes[i].Left,
															 PosY + climbingboxes[i].Top,
															 climbingboxes[i].Width, climbingboxes[i].Height);

				//First check to see if we actually hit the object
				if (CheckRectangleCollision(sourcerect, objectclimbingrect, out collidingwith))
					return i;
			}

			return -1;
		}


		public bool CheckRectangleCollision(Rectangle one, Rectangle two, out Rectangle rtncollisionrect)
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
