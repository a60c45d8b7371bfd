/*
 * Places a fixed 256 by 256 shed on layer 0 with two collision boxes offset from its top-left,
 * checked in order by ObjectBase.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Secret_Santa
{
	public class ObjectGardenShed : ObjectBase
	{
		public ObjectGardenShed (Vector2 position)
		{
			PosX = (int)position.X;
			PosY = (int)position.Y;

			SizeX = 256;
			SizeY = 256;

			DrawLayer = 0;

			SetCollisionBox(new Rectangle(18, 180, 42, 75));
			SetCollisionBox(new Rectangle(55, 98, 165, 157));
		}
	}
}
