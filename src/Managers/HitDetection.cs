using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Steampunk.Behaviour;
using Steampunk.Sprites;

namespace Steampunk.Managers
{
    /// <summary>
    /// Hit boxes and hit checks between the player, the boss and the boss's attacks.
    /// </summary>
    public class HitDetection
    {
        /// <summary>
        /// Looked up from SoundManager.ManagerInstance each time a sound is about to play.
        /// </summary>
        protected  SoundManager soundManager;
        protected HealthManager healthManager;

        /// <summary>
        /// Seconds since the boss was last hit. Once it passes one second, IsBossHit clears and the
        /// boss can be hit again.
        /// </summary>
        private float bossHitTimer = 0;
        private Rectangle laser;
        private List<Rectangle> laserList = new List<Rectangle>();
        private bool isHit;

        /// <summary>
        /// For normal attacks
        /// </summary>
        private static HitDetection hitDetection = null;
        /// <summary>
        /// Created on first access and shared from then on. It is a separate object from
        /// HitInstanceForLasers.
        /// </summary>
        public static HitDetection HitInstance
        {
            get
            {
                if (hitDetection == null)
                    hitDetection = new HitDetection();
                return hitDetection;
            }
        }

        /// <summary>
        /// For laser attacks
        /// </summary>
        private static HitDetection hitDetectionForLasers = null;
        /// <summary>
        /// A second shared instance, so its hit boxes and laser list stay apart from HitInstance.
        /// </summary>
        public static HitDetection HitInstanceForLasers
        {
            get
            {
                if (hitDetectionForLasers == null)
                    hitDetectionForLasers = new HitDetection();
                return hitDetectionForLasers;
            }
        }

        public Rectangle Player { get; set; }
        public Rectangle Hand { get; set; }
        public Rectangle Lightning { get; set; }
        // every laser hit box that is set is also kept in the list
        public Rectangle Laser
        {
            get { return laser; }
            set
            {
                // Every assignment appends, including repeats of the same box. IsHit tests every
                // entry, then empties the list, which the lasers fill again each frame.
                laser = value;
                laserList.Add(laser);
            }
        }
        public Rectangle Boss { get; set; }
        public Rectangle Attack { get; set; }
        public Rectangle BossHitBoxForPlayerAttack { get; set; }
        public bool IsLaserActive { get; set; }
        public bool IsBossHit { get; set; }
        public bool HasDash { get; set; }

        public  virtual bool IsHit()
        {
            // The checks run once per stored laser box. With no box stored, one empty box stands
            // in, so hand, lightning and body are still tested.
            foreach (Rectangle l in laserList.DefaultIfEmpty())
            {
                if (Player.Intersects(Hand) || Player.Intersects(Lightning) || (IsLaserActive && Player.Intersects(l)) || Player.Intersects(Boss))
                {
                    soundManager = SoundManager.ManagerInstance;
                    soundManager.PlayerHitSound.Play();

                    isHit = true;

                    healthManager = HealthManager.HealthInstance;
                    healthManager.PlayerHealth--;
                    // Leaving the loop means one call costs at most one health point, however many
                    // boxes overlap.
                    break;
                }
                else
                    isHit = false;
            }
            laserList.Clear();

            return isHit;
        }

        public virtual void Update(GameTime gameTime)
        {
            
            if (IsBossHit)
            {
                bossHitTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // While the boss is in its hit window, the attack box is zeroed so the same swing
                // cannot count again.
                Attack = new Rectangle(0,0,0,0);
            }
            if(bossHitTimer > 1)
            {
                bossHitTimer = 0;
                IsBossHit = false;
            }


            healthManager = HealthManager.HealthInstance;

            // Each landed attack costs the boss 100 health, at most once per window of just over
            // one second.
            if (Attack.Intersects(BossHitBoxForPlayerAttack) && !IsBossHit)
            {
                HasDash = true;
                soundManager = SoundManager.ManagerInstance;
                soundManager.BossHitSound.Play();
                IsBossHit = true;
                bossHitTimer = 0;
                healthManager.BossHealth -= 100;
            }
        }
    }
}
