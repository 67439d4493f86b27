/*
 * Runs the player character. Each Update first publishes a hitbox to HitDetection, then reads
 * input into Velocity, picks a walk or idle animation facing the cursor and applies hit recoil,
 * which can replace that velocity. Only after that does it add Velocity to Position and clear it,
 * so velocity lasts a single update. Movement bounds, camera offset and the indicator angle are
 * refreshed at the end of Update, so Controls, UseAnimation and Draw use the values from the
 * previous update. The most recently constructed Sprite becomes Instance, which
 * PlayerAttackSprites reads.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Steampunk.Managers;
using Steampunk.Models;
using System.Collections.Generic;
using System.Linq;


namespace Steampunk.Sprites
{
    class Sprite
    {

        protected AnimationManager _animationManager;
        protected HitDetection _hitdetection;
        protected CursorManager _cursorManager;
        private Game1 gameInstance;
        private Vector2 _position, velocityOnHit;
        protected Dictionary<string, Animation> _animations;
        protected Texture2D _texture;

        private Rectangle playerHitbox = new Rectangle(0, 0, 0, 0);
        /// <summary>
        /// recoil counts seconds since the last hit, and hitTimerForIFrames counts toward the next
        /// blink.
        /// </summary>
        private float recoil = 0f, iFrames = 1f, hitTimerForIFrames = 0f;

        private bool hitFlash = false, gotHit = false, hitCooldown = false, successfullAttack = false;

        public Input Input;
        public float Speed = 2f;
        private bool usedDash = false;
        private int dashTime = 10;
        private float dashSpeed;

        private bool hasDash = true;

        public Vector2 Velocity;
        private Vector2 cameraOffset;
        private int mapWidth, mapHeight;
        private Vector2 topLeftCorner, bottomRightCorner;

        /// <summary>
        /// Each constructor overwrites this, so the last Sprite built wins.
        /// </summary>
        private static Sprite instance = null;

        public static Sprite Instance
        {
            get { return instance; }
            private set { instance = value; }
        }

        public Vector2 Position
        {
            get { return _position; }
            set
            {
                _position = value;
                if (_animationManager != null)
                    _animationManager.Position = _position;
            }
        }
        /// <summary>
        /// Set in Update to the top-left position moved down by FrameWidthCenter.
        /// </summary>
        public Vector2 PlayerPosition { get; set; }
        public int FrameWidthCenter { get; set; }

        /// <summary>
        /// True only for the update in which a mouse click began.
        /// </summary>
        public bool DidAttack { get; set; }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            if (_texture != null)
                spriteBatch.Draw(_texture, Position, Color.White);
            else if (_animationManager != null)
                _animationManager.DrawPlayer(spriteBatch, hitFlash);
                

            _cursorManager = CursorManager.CursorInstance;
            var playerPosition = Position + new Vector2(FrameWidthCenter, FrameWidthCenter);
            // The negative origin X pushes the arrow out from the pivot by FrameWidthCenter plus
            // half the indicator, so it circles the player's center as indicatorAngle turns.
            spriteBatch.Draw(_cursorManager.DirectionIndicator, playerPosition, null, Color.White, indicatorAngle, new Vector2(-FrameWidthCenter - _cursorManager.MiddleOfIndicatorSprite.X, _cursorManager.MiddleOfIndicatorSprite.Y), 1f, SpriteEffects.None, 0.5f);
        }

        public virtual void CalculateSpriteFrameWidth(Animation animation)
        {
            // Integer division: a 65 px frame gives 32.
            FrameWidthCenter = animation.FrameWidth / 2;
        }


        public virtual void Controls(GameTime gameTime)
        {
            // Bounds compare the current position with the previous update's corners, so a step
            // can cross a corner by less than Speed. On the first update both corners are still
            // (0,0). When opposite keys are both held, the later check (Right, Down) wins.
            if (Keyboard.GetState().IsKeyDown(Input.Left))
            {
                if (Position.X >= topLeftCorner.X)
                {
                    Velocity.X = -Speed;
                }
            }
            if (Keyboard.GetState().IsKeyDown(Input.Right))
            {
                if (Position.X <= bottomRightCorner.X)
                {
                    Velocity.X = Speed;
                }
            }
            if (Keyboard.GetState().IsKeyDown(Input.Up))
            {
                if (Position.Y >= topLeftCorner.Y)
                {
                    Velocity.Y = -Speed;
                }

            }
            if (Keyboard.GetState().IsKeyDown(Input.Down))
            {
                if (Position.Y <= bottomRightCorner.Y)
                {
                    Velocity.Y = Speed;
                }
            }

            // A click counts only on the press edge, and only if the other button was not held in
            // the previous state; e.g. pressing left while holding right gives no left click.
            var leftClick = Mouse.GetState().LeftButton == ButtonState.Pressed && oldState.LeftButton == ButtonState.Released && oldState.RightButton != ButtonState.Pressed;
            var rightClick = Mouse.GetState().RightButton == ButtonState.Pressed && oldState.RightButton == ButtonState.Released && oldState.LeftButton != ButtonState.Pressed;

            if (leftClick || rightClick)
                DidAttack = true;
            else
                DidAttack = false;

            _hitdetection = HitDetection.HitInstance;

            // HitDetection.HasDash reports a landed attack; combined with a click in this same
            // update, it refills the dash.
            successfullAttack = _hitdetection.HasDash;

            if (leftClick && successfullAttack)
            {
                hasDash = true; 
            }
            else if (rightClick && successfullAttack)
            {
                hasDash = true; 
            }

            oldState = Mouse.GetState();

            // The dash is edge-triggered and needs a refilled dash. Velocity was already set this
            // update at the old speed, so the boost starts next update. Example: Speed 2 becomes 7
            // and drops straight to 6.7 below, and later updates move at 6.7, 6.4 … 4.0. When
            // dashTime reaches 0, Speed returns to 2.
            if (Keyboard.GetState().IsKeyDown(Input.Dash) && oldKeyState.IsKeyUp(Input.Dash) && hasDash == true)
            {
                Speed *= 3.5f;
                dashSpeed = Speed;
                usedDash = true;
                hasDash = false;
                _hitdetection.HasDash = false;
            }

            oldKeyState = Keyboard.GetState();

            if (usedDash == true)
            {
                if (dashTime == 0)
                {
                    usedDash = false;
                    dashTime = 10; // reset timer
                    Speed = 2f; // reset speed
                }
                else
                {
                    Speed -= .3f;
                    dashTime--;
                }
            }
        }

        /// <summary>
        /// The first animation starts playing and fixes FrameWidthCenter for all later frames.
        /// </summary>
        public Sprite(Dictionary<string, Animation> animations)
        {
            _animations = animations;
            _animationManager = new AnimationManager(_animations.First().Value);
            CalculateSpriteFrameWidth(_animations.First().Value);
            Instance = this;
        }

        /// <summary>
        /// With only a texture, FrameWidthCenter stays 0 and no AnimationManager exists.
        /// </summary>
        public Sprite(Texture2D texture)
        {
            _texture = texture;
            Instance = this;

        }

        /// <summary>
        /// Publishes playerHitbox, which Update sets just before calling this, to the shared
        /// HitDetection.
        /// </summary>
        public virtual void CheckHit(Rectangle player)
        {
            _hitdetection = HitDetection.HitInstance;
            _hitdetection.Player = playerHitbox;
        }

        /// <summary>
        /// Compares the mouse's world X with the player's center X to choose the facing side.
        /// Velocity still holds this update's input, since the reset comes later. The dictionary
        /// must contain WalkLeft, IdleLeft, WalkRight and IdleRight.
        /// </summary>
        protected virtual void UseAnimation(int mouseX, int mouseY)
        {
            if (mouseX + cameraOffset.X < Position.X + FrameWidthCenter)
            {
                if (Velocity.X != 0 || Velocity.Y != 0)
                    _animationManager.Play(_animations["WalkLeft"]);
                else
                    _animationManager.Play(_animations["IdleLeft"]);
            }
            else if (mouseX + cameraOffset.X >= Position.X + FrameWidthCenter)
            {
                if (Velocity.X != 0 || Velocity.Y != 0)
                    _animationManager.Play(_animations["WalkRight"]);
                else
                    _animationManager.Play(_animations["IdleRight"]);
            }
        }

        /// <summary>
        /// A new hit stores the current velocity; when the player stands still, each axis gets a
        /// random ±Speed, since Math.Pow(-1, 0 or 1) is 1 or -1. For 0.2 s Velocity is replaced by
        /// that velocity reversed, e.g. walking right at 2 pushes back at -2. hitCooldown blocks
        /// new hits until recoil passes 1 s.
        /// </summary>
        public virtual void TookDamage(Vector2 velocity, GameTime gameTime)
        {
            if (_hitdetection.IsHit() && !hitCooldown)
            {
                velocityOnHit = Velocity;
                if (velocityOnHit == Vector2.Zero)
                {
                    Random rng = new Random();
                    velocityOnHit.X = (float)Math.Pow(-1, rng.Next(0, 2)) * Speed;
                    velocityOnHit.Y = (float)Math.Pow(-1, rng.Next(0, 2)) * Speed;
                }

                gotHit = true;
                hitCooldown = true;
            }

            if (gotHit)
            {
                recoil += (float)gameTime.ElapsedGameTime.TotalSeconds;
                iFrames += (float)gameTime.ElapsedGameTime.TotalSeconds;
                hitTimerForIFrames += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (recoil < 0.2)
                {
                    Velocity = velocityOnHit * -1;
                }

                if (recoil > 1f)
                {
                    gotHit = false;
                    recoil = 0f;
                    hitCooldown = false;
                }
                // hitFlash is true for a single frame every 0.1 s, which produces the blink.
                if (hitTimerForIFrames > 0.1f)
                {
                    hitFlash = true;
                    hitTimerForIFrames = 0f;
                }
                else
                    hitFlash = false;
            }
            else
                hitFlash = false;

        }

        /// <summary>
        /// Computed at the end of Update and used by Draw to rotate the direction indicator.
        /// </summary>
        private float indicatorAngle;
        private void UpdatePosition(Vector2 pos, Vector2 mousePos)
        {
            _cursorManager = CursorManager.CursorInstance;
            _cursorManager.PlayerCoordinates = pos;
            _cursorManager.MouseCoordinates = mousePos;

            indicatorAngle = _cursorManager.CalculatePositionAndAngleForDirectionCursor();
        }

        /// <summary>
        /// Previous mouse and keyboard states used for press-edge detection; before the first
        /// update all buttons read as released.
        /// </summary>
        private MouseState oldState;
        private KeyboardState oldKeyState;

        private Vector2 mousePosition;

        public virtual void Update(GameTime gameTime, List<Sprite> sprites)
        {
            gameInstance = Game1.GameInstance;

            // While recovering from a hit, an empty hitbox keeps HitDetection from seeing the
            // player; otherwise it is a 44x54 box inset 10 px.
            if (gotHit)
            {
                playerHitbox = new Rectangle(0, 0, 0, 0);
            }
            else playerHitbox = new Rectangle((int)Position.X + 10, (int)Position.Y + 10, 44, 54);

            CheckHit(playerHitbox);
            var mouseState = Mouse.GetState();

            var mouseX = mouseState.X;
            var mouseY = mouseState.Y;

            if (dashTime == 50)
            {           
                Speed = 2f;
            }

            Controls(gameTime);
            UseAnimation(mouseX, mouseY);
            _animationManager.Update(gameTime);
            TookDamage(Velocity, gameTime);

            // Velocity is cleared after moving, so an idle update without input leaves the player
            // still.
            Position += Velocity;
            Velocity = Vector2.Zero;

            // Read after UseAnimation, so the facing check used last update's offset.
            cameraOffset = gameInstance.CamOffset;

            PlayerPosition = new Vector2(_position.X, _position.Y + FrameWidthCenter);

            mapWidth = gameInstance.MapWidth;
            mapHeight = gameInstance.MapHeight;

            //position/boundaries is based on size of the world map!
            topLeftCorner = new Vector2(mapWidth - 395, mapHeight - 400);
            // Example: a 1000x800 map gives corners (605,400) and (1343,1075).
            bottomRightCorner = new Vector2(mapWidth + 343, mapHeight + 275);

            // Screen mouse coordinates plus the camera offset give world coordinates.
            mousePosition = new Vector2(mouseX + cameraOffset.X, mouseY + cameraOffset.Y);

            // Passes the top-left position and the mouse's world position to CursorManager and
            // stores the angle that the next Draw uses.
            UpdatePosition(Position, mousePosition);
        }
    }
}
