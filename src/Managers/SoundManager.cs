/*
 * Holds the game's songs and sound effects in one lazily created shared instance, so callers such
 * as HitDetection reach the same clips through ManagerInstance. The properties stay null until
 * something assigns them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace Steampunk.Managers
{
    public class SoundManager
    {
        public Song BattleTheme { get; set; }
        public Song MenuTheme { get; set; }
        public SoundEffect WinSound { get; set; }
        public SoundEffect LossSound { get; set; }
        public SoundEffect AttackSound { get; set; }
        public SoundEffect PlayerHitSound { get; set; }
        public SoundEffect BossHitSound { get; set; }

        private static SoundManager managerInstance = null;
        public static SoundManager ManagerInstance
        {
            get
            {
                if (managerInstance == null)
                    managerInstance = new SoundManager();
                return managerInstance;
            }
        }
    }
}
