/*
 * Shows a lightning strike at the spot the boss-mechanics singleton reports, playing the Lightning
 * animation while that spot is non-zero and stopping it at (0, 0). Damage is only possible on the
 * animation's last frame: then a 44 by 14 hitbox is sent to the shared hit detection, otherwise an
 * empty rectangle is sent.
 */
using Steampunk.Models;
using Steampunk.Managers;
using Steampunk.Behaviour;

using MonoGame.Extended;

using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using System.Linq;
using System.Collections.Generic;

namespace Steampunk.Sprites
{
    class LightningSprites
    {

        protected AnimationManager _animationManager;
        protected HitDetection hitDetection;
        protected Dictionary<string, Animation> _animations;
        private Vector2 _lastLightningPos;

        private Vector2 _lightningPos;
        public Vector2 Position
        {
            get { return _lightningPos; }
            set
            {
                _lightningPos = value;
                if (_animationManager != null)
                    _animationManager.Position = _lightningPos;
            }
        }
        protected Texture2D _texture;
        private Rectangle lightningHitbox = new Rectangle(0, 0, 0, 0);
        private BossMechanics bossInstance;
        /// <summary>
        /// Copied from the animation manager's IsLastFrame on each Update.
        /// </summary>
        public bool IsLastFrame { get; set; }
        

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            //if there is a texture, draw that instead

            if (_texture != null)
                spriteBatch.Draw(_texture, Position, Color.White);
            else if (_animationManager != null)
                _animationManager.LightningDraw(spriteBatch);
            else
            throw new System.Exception("Error #01: The programmer ate the pencil.");
        }

        public LightningSprites(Dictionary<string, Animation> lightningAnimations)
        {
            _animations = lightningAnimations;
            _animationManager = new AnimationManager(_animations.First().Value);
            
        }
        public LightningSprites(Texture2D texture)
        {
            _texture = texture;
        }


        public virtual void CheckHit(Rectangle lightning)
        {

            hitDetection = HitDetection.HitInstance;
            hitDetection.Lightning = lightning;

        }

        public virtual void Update(GameTime gameTime, List<LightningSprites> sprites)
        {
            _animationManager.Update(gameTime);
            IsLastFrame = _animationManager.IsLastFrame;

            if(IsLastFrame)
            {
                // Example: with the strike at (300, 200), the hitbox is (310, 369, 44, 14). It
                // uses Position before this frame's new position is read below, so it reflects
                // last frame's spot.
                lightningHitbox = new Rectangle((int)Position.X + 10, (int)Position.Y + 169, 44, 14);
            }
            else
            {
                // A zero-size rectangle is sent on every frame other than the last one.
                lightningHitbox = new Rectangle(0, 0, 0, 0);
            }

            CheckHit(lightningHitbox);

            bossInstance = BossMechanics.Instance;
            Position = bossInstance.LightningPosition;


            
            _lastLightningPos = Position;

            // Vector2.Zero means no strike, so the animation stops; any other position plays the
            // Lightning animation, which must exist as a key.
            if (Position != Vector2.Zero)
            {
                _animationManager.Play(_animations["Lightning"]);
            }
            else
                _animationManager.Stop();
        }
    }
}
