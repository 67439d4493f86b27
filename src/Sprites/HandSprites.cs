/*
 * Moves a boss hand by the velocity the boss-mechanics singleton reports each frame and draws it
 * from either a texture or an animation. Each Update advances the animation, updates the hand's
 * own BossMechanics, then reads HandVelocity from BossMechanics.Instance and adds it to the
 * position. The position setter keeps the animation manager in step with each move.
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
    class HandSprites
    {
        /// <summary>
        /// Holds the most recently constructed hand; the getter below throws instead of returning
        /// null when none exists.
        /// </summary>
        private static HandSprites handInstance;

        public static HandSprites HandInstance   //makes hand sprite a singleton
        {
            get
            {
                
                if (handInstance != null)
                {
                    
                    return handInstance;
                }
                else
                {
                    throw new System.Exception("Hand Instance not found");
                }
            }
            private set
            {
                handInstance = value;
            }
        }

        protected AnimationManager _animationManager;
        protected BossMechanics _bossHands;
        protected Dictionary<string, Animation> _animations;
        private Vector2 _handPosition;
        /// <summary>
        /// Mirrors the position into the animation manager so the drawn hand moves with it.
        /// </summary>
        public Vector2 Position
        {
            get { return _handPosition; }
            set
            {
                _handPosition = value;
                if (_animationManager != null)
                    _animationManager.Position = _handPosition;
            }
        }
        private Vector2 _handVelocity;
        protected Texture2D _texture;
        private BossMechanics instance;

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            //if there is a texture, draw that instead

            if (_texture != null)
                spriteBatch.Draw(_texture, Position, Color.White);
            else if (_animationManager != null)
                _animationManager.BossDraw(spriteBatch);
            else
            throw new System.Exception("Error #01: The programmer ate the pencil.");
        }


        public HandSprites(Dictionary<string, Animation> bossAnimations)
        {
            _animations = bossAnimations;
            _animationManager = new AnimationManager(_animations.First().Value);
            // _handPosition is still the default (0, 0) here, since nothing has set a position
            // yet.
            _bossHands = new BossMechanics(_handPosition);
            HandInstance = this;
        }


        public HandSprites(Texture2D texture)
        {
            _texture = texture;
            _bossHands = new BossMechanics(_handPosition);
            HandInstance = this;
        }

        /// <summary>
        /// Adds rather than assigns: the argument is a per-frame displacement not scaled by elapsed
        /// time. Example: at (100, 200) with velocity (-3, 0), the hand is at (97, 200) after one
        /// Update.
        /// </summary>
        public virtual void UpdateHandPosition(Vector2 updatedPosition)
        {
            Position += updatedPosition;
        }

        public virtual void Update(GameTime gameTime, List<HandSprites> sprites)       //where boss movement behaviours are being called
        {
            _animationManager?.Update(gameTime);
            // _bossHands is updated before the velocity is read, but the velocity comes from
            // BossMechanics.Instance, not from _bossHands directly.
            _bossHands.Update(gameTime);
            instance = BossMechanics.Instance;
            _handVelocity = instance.HandVelocity;
            UpdateHandPosition(_handVelocity);
        }
    }
    
    
}
