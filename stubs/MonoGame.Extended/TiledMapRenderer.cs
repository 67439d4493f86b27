// Stand-in for MonoGame.Extended's TiledMapRenderer: a renderer is not rebuilt here, so it draws
// nothing.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MonoGame.Extended.Tiled.Graphics
{
    public class TiledMapRenderer
    {
        public TiledMapRenderer(GraphicsDevice graphicsDevice)
        {
        }

        public void Update(TiledMap map, GameTime gameTime)
        {
        }

        public void Draw(TiledMap map, Matrix viewMatrix)
        {
        }
    }
}
