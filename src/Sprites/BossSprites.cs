/*
 * Positions the boss at one of four spots measured from the map size, choosing the spot from the
 * health manager's boss position. Each frame it sends two rectangles to the shared hit detection:
 * a small damage hitbox whose height depends on where the player stands, and a larger 141 by 300
 * area the player can strike. Update fetches the health, hit-detection, game and player singletons
 * before it uses them, so calling CheckHit on its own before the first Update finds hitDetection
 * null. Facing flips between left and right animations by comparing the player's X with the boss's
 * right edge.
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

using System;
using System.Linq;
using System.Collections.Generic;

namespace Steampunk.Sprites
{
    class BossSprites
    {
        
        /// <summary>
        /// Holds the most recently constructed boss; each constructor overwrites it, so a second
        /// boss replaces the first as the shared instance.
        /// </summary>
        private static BossSprites bossInstance;

        /// <summary>
        /// Throws rather than returning null when no boss has been constructed, so callers fail at
        /// the lookup itself.
        /// </summary>
        public static BossSprites BossInstance   //makes boss sprite a singleton
        {
            get
            {
                if (bossInstance != null)
                {
                    return bossInstance;
                }
                else
                {
                    throw new System.Exception("Boss Instance not found");  //error catching
                }
            }
            private set
            {
                bossInstance = value;
            }
        }

        protected AnimationManager _animationManager;
        protected HitDetection hitDetection;
        private HealthManager healthManager;     //location for where boss is; corresponds to location map
        private Game1 gameInstance;
        protected Dictionary<string, Animation> _animations;
        private Vector2 _bossPosition;
        protected Texture2D _texture;
        private Vector2 _playerPos;
        private float frameWidth;
        private int mapWidth;
        private int mapHeight;

        
        private Rectangle bossHitbox = new Rectangle(0, 0, 0, 0);   //separate hitbox for player to attack without taking damages right away
        private Rectangle bossHitBoxForPlayerAttack = new Rectangle(0, 0, 0, 0);
        private bool bossHit = false;
        private Sprite playerSprite = Sprite.Instance;

        /// <summary>
        /// Update casts the health manager's integer boss position to this enum, so 0 to 3 map to
        /// these members in order; any other value hits the default case and the boss keeps its
        /// last position.
        /// </summary>
        public enum PositionSelection
        {
            First,
            Second,
            Third,
            Final
        }

        public PositionSelection CurrentPosition { get; set; }

        /// <summary>
        /// Copies the new position into the animation manager so animated drawing follows the boss;
        /// a texture-only boss has no manager and only the field changes.
        /// </summary>
        public Vector2 Position
        {
            get { return _bossPosition; }
            set
            {
                _bossPosition = value;
                if (_animationManager != null)
                    _animationManager.Position = _bossPosition;
            }
        }

        /// <summary>
        /// A texture takes priority over the animation; with neither, drawing throws.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            //if there is a texture, draw that instead

            //checks for hit to calculate frame dimensions
            if (_texture != null)
                spriteBatch.Draw(_texture, Position, Color.White);
            else if (_animationManager != null)
                _animationManager.BossDraw(spriteBatch, bossHit);
            else
            throw new System.Exception("Error #01: The programmer ate the pencil.");
        }

        /// <summary>
        /// Stores the whole frame width, which the facing test uses.
        /// </summary>
        public virtual void CalculateSpriteFrameWidth(Animation animation)   //this is specifically to adjust for the hitbox of the boss so the player can move in between hands to get attacks
        {
            frameWidth = animation.FrameWidth;
        }

        /// <summary>
        /// Example: with a frame width of 141 and the boss at X 500, a player at X 641 or less gets
        /// BossLeft and one at X 642 gets BossRight. Both keys must exist in the dictionary or the
        /// lookup throws KeyNotFoundException.
        /// </summary>
        public virtual void UseAnimation(Vector2 position, Vector2 playerPosition)  //small mechanic making the boss always face towards the player
        {
            CalculateSpriteFrameWidth(_animations.First().Value);
            if(playerPosition.X <= position.X + frameWidth)
            {
                _animationManager.Play(_animations["BossLeft"]);   
            }
            else
            {
                _animationManager.Play(_animations["BossRight"]);
            }

        }

        public BossSprites(Dictionary<string, Animation> bossAnimations)
        {
            _animations = bossAnimations;
            // First() throws on an empty dictionary; the first entry enumerated also supplies the
            // frame width used for facing.
            _animationManager = new AnimationManager(_animations.First().Value);
            CalculateSpriteFrameWidth(_animations.First().Value);
            BossInstance = this;
        }


        /// <summary>
        /// Leaves _animations and _animationManager null, so Update skips animation and facing for
        /// this boss.
        /// </summary>
        public BossSprites(Texture2D texture)
        {
            _texture = texture;
            BossInstance = this;
        }


        /// <summary>
        /// Only stores the rectangles on the shared hit detection; the overlap tests happen there.
        /// </summary>
        public virtual void CheckHit(Rectangle boss, Rectangle bossHitbox)
        {
            hitDetection.Boss = boss;
            hitDetection.BossHitBoxForPlayerAttack = bossHitbox;
        }

        public virtual void Update(GameTime gameTime, List<BossSprites> sprites)
        {
            // Singletons are re-read every frame rather than cached at construction, so they only
            // need to exist by the first Update.
            healthManager = HealthManager.HealthInstance;
            hitDetection = HitDetection.HitInstance;
            gameInstance = Game1.GameInstance;
            playerSprite = Sprite.Instance;
            CurrentPosition = (PositionSelection)healthManager.BossPosition;

            switch (CurrentPosition)
            {
                case PositionSelection.First:
                    // Example: on a 1000 by 800 map the First spot is (950, 400) and the Final
                    // spot is (1200, 600).
                    Position = new Vector2(gameInstance.MapWidth - 50, gameInstance.MapHeight - 400);
                    break;
                case PositionSelection.Second:
                    Position = new Vector2(gameInstance.MapWidth - 50, gameInstance.MapHeight);
                    break;
                case PositionSelection.Third:
                    Position = new Vector2(gameInstance.MapWidth - 300, gameInstance.MapHeight - 200);
                    break;
                case PositionSelection.Final:
                    Position = new Vector2(gameInstance.MapWidth + 200, gameInstance.MapHeight - 200);
                    break;
                default:
                    break;
            }
            

            bossHit = hitDetection.IsBossHit;
            _playerPos = playerSprite.Position;
            // The damage hitbox sits 190 px down when the player is more than 175 px below the
            // boss's top, otherwise 234 px down. Example: boss Y 400 and player Y 600 exceeds 575,
            // so the box starts at Y 590.
            if (_playerPos.Y > _bossPosition.Y + 175f)
            {
                bossHitbox = new Rectangle((int)_bossPosition.X + 34, (int)_bossPosition.Y + 190, 79, 36);
            }
            else
            {
                bossHitbox = new Rectangle((int)_bossPosition.X + 34, (int)_bossPosition.Y + 234, 79, 36);
            }
            bossHitBoxForPlayerAttack = new Rectangle((int)_bossPosition.X, (int)_bossPosition.Y, 141, 300);

            CheckHit(bossHitbox, bossHitBoxForPlayerAttack);

            // Null-conditional because a texture-only boss has no animation manager.
            _animationManager?.Update(gameTime);
            if (_animations != null)
                UseAnimation(_bossPosition, _playerPos);
            mapWidth = gameInstance.MapWidth;
            mapHeight = gameInstance.MapHeight;
        }
    }
}
