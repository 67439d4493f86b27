/*
 * Tracks player and boss health through one lazily created shared instance, and each Update call
 * settles the game outcome and the boss phase. Update fetches the sound manager and boss sprite
 * instances, switches the game state to Lost or Won once a health value reaches zero, then turns
 * both health values into fractions and maps the boss fraction to a Phase and a BossPosition
 * index.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Steampunk.Sprites;
using Steampunk.Models;

namespace Steampunk.Managers
{
    public class HealthManager
    {
        protected Game1 gameInstance;
        protected SoundManager soundManager;
        BossSprites bossInstance;

        private static HealthManager healthManager = null;

        public static HealthManager HealthInstance
        {
            get
            {
                if (healthManager == null)
                    healthManager = new HealthManager();
                return healthManager;
            }
        }

        //Enum is used to change landscape according to these phases
        public enum Phase { First, Second, Third, Final }

        public int PlayerHealth { get; set; }
        public float BossHealth { get; set; }

        public float BossHealthPercentage { get; private set; }
        public float PlayerHealthPercentage { get; private set; }

        public Phase CurrentPhase { get; set; }
        public int BossPosition { get; private set; }

        public HealthManager()
        {
            // Game1.GameInstance is captured only here and never refreshed, so it must already be
            // set when HealthInstance is first read.
            gameInstance = Game1.GameInstance;
            CurrentPhase = Phase.First;
        }

        public virtual void Update()
        {
            soundManager = SoundManager.ManagerInstance;
            bossInstance = BossSprites.BossInstance;
            Console.WriteLine(CurrentPhase);
            // Player loss is checked first, so if both health values reach zero in the same call
            // the state becomes Lost.
            if (PlayerHealth <= 0)//Game over if player health is 0
            {
                MediaPlayer.Stop();
                // The sound plays only on the call that changes the state, not on every later
                // frame that repeats the check.
                if (gameInstance.CurrentState != Game1.GameStates.Lost)
                    soundManager.LossSound.Play();

                gameInstance.CurrentState = Game1.GameStates.Lost;
            }
            else if (BossHealth <= 0)//Game won if boss health is 0
            {
                MediaPlayer.Stop();
                if (gameInstance.CurrentState != Game1.GameStates.Won)
                    soundManager.WinSound.Play();

                gameInstance.CurrentState = Game1.GameStates.Won;
            }

            //Calculate the percentage
            BossHealthPercentage = BossHealth / 2000;
            // The 16f divisor keeps the division in floating point; a PlayerHealth of 8 gives 0.5.
            PlayerHealthPercentage = PlayerHealth / 16f;

            //Change phase according to boss health percentage
            if (BossHealthPercentage <= 0.25)//If health <= 25%
            {
                // Thresholds are tested from lowest up: BossHealth 900 gives 0.45, so Third and
                // BossPosition 2; exactly 1500 gives 0.75, so Second.
                CurrentPhase = Phase.Final;
                BossPosition = 3;
            }
            else if (BossHealthPercentage <= 0.5)//If health <= 50%
            {
                CurrentPhase = Phase.Third;
                BossPosition = 2;
            }
            else if (BossHealthPercentage <= 0.75)//If health <= 75%
            {
                CurrentPhase = Phase.Second;
                BossPosition = 1;
            }
            else//health > 75%
            {
                CurrentPhase = Phase.First;
                BossPosition = 0;
            }
        }
    }
}
