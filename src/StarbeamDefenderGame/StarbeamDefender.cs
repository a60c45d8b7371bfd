using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace StarbeamDefenderGame
{
    /// <summary>
    /// The game behind the launcher's first box. Its game code is not part of this bundle, so
    /// its first Update ends it and hands control back to the launcher.
    /// </summary>
    public class StarbeamDefender
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        ContentManager content;

        public StarbeamDefender(GraphicsDeviceManager graphicsd, SpriteBatch spriteb, ContentManager contentm)
        {
            graphics = graphicsd;
            spriteBatch = spriteb;
            content = contentm;
        }

        public void Initialize()
        {
            FileAndGamerServices.content = content;
        }

        public bool Update(GameTime gameTime)
        {
            return false;
        }

        public void Draw(GameTime gameTime)
        {
        }
    }
}
