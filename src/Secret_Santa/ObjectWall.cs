/*
 * Places a 64 by 64 wall on layer 0 whose one collision box spans x 15 to 43 down to its bottom
 * edge.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Secret_Santa
{
	public class ObjectWall : ObjectBase
	{
		public ObjectWall(Vector2 position)
		{
			PosX = (int)position.X;
			PosY = (int)position.Y;

			SizeX = 64;
			SizeY = 64;

			DrawLayer = 0;

			SetCollisionBox(new Rectangle(15, 15, 28, 49));
		}
	}
}
