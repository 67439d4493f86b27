using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Steampunk.Models;
using Steampunk.Sprites;
using System.Linq;
using System.Runtime.InteropServices;

namespace Steampunk.Managers
{
    //Class that appoints the animations to a GameObject
    internal class AnimationManager
    {
        private Animation _animation;
        private Sprite playerSprite;
        private float _timer;

        //All properties
        public Vector2 PositionForRectangle { get; private set; }
        public Vector2 CenterPointOfAttackRectangle { get; set; }
        public Vector2 Position { get; set; }
        public bool IsLastFrame { get; set; }

        public AnimationManager(Animation animation)
        {
            _animation = animation;
        }

        //Basic drawing
        public void Draw(SpriteBatch spriteBatch)
        {
            // Frames sit side by side in one row, so frame 3 of 32-pixel-wide frames starts at x =
            // 96.
            spriteBatch.Draw(_animation.Texture, Position, new Rectangle(_animation.CurrentFrame * _animation.FrameWidth, 0, _animation.FrameWidth, _animation.FrameHeight), Color.White);
        }

        //special draw for player. In case of hit, this method gets called with a true bool. Then the animation will get drawn in red and client will be notified that they got hit, due to flash of color.
        public void DrawPlayer(SpriteBatch spriteBatch, bool hitFlash)
        {
            Color color = Color.White;
            if (hitFlash)
                color = Color.Red;

            spriteBatch.Draw(_animation.Texture, Position, new Rectangle(_animation.CurrentFrame * _animation.FrameWidth, 0, _animation.FrameWidth, _animation.FrameHeight), color);
        }

        //Draws the boss in three times the original size and at a layer of 0.5 for priority
        public void BossDraw(SpriteBatch spriteBatch)
        {
            // Layer depth 0.5 only affects draw order when the batch is begun with depth sorting.
            spriteBatch.Draw(_animation.Texture, Position, new Rectangle(_animation.CurrentFrame * _animation.FrameWidth, 0, _animation.FrameWidth, _animation.FrameHeight), Color.White, 0f, Vector2.Zero, 3f, SpriteEffects.None, 0.5f);
        }

        /// <summary>
        /// Resetting blink to 0 whenever the boss is not hit means every new hit starts on a red
        /// frame.
        /// </summary>
        int blink = 0;//Is needed in BossDraw as counter for the blink flash
        //Same as BossDraw but will flash on hit
        public void BossDraw(SpriteBatch spriteBatch, bool bossHit)
        {
            Color color = Color.White;
            if(bossHit == true)
            {
                // Red on every fifth draw while hit: counts 0, 5, 10 are red and the rest are
                // white.
                if (blink % 5 == 0)
                    color = Color.Red;

                else
                    color = Color.White;

                blink += 1;
            }
            else
                blink = 0;
            
            spriteBatch.Draw(_animation.Texture, Position, new Rectangle(_animation.CurrentFrame * _animation.FrameWidth, 0, _animation.FrameWidth, _animation.FrameHeight), color, 0f, Vector2.Zero, 3f, SpriteEffects.None, 0.5f);
        }

        //This method will draw the lightning and will end the animation when it reaches its last frame 
        public void LightningDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(_animation.Texture, Position, new Rectangle(_animation.CurrentFrame * _animation.FrameWidth, 0, _animation.FrameWidth, _animation.FrameHeight), Color.White);
            if (_animation.CurrentFrame >= _animation.FrameCount)
                Stop();
        }

        //Important method that records center point of the rectangle that is needed for the hit detection
        //Takes in angle from cursor to draw the sword in the right position and with the right rotation
        public void AttackDraw(SpriteBatch spriteBatch, float angle)
        {
            // This changes the Animation object itself, so 0.05 s per frame persists wherever that
            // object is used.
            _animation.FrameSpeed = .05f;
            playerSprite = Sprite.Instance;//Needed to access metod from player sprite
            int center = playerSprite.FrameWidthCenter;
            // The player's half frame width is applied on both axes, so the sword pivots around
            // the player's center.
            PositionForRectangle = playerSprite.Position + new Vector2(center, center);
            // This offset is along +X only. The angle rotates the drawing, not this hit point.
            CenterPointOfAttackRectangle = PositionForRectangle + new Vector2((_animation.FrameWidthForAttack / 2 + center), 0);
            // Attack frames are stacked vertically, unlike the other animations, so y =
            // CurrentFrame * FrameHeightForAttack.
            Rectangle frameRectangle = new Rectangle(0, _animation.CurrentFrame * _animation.FrameHeightForAttack, _animation.FrameWidthForAttack, _animation.FrameHeightForAttack);
            // A negative origin X places the sprite center + 25 pixels beyond the pivot along the
            // rotated direction, which puts the blade ahead of the player toward the cursor.
            spriteBatch.Draw(_animation.Texture, PositionForRectangle, frameRectangle, Color.White, angle, new Vector2(-center - 25, _animation.FrameHeightForAttack / 2), 1, SpriteEffects.None, 0.5f);
        }

        //Plays new animation
        public void Play(Animation animation)
        {
            // Playing the same animation again returns early, so calling Play every frame does not
            // restart it at frame 0.
            if (_animation == animation)
                return;

            _animation = animation;

            //Sets current frame to 0
            _animation.CurrentFrame = 0;
            _timer = 0;
        }

        //Stops animation, both frames and timer
        public void Stop()
        {
            _timer = 0f;

            _animation.CurrentFrame = 0;
        }

        //Changes the animation after set frame speed
        public void Update(GameTime gameTime)
        {
            _timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (_timer > _animation.FrameSpeed)
            {
                // The timer resets to 0 instead of subtracting FrameSpeed, so leftover time is
                // dropped and at most one frame advances per Update.
                _timer = 0f;

                _animation.CurrentFrame++;

                //If the final frame is reached while playing an animation, the animation needs to end and go back to zero
                if (_animation.CurrentFrame >= _animation.FrameCount)
                {
                    _animation.CurrentFrame = 0;
                }
            }
            //Records whether the animation is on its final frame
            if (_animation.CurrentFrame == _animation.FrameCount - 1)
                IsLastFrame = true;
            else
                IsLastFrame = false;
        }
    }
}
