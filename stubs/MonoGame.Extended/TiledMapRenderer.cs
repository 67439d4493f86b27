// Stand-in for MonoGame.Extended's TiledMapRenderer: a renderer is not rebuilt here, and the map's
// tile art is missing, so the map is drawn as one plain grey fill over its whole area.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MonoGame.Extended.Tiled.Graphics
{
    public class TiledMapRenderer
    {
        private readonly SpriteBatch _spriteBatch;
        private readonly Texture2D _pixel;

        public TiledMapRenderer(GraphicsDevice graphicsDevice)
        {
            _spriteBatch = new SpriteBatch(graphicsDevice);
            _pixel = new Texture2D(graphicsDevice, 1, 1);
            _pixel.SetData(new[] { Color.Gray });
        }

        public void Update(TiledMap map, GameTime gameTime)
        {
        }

        // Drawn at once, so whatever the game's own batch draws lies on top of it.
        public void Draw(TiledMap map, Matrix viewMatrix)
        {
            _spriteBatch.Begin(transformMatrix: viewMatrix);
            _spriteBatch.Draw(_pixel, new Rectangle(0, 0, map.WidthInPixels, map.HeightInPixels), Color.White);
            _spriteBatch.End();
        }
    }
}
