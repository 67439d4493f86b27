/*
 * Describes one sprite-sheet animation: a texture, its frame count and playback settings, with
 * frame size derived from the texture. Normal frames sit side by side, so FrameWidth divides the
 * width by FrameCount and FrameHeight is the full height; the attack pair does the reverse, e.g. a
 * 64x256 sheet with 4 frames gives 64x64 attack frames.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Steampunk.Models
{
    class Animation
    {
        public int CurrentFrame
        {
            get;
            set;
        }

        public int FrameCount
        {
            get;
            private set;
        }

        public int FrameHeight
        {
            get
            {
                return Texture.Height;
            }


        }

        public int FrameHeightForAttack
        {
            get
            {
                return Texture.Height / FrameCount;
            }
        }

        public float FrameSpeed
        {
            get;
            set;
        }

        public int FrameWidth
        {
            get
            {
                return Texture.Width / FrameCount;
            }
        }

        public int FrameWidthForAttack
        {
            get
            {
                return Texture.Width;
            }
        }

        public bool IsLooping
        {
            get;
            set;
        }

        public Texture2D Texture
        {
            get;
            private set;
        }

        /// <summary>
        /// New animations loop with a FrameSpeed of 0.1; a frameCount of zero makes the FrameWidth
        /// and FrameHeightForAttack getters divide by zero.
        /// </summary>
        public Animation(Texture2D texture, int frameCount)
        {
            Texture = texture;

            FrameCount = frameCount;

            IsLooping = true;

            FrameSpeed = 0.1f;
        }
    }
}
