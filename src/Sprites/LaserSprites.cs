/*
 * Drives the boss laser beam from how long the boss-mechanics singleton has reported the laser as
 * active. Update accumulates seconds while active and resets to zero otherwise. That timer picks
 * the animation (off at zero, start below 3 s, on from 3 s) and makes the beam damaging once past
 * 3 s. Each frame a thin 794 by 2 hitbox and the damage flag are pushed to the shared hit
 * detection.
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
    class LaserSprites
    {

        protected AnimationManager _animationManager;
        protected HitDetection hitDetection;
        protected Dictionary<string, Animation> _animations;
        /// <summary>
        /// Static, so every laser instance reads and writes the same position, though only the
        /// instance whose setter ran copies it into its own animation manager.
        /// </summary>
        private static Vector2 _laserPosition;
        private float laserTimer = 0f;
        public Vector2 Position
        {
            get { return _laserPosition; }
            set
            {
                _laserPosition = value;
                if (_animationManager != null)
                    _animationManager.Position = _laserPosition;
            }
        }
        protected Texture2D _texture;
        private bool isLaserActive;
        private bool laserDamages;
        private Rectangle laserHitbox = new Rectangle(0, 0, 0, 0);
        private BossMechanics instance;

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            //if there is a texture, draw that instead

            if (_texture != null)
                spriteBatch.Draw(_texture, Position, Color.White);
            else if (_animationManager != null)
                _animationManager.Draw(spriteBatch);
            else
            throw new System.Exception("Error #01: The programmer ate the pencil.");
        }

        /// <summary>
        /// Example: timer 0 gives Laser_Off, 1.5 gives Laser_Start, 3.2 gives Laser_On. At exactly
        /// 3 the On animation plays while Update still leaves laserDamages false until the timer
        /// passes 3.
        /// </summary>
        public virtual void UseAnimation(bool laserActive, float laserTimer)   //had it do the on and off when this was called originally but with this method the game slows down then speeds up
        {                                                                      //instead using a timer to move through the animations
            if(laserTimer >= 3f)  //laserTimer counted in Update while the laser is active; also laserTimer matches the animation just played at
            {                                  // (begining waits, middle turns on and lasts, end turns off)
                
                _animationManager.Play(_animations["Laser_On"]);
            }
            else if(laserTimer < 3f && laserTimer != 0)
            {
                
                _animationManager.Play(_animations["Laser_Start"]);
            }
            else
            {
                
                _animationManager.Play(_animations["Laser_Off"]);
            }
            
        }

        public LaserSprites(Dictionary<string, Animation> laserAnimations)
        {
            _animations = laserAnimations;
            _animationManager = new AnimationManager(_animations.First().Value);
            
        }
        public LaserSprites(Texture2D texture)
        {
            _texture = texture;
        }

        /// <summary>
        /// Both this and the texture constructor leave _animationManager null; Update dereferences
        /// it, so only the dictionary constructor yields a laser that can be updated.
        /// </summary>
        public LaserSprites()
        {

        }

        public virtual void CheckHit(Rectangle laser)
        {
            hitDetection = HitDetection.HitInstance;
            hitDetection.Laser = laser;
            hitDetection.IsLaserActive = laserDamages;

        }

        public virtual void Update(GameTime gameTime, List<LaserSprites> sprites)
        {
            _animationManager.Update(gameTime);

            // The hitbox follows the animation manager's position, 7 px below its top, 794 px wide
            // and 2 px tall.
            laserHitbox = new Rectangle((int)_animationManager.Position.X, (int)_animationManager.Position.Y + 7, 794, 2);
            // CheckHit runs before laserDamages is recomputed below, so the flag sent is the one
            // set on the previous frame.
            CheckHit(laserHitbox);

            instance = BossMechanics.Instance;                                //boss laser mechanics here
            isLaserActive = instance.IsLaserActive;


            if (isLaserActive)
            {

                // Example: at 60 frames per second about 0.0167 s is added per frame, so roughly
                // 180 active frames pass before damage starts.
                laserTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            else
                laserTimer = 0f;
            
            if(laserTimer > 3)
            {
                laserDamages = true;
            }
            else
            {
                laserDamages = false;
            }
            
            UseAnimation(isLaserActive, laserTimer);


        }
    }
}
