// Stand-in for MonoGame.Extended's BoxingViewportAdapter: it keeps the virtual resolution and the
// uniform scale from it to the back buffer, and nothing more.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MonoGame.Extended.ViewportAdapters
{
    public class BoxingViewportAdapter
    {
        private readonly GraphicsDevice _graphicsDevice;

        public int VirtualWidth { get; }
        public int VirtualHeight { get; }

        // The smaller of the two ratios, so the whole virtual screen fits in the back buffer.
        public float Scale
        {
            get
            {
                var backBuffer = _graphicsDevice.PresentationParameters;
                return Math.Min((float)backBuffer.BackBufferWidth / VirtualWidth, (float)backBuffer.BackBufferHeight / VirtualHeight);
            }
        }

        public BoxingViewportAdapter(GameWindow window, GraphicsDevice graphicsDevice, int virtualWidth, int virtualHeight)
        {
            _graphicsDevice = graphicsDevice;
            VirtualWidth = virtualWidth;
            VirtualHeight = virtualHeight;
        }
    }
}
