// Stand-in for MonoGame.Extended's Camera2D: Position is the top-left of the view in world space.
using Microsoft.Xna.Framework;
using MonoGame.Extended.ViewportAdapters;

namespace MonoGame.Extended
{
    public class Camera2D
    {
        private readonly BoxingViewportAdapter _viewportAdapter;

        public Vector2 Position { get; set; }

        public Camera2D(BoxingViewportAdapter viewportAdapter)
        {
            _viewportAdapter = viewportAdapter;
        }

        // Centres the view on the given world point.
        public void LookAt(Vector2 position)
        {
            Position = position - new Vector2(_viewportAdapter.VirtualWidth / 2f, _viewportAdapter.VirtualHeight / 2f);
        }

        public Matrix GetViewMatrix()
        {
            var scale = _viewportAdapter.Scale;
            return Matrix.CreateTranslation(-Position.X, -Position.Y, 0f) * Matrix.CreateScale(scale, scale, 1f);
        }
    }
}
