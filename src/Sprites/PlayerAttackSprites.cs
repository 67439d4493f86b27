/*
 * Places and shows the player's attack swing around the player. Update reads the attack flag from
 * the Sprite singleton, so Sprite.Instance must exist first. It computes a point 30 px from the
 * player's center in the cursor's direction and, on an attack, hands a 100x100 hitbox centered
 * there to the HitDetection singleton, which it then ticks every update. Draw keeps the swing
 * visible for 0.1 s after the flag is raised, drawing it through AnimationManager.AttackDraw
 * rotated by the cursor angle.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Steampunk.Managers;
using Steampunk.Models;
using System.Collections.Generic;
using System.Linq;

namespace Steampunk.Sprites
{
    class PlayerAttackSprites
    {
        protected AnimationManager _animationManager;
        protected HitDetection hitDetection;
        protected CursorManager cursorManager;
        private Sprite playerSprite;
        protected Dictionary<string, Animation> _animations;

        private Vector2 _attackPosition;

        protected Texture2D _texture;

        private Rectangle attackHitbox = new Rectangle(0, 0, 0, 0);
        private float attackTimer = 0f;

        private bool didAttack;

        public Vector2 Position
        {
            get { return _attackPosition; }
            set
            {
                _attackPosition = value;
                if (_animationManager != null)
                    _animationManager.Position = _attackPosition;
            }
        }

        public virtual void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            cursorManager = CursorManager.CursorInstance;
            float indicatorAngle = cursorManager.CalculatePositionAndAngleForDirectionCursor();

            // Update sets the flag on the player's attack, and it stays set until the timer passes
            // 0.1 s, so the swing shows for that long even when frames are drawn less often than
            // updated.
            if (didAttack)
            {
                attackTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (attackTimer > 0.1)
                {
                    didAttack = false;
                    attackTimer = 0f;
                }
            }

            if (_texture != null)
                spriteBatch.Draw(_texture, Position, Color.White);
            else if (_animationManager != null)
            {
                if (didAttack)
                    _animationManager.AttackDraw(spriteBatch, indicatorAngle);
            }
        }

        /// <summary>
        /// Only the first dictionary entry starts the AnimationManager; an empty dictionary makes
        /// First() throw.
        /// </summary>
        public PlayerAttackSprites(Dictionary<string, Animation> attackAnimations)
        {
            _animations = attackAnimations;
            _animationManager = new AnimationManager(_animations.First().Value);
        }

        /// <summary>
        /// With only a texture, no AnimationManager is created, and Draw draws the plain texture
        /// instead.
        /// </summary>
        public PlayerAttackSprites(Texture2D texture)
        {
            _texture = texture;
        }

        public PlayerAttackSprites() { }

        /// <summary>
        /// Stores the rectangle on the shared HitDetection instance, which Update ticks right
        /// afterwards.
        /// </summary>
        public virtual void CheckHit(Rectangle attack, GameTime gameTime)
        {
            hitDetection = HitDetection.HitInstance;
            hitDetection.Attack = attack;
        }

        /// <summary>
        /// Euclidean distance between two points, e.g. (0,0) and (3,4) give 5.
        /// </summary>
        private float CalculateRadius(Vector2 v1, Vector2 v2)
        {
            return (float)Math.Sqrt(Math.Pow(v1.X - v2.X, 2) + Math.Pow(v1.Y - v2.Y, 2));
        }

        public virtual void Update(GameTime gameTime, List<PlayerAttackSprites> sprites, bool didAttack)
        {
            _animationManager.Update(gameTime);
            playerSprite = Sprite.Instance;
            // The parameter is replaced by the player's own flag for this update.
            didAttack = playerSprite.DidAttack;
            // OR-ing keeps a swing that is already showing alive until Draw's timer clears the
            // field.
            this.didAttack |= didAttack;

            // Shifts the top-left position by half the frame width on both axes to get the
            // player's center.
            var playerPosition = playerSprite.Position + new Vector2(playerSprite.FrameWidthCenter, playerSprite.FrameWidthCenter);
            var attackPosition = _animationManager.CenterPointOfAttackRectangle;

            var radius = 30f;

            cursorManager = CursorManager.CursorInstance;
            // 57.29578 is 180/π, turning the cursor angle from radians into degrees.
            float degree = cursorManager.CalculatePositionAndAngleForDirectionCursor() * 57.29578f;

            // Only one wrap is applied, so values up to 720 end in 0–360.
            if (degree > 360)
                degree -= 360;

            // Cos and Sin take radians. The angle was measured with screen Y growing downward, so
            // the sine is added to Y.
            float x = playerPosition.X + radius * (float)Math.Cos(MathHelper.ToRadians(degree));
            // Example: a 90° angle gives cos 0 and sin 1, placing the point 30 px below the
            // center.
            float y = playerPosition.Y + radius * (float)Math.Sin(MathHelper.ToRadians(degree));

            if (didAttack)
            {
                // The box is centered on (x, y); e.g. x=130, y=80 gives Rectangle(80, 30, 100,
                // 100).
                attackHitbox = new Rectangle((int)x - 50, (int)y - 50, 100, 100);
                CheckHit(attackHitbox, gameTime);
            }

            // HitDetection is updated every frame, even when no attack happened.
            hitDetection = HitDetection.HitInstance;
            hitDetection.Update(gameTime);
        }
    }
}
