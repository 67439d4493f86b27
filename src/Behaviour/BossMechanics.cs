/*
 * Drives the boss hand's attacks from one Update call per frame. Update reads the phase from
 * HealthManager, advances timers, passes the hand hitbox to the shared HitDetection, then lets
 * HandBehavior pick an attack about every three seconds: a melee lunge that sets a target and
 * HandVelocity, a batch of lightning strikes queued around the player, or the laser flag. Hand and
 * player positions are read from the HandSprites and Sprite singletons at the end of Update, so
 * each frame's attack logic works on positions from the previous frame.
 */
using Microsoft.Xna.Framework;
using Steampunk.Managers;
using Steampunk.Sprites;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steampunk.Behaviour
{
    internal class BossMechanics
    {
        /// <summary>
        /// Shared HitDetection for normal attacks; CheckHit only stores the hand box in it, and
        /// HitDetection.IsHit does the actual test.
        /// </summary>
        protected HitDetection hitDetection = HitDetection.HitInstance;

        private HandSprites handInstance;
        private Sprite playerSprite;
        private HealthManager healthManager;

        /// <summary>
        /// Set by the constructor, so the last BossMechanics built is the one returned; reading
        /// Instance before any is built throws.
        /// </summary>
        private static BossMechanics instance = null;
        public static BossMechanics Instance { get
            {
                if (instance != null)
                    return instance;
                else
                    throw new Exception("Instance not found.");
            }
                private set { instance = value; }
                }

        private Vector2 _playerPosition;
        private Vector2 _handPosition;
        private Rectangle handHitbox = new Rectangle(0, 0, 0, 0);
        public bool IsLaserActive { get; set; }
        public Vector2 HandVelocity { get; set; }
        public Vector2 LightningPosition { get; set; }
        private HealthManager.Phase CurrentPhase { get; set; }

        /// <summary>
        /// Set when a lightning batch is queued and cleared in Update once the queue has drained,
        /// so a new batch never starts while strikes remain.
        /// </summary>
        private bool lightningCooldown = false;

        /// <summary>
        /// Index of the next strike to pop; the queue is emptied from its end.
        /// </summary>
        private int listIdx;
        private float _timer;
        private int _lastAttack;
        private float _lightningTimer;
        List<Vector2> _lightningCoordinates = new List<Vector2>();
        private float _laserTimer;
        private Vector2 _target;
        /// <summary>
        /// Absolute point the melee lunge aims for; _target is the offset from the hand to it.
        /// </summary>
        private Vector2 targetHandPos;

        /// <summary>
        /// Bounds for Random.Next, whose upper bound is excluded: Second draws 0 or 1, Third 2 or
        /// 3, Final 0 to 3.
        /// </summary>
        private int randomStartForPhase = 0;
        private int randomEndForPhase = 0;

        // phase rules
        private bool lightning = false;
        private bool laser = false;

        public BossMechanics(Vector2 handPosition)
        {
            _handPosition = handPosition;
            Instance = this;
        }

        // different mechanics based ipon the phase
        public virtual void HandBehavior(float timer, GameTime gameTime)
        {
            // Second and Final do not assign laser, so it keeps its value from the last phase that
            // did.
            switch (CurrentPhase)
            {
                // Next(0, 0) returns 0, so case 0 runs, but LightningAttack returns at once
                // because lightning is false.
                case HealthManager.Phase.First:
                    lightning = false;
                    laser = false;
                    randomStartForPhase = 0;
                    randomEndForPhase = 0;
                    break;
                case HealthManager.Phase.Second:
                    lightning = true;
                    randomStartForPhase = 0;
                    randomEndForPhase = 2;
                    break;
                case HealthManager.Phase.Third:
                    lightning = false;
                    laser = true;
                    randomStartForPhase = 2;
                    randomEndForPhase = 4;
                    break;
                case HealthManager.Phase.Final:
                    lightning = true;
                    randomStartForPhase = 0;
                    randomEndForPhase = 4;
                    break;
            }


            // 10 matches no case below, so the attack switch acts only on the frame a new number
            // is drawn.
            int methodNumber = 10;

            Random rnd = new Random();

            // True only for timer between 3 and 3.5, since Math.Round rounds 3.5 to the even 4.
            // Resetting _timer restarts the three-second wait, and every cycle also starts a melee
            // lunge.
            if (timer > 3 && (int)Math.Round(timer) == 3)
            {
                _timer = 0;
                methodNumber = rnd.Next(randomStartForPhase, randomEndForPhase);

                _lastAttack = 10; // lets the melee attack occur together with the lightning attacks etc.
                MeleeAttack(_playerPosition, _handPosition);
            }

            switch (methodNumber)
            {
                case 0:
                    if (_lastAttack != 0 && !lightningCooldown)
                    {
                        LightningAttack(new Random(), gameTime);
                        _lastAttack = methodNumber;

                    }
                    break;
                case 3:
                    if (_lastAttack != 3 && laser == true)
                    {
                        // Update clears this after five seconds.
                        IsLaserActive = true;
                        _lastAttack = methodNumber;
                    }
                    break;

                default:
                    break;
            }

        }
        private void MeleeAttack(Vector2 playerPosition, Vector2 handPosition)
        {
            // The aim overshoots the player by 20%, then grows until at least 1200 away. With the
            // player 100 units right of the hand: 120, then ×2 = 240, ×2.2 = 528, ×2.42 ≈ 1277,
            // which ends the loop.
            _target = (playerPosition - handPosition) * 1.2f;
            targetHandPos = handPosition + _target;

            int distance = CalculateDistanceBetweenStartAndEndCoordinates(targetHandPos, handPosition);
            float multiplier = 2f;
            // while the target is too close to the hand, push it further out so the hand doesn't stop short of the player
            // (a player right on the hand gives nothing to push)
            while (distance < 1200 && _target != Vector2.Zero)
            {
                _target *= multiplier;

                multiplier *= 1.1f;
                targetHandPos = handPosition + _target;
                distance = CalculateDistanceBetweenStartAndEndCoordinates(targetHandPos, handPosition);
            }

            // if the distance is far, set the target to be the player position instead of the spot ahead
            if (distance > 3600)
            {
                // A player 3001 away gives a first target of 3601, so the hand aims straight at
                // the player instead of beyond.
                _target = playerPosition - handPosition;
                targetHandPos = playerPosition;
            }
        }
        /// <summary>
        /// Euclidean distance truncated to int; the branches only order the subtractions, and since
        /// each difference is squared all four give the same value.
        /// </summary>
        private int CalculateDistanceBetweenStartAndEndCoordinates(Vector2 target, Vector2 current)
        {
            if (target.X > current.X && target.Y > current.Y)
                return (int)Math.Sqrt(Math.Pow((double)target.X - current.X, 2) + Math.Pow((double)target.Y - current.Y, 2));

            else if (target.X > current.X && target.Y < current.Y)
                return (int)Math.Sqrt(Math.Pow((double)target.X - current.X, 2) + Math.Pow((double)current.Y - target.Y, 2));

            else if (target.X < current.X && target.Y < current.Y)
                return (int)Math.Sqrt(Math.Pow((double)current.X - target.X, 2) + Math.Pow((double)current.Y - target.Y, 2));

            else 
                return (int)Math.Sqrt(Math.Pow((double)current.X - target.X, 2) + Math.Pow((double)target.Y - current.Y, 2));
        }
        private void LightningAttack(Random random, GameTime gameTime)
        {
            if (!lightning)
                return;

            lightningCooldown = true;

            // Random.Next excludes 11, so a batch has 5 to 10 strikes.
            int strikeCount = random.Next(5, 11); // Random number for the number of attacks per lightning attack

            for (int i = 0; i < strikeCount; i++)
            {

                // Each strike lands 0, 64 or 128 units from the player on each axis, on either
                // side, and 128 units higher.
                int x = random.Next(0, 3) * 64;
                int y = random.Next(0, 3) * 64;

                // So that the x or y value can become negative
                int flipX = random.Next(0, 2);
                int flipY = random.Next(0, 2);

                // (-1) to the power flip gives the sign: flip 1 makes the offset negative.
                Vector2 strikePosition = new Vector2((int)Math.Pow(-1, flipX) * x + (int)_playerPosition.X, (int)Math.Pow(-1, flipY) * y + (int)_playerPosition.Y - 128);

                _lightningCoordinates.Add(strikePosition);
            }

            // The list was empty before this batch, so this is its last index, the first strike
            // Update pops.
            listIdx = strikeCount - 1;
        }
        private void CalculateHandPositionForMeleeAttack(Vector2 handPosition, Vector2 target)
        {
            // The velocity is one sixtieth of the full offset.
            HandVelocity = target / 60;

            // Each frame, add a little bit of the velocity. Once the rounded position is the same
            // as the target, stop the attack and move on
            if (new Vector2((int)Math.Round(handPosition.X), (int)Math.Round(handPosition.Y))
                == new Vector2((int)Math.Round(targetHandPos.X), (int)Math.Round(targetHandPos.Y)))
            {
                HandVelocity = Vector2.Zero;
                // Zeroing _target stops Update from calling this again until the next lunge.
                _target = Vector2.Zero;
            }
        }
        public virtual void CheckHit(Rectangle hand)
        {
            hitDetection.Hand = hand;
        }


        public void Update(GameTime gameTime)
        {

            // sets the current phase, which allows for the right phase mechanics to be implememnted
            healthManager = HealthManager.HealthInstance;
            CurrentPhase = healthManager.CurrentPhase;


            // Simple fail safe check to make sure movement happens
            int distance = CalculateDistanceBetweenStartAndEndCoordinates(_playerPosition, _handPosition);
            // Beyond 9600 units the hand is sent straight at the player, whatever attack is
            // running.
            if (distance > 9600)
            {
                _target = _playerPosition - _handPosition;
                targetHandPos = _playerPosition;
            }



            _timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // The hit box is 40 by 24, offset 18 right and 42 down from the hand's position.
            handHitbox = new Rectangle((int)_handPosition.X + 18, (int)_handPosition.Y + 42, 40, 24);


            CheckHit(handHitbox);
            // Runs before the positions are refreshed below, so lunges aim at last frame's player
            // position.
            HandBehavior(_timer, gameTime);

            // only move the hand while a melee attack target is set
            if (_target.X != 0 || _target.Y != 0)
                CalculateHandPositionForMeleeAttack(_handPosition, _target);

            handInstance = HandSprites.HandInstance;
            playerSprite = Sprite.Instance;

            _handPosition = handInstance.Position;
            _playerPosition = playerSprite.Position;


            if (_lightningCoordinates.Count != 0)
            {
                // After an idle spell the timer may already be past 1, so the first strike of a
                // new batch shows on the next frame, then one per second.
                _lightningTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Pulls the next coordinates from the list once per second
                if (_lightningTimer > 1)
                {
                    _lightningTimer = 0;
                    LightningPosition = _lightningCoordinates[listIdx];
                    _lightningCoordinates.RemoveAt(listIdx);
                    listIdx -= 1;
                }
            }
            else
            {
                // arbitrary cooldown just between lightning attacks
                _lightningTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // The timer keeps running from the last pop, so the final strike stays shown about
                // one more second before LightningPosition returns to zero.
                lightningCooldown = false;
                if (_lightningTimer > 1)
                    LightningPosition = Vector2.Zero;
            }

            // Keeps the laser active for 5 seconds
            if (IsLaserActive)
            {
                _laserTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;

                if(_laserTimer > 5)
                {
                    IsLaserActive = false;
                    _laserTimer = 0;
                }
            }
        }
    }
}
