/*
 * Places a textured scenery sprite as an ObjectBase on draw layer 0; its single zero-size
 * collision box still registers hits touching its top-left corner.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Secret_Santa
{
	public class ForegroundObject : ObjectBase
	{
		private Texture2D usetexture;


		public ForegroundObject(Vector2 position, Texture2D texture, Vector2 size)
		{
			PosX = (int)position.X;
			PosY = (int)position.Y;

			SizeX = (int)size.X;
			SizeY = (int)size.Y;

			DrawLayer = 0;

			usetexture = texture;

			SetCollisionBox(new Rectangle(0, 0, 0, 0));
		}


		public Texture2D UseTexture
		{
			get { return usetexture; }
		}
	}
}
