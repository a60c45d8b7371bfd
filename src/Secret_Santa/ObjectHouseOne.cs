/*
 * Places a house as an ObjectBase with one zero-size collision box and a stored walk zone; its
 * size starts at 1024 by 512 until a Texture is assigned, which replaces it with the texture's
 * pixel dimensions.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Secret_Santa
{
	public class ObjectHouseOne : ObjectBase
	{
		private Texture2D texture;
		private Vector2 walkingzone;

		public ObjectHouseOne(Vector2 position, Vector2 walkzone)
		{
			PosX = (int)position.X;
			PosY = (int)position.Y;

			SizeX = 1024;
			SizeY = 512;

			DrawLayer = 0;

			SetCollisionBox(new Rectangle(0, 0, 0, 0));

			walkingzone = walkzone;
		}


		public Texture2D Texture
		{
			get { return texture; }
			set
			{
				texture = value;
				SizeX = texture.Width;
				SizeY = texture.Height;
			}
		}


		public Vector2 WalkZone
		{
			get { return walkingzone; }
		}
	}
}
