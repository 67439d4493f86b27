/*
 * Tests the boss fight on the shared game from GameFixture. Most tests start a new fight with
 * Fight, then drive the game's singletons (Sprite.Instance, HitDetection.HitInstance,
 * HealthManager.HealthInstance, BossMechanics.Instance) either with whole Step frames or by
 * updating one object with its own GameTime, and read private timers, queues and flags through
 * Get. Keys are held with Press and the mouse is driven through xdotool on the X display, so tests
 * release both in finally blocks; otherwise the held input would carry into later tests on the
 * same game. The singletons outlive each test, so several tests first run frames until hit
 * windows, recoils or queued strikes left over from earlier tests run out.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Steampunk.Behaviour;
using Steampunk.Managers;
using Steampunk.Models;
using Steampunk.Sprites;
using Xunit;
using static Steampunk.Tests.GameFixture;

namespace Steampunk.Tests
{
    public class FightTests
    {
        [Fact]
        public void AttackOnTheBoss_Costs100OncePerHitWindow_BlinksAndGivesTheDashBack()
        {
            Fight();
            var hits = HitDetection.HitInstance;
            var health = HealthManager.HealthInstance;
            // With the attack box cleared, five 0.25 s frames (1.25 s) let an earlier hit window
            // close. HasDash is then cleared so the next assertion shows that this hit gives the
            // dash back.
            hits.Attack = Rectangle.Empty;
            for (var i = 0; i < 5; i++)
                Step(0.25); // an earlier hit window closes
            hits.HasDash = false;

            // A box on the boss's hitbox costs 100 of the 2000 health in its first frame. The
            // blink flag bossHit is read one frame after that.
            hits.Attack = hits.BossHitBoxForPlayerAttack;
            Step(0.016);
            Assert.Equal(1900, health.BossHealth);
            Assert.True(hits.HasDash);
            Step(0.016);
            Assert.True(Get<bool>(BossSprites.BossInstance, "bossHit"));

            // About 1.02 s of frames pass after the hit with the box still on the boss, and health
            // stays 1900. The very next 0.016 s frame costs another 100.
            hits.Attack = hits.BossHitBoxForPlayerAttack;
            for (var i = 0; i < 3; i++)
                Step(0.25);
            hits.Attack = hits.BossHitBoxForPlayerAttack;
            Step(0.25); // the window closes after this frame's check
            Assert.Equal(1900, health.BossHealth);
            hits.Attack = hits.BossHitBoxForPlayerAttack;
            Step(0.016);
            Assert.Equal(1800, health.BossHealth);
        }

        [Fact]
        public void HandLightningActiveLaserOrBossOnThePlayer_CostOneHealth_NotAgainDuringRecoil()
        {
            Fight();
            var player = Sprite.Instance;
            var hits = HitDetection.HitInstance;
            var health = HealthManager.HealthInstance;
            // The third laser in the game's _lasers list. Its laserHitbox is the box that the
            // laser case below sets.
            var laser = Get<List<LaserSprites>>(Current, "_lasers")[2];
            var laserBox = Get<Rectangle>(laser, "laserHitbox");
            // Each case places the player and sets one source of damage. The sources are a hand
            // check through BossMechanics.CheckHit with the player's own box, a lightning box,
            // that laser's box with the laser flagged active, or the boss box. The laser case puts
            // the player 400 px right of and 20 px above the laser sprite.
            var cases = new (Vector2 spot, Action<Rectangle> hit)[]
            {
                (player.Position, box => BossMechanics.Instance.CheckHit(box)),
                (player.Position, box => hits.Lightning = box),
                (laser.Position + new Vector2(400, -20), box => { hits.Laser = laserBox; hits.IsLaserActive = true; }),
                (player.Position, box => hits.Boss = box)
            };
            foreach (var (spot, hit) in cases)
            {
                // Every source is cleared first, so the only damage in a case is the one that case
                // sets.
                hits.Hand = hits.Lightning = hits.Boss = Rectangle.Empty;
                hits.IsLaserActive = false;
                player.Position = spot;
                // 1.5 s of updates with nothing on the player let a recoil from the previous case
                // end before health is read.
                for (var i = 0; i < 3; i++)
                    player.Update(Time(0.5), null); // an earlier recoil ends
                var before = health.PlayerHealth;

                // The box is captured once, so the second hit reuses the same box.
                var box = hits.Player;
                hit(box);
                player.Update(Time(0.016), null);
                Assert.Equal(before - 1, health.PlayerHealth);
                // The same hit again, followed by 0.5 s of update, costs nothing, because the
                // player is still recoiling from the first hit.
                hit(box);
                player.Update(Time(0.5), null);
                Assert.Equal(before - 1, health.PlayerHealth);
            }
            // Leaves the laser off for the tests that follow.
            hits.IsLaserActive = false;
        }

        // The player alone, as Game1 updates it, with nothing of the boss's on it and an earlier
        // recoil or dash over.
        private static Sprite QuietPlayer()
        {
            Fight();
            Step(0.016); // the camera offset that the player reads settles
            var hits = HitDetection.HitInstance;
            hits.Hand = hits.Lightning = hits.Boss = Rectangle.Empty;
            hits.IsLaserActive = false;
            var player = Sprite.Instance;
            // Twelve 0.25 s player-only updates (3 s) let any recoil or dash end. Game1.Update is
            // not run here, so the boss and its attacks do not advance.
            for (var i = 0; i < 12; i++)
                player.Update(Time(0.25), null);
            return player;
        }

        /// <summary>
        /// Holds exactly the given keys, or none if no keys are given, runs one 0.016 s player
        /// update and returns how far the player moved. The keys stay held until the next Press.
        /// </summary>
        private static Vector2 Move(Sprite player, params Keys[] keys)
        {
            Press(keys);
            var before = player.Position;
            player.Update(Time(0.016), null);
            return player.Position - before;
        }

        [Fact]
        public void Keys_MoveThePlayerTwoPixels_NotPastTheArenaBounds_AndItFacesTheCursor()
        {
            var game = Current;
            var player = QuietPlayer();
            var start = player.Position;
            // The walkable box around the map centre runs from 395 px left and 400 px up of it to
            // 343 px right and 275 px down. With the centre at 1616, that is from (1221, 1216) to
            // (1959, 1891).
            var topLeft = new Vector2(game.MapWidth - 395, game.MapHeight - 400);
            var bottomRight = new Vector2(game.MapWidth + 343, game.MapHeight + 275);
            // Each key moves the player 2 px in one frame. From one pixel past the matching bound,
            // the same key does not move it at all.
            var cases = new (Keys key, Vector2 step, Vector2 pastBound)[]
            {
                (Keys.W, new Vector2(0, -2), new Vector2(start.X, topLeft.Y - 1)),
                (Keys.A, new Vector2(-2, 0), new Vector2(topLeft.X - 1, start.Y)),
                (Keys.S, new Vector2(0, 2), new Vector2(start.X, bottomRight.Y + 1)),
                (Keys.D, new Vector2(2, 0), new Vector2(bottomRight.X + 1, start.Y))
            };
            try
            {
                foreach (var (key, step, pastBound) in cases)
                {
                    player.Position = start;
                    Assert.Equal(step, Move(player, key));
                    player.Position = pastBound;
                    Assert.Equal(Vector2.Zero, Move(player, key));
                }

                // The animation table and the manager's _animation are read by reflection, so
                // Assert.Same can compare the exact Animation objects.
                var animations = Get<Dictionary<string, Animation>>(player, "_animations");
                Animation Playing() => Get<Animation>(Get<AnimationManager>(player, "_animationManager"), "_animation");
                void Aim(int x)
                {
                    Xdotool($"mousemove {x} 500");
                    Xdotool("mousedown 1"); // the pointer's position reaches the game with a press
                    Xdotool("mouseup 1");
                }
                player.Position = start;
                // With the cursor at the left edge and A held, WalkLeft plays. With the cursor at
                // x 1979 and no key held, IdleRight plays.
                Aim(0);
                Move(player, Keys.A);
                Assert.Same(animations["WalkLeft"], Playing());
                Aim(1979);
                Move(player);
                Assert.Same(animations["IdleRight"], Playing());
            }
            finally
            {
                // Releases every key, even after a failed assertion.
                Press();
            }
        }

        [Fact]
        public void Dash_LengthensTheNextSteps_AndComesBackOnlyAfterAClickLandsOnTheBoss()
        {
            var player = QuietPlayer();
            var hits = HitDetection.HitInstance;
            // Takes one plain step and one step with Shift, then counts the steps longer than 2 px
            // until the first normal step, which must be exactly 2 px. Returns whether Shift gave
            // any longer steps.
            bool Dashes()
            {
                Move(player, Keys.D);
                Move(player, Keys.D, Keys.LeftShift);
                var longer = 0;
                while (Move(player, Keys.D).X > 2)
                    longer++;
                Assert.Equal(2, Move(player, Keys.D).X);
                return longer > 0;
            }
            // One player update runs with the button down and one with it up, so both edges of the
            // click pass through the player.
            void Click()
            {
                Xdotool("mousedown 1");
                Move(player);
                Xdotool("mouseup 1");
                Move(player);
            }
            try
            {
                Dashes(); // a dash left from earlier is used up
                hits.HasDash = false;
                Click();
                Assert.False(Dashes()); // no click has landed on the boss

                hits.HasDash = true; // a click landed on the boss
                Click();
                Assert.True(Dashes());
                // The dash is spent by one use, so a second Shift step right after gives no longer
                // steps.
                Assert.False(Dashes());
            }
            finally
            {
                // Releases the mouse and keys whatever the outcome.
                Xdotool("mouseup 1");
                Press();
            }
        }

        [Fact]
        public void HandLunge_AfterThreeSeconds_AimsPastThePlayerAndMovesTowardIt()
        {
            Fight();
            var boss = BossMechanics.Instance;
            var hand = HandSprites.HandInstance;
            // The hand's start is 100 px left of and 270 px above the map centre.
            var from = new Vector2(Current.MapWidth - 100, Current.MapHeight - 270);
            var player = Sprite.Instance.Position;
            // Holds the hand at its start and updates it in 0.1 s frames until the boss's _timer
            // reads exactly 0. The test takes that as the start of a new turn. Needing 40 or more
            // frames fails the test, and the frame count is returned.
            int NextTurn()
            {
                var frames = 0;
                do
                {
                    Assert.True(frames++ < 40);
                    hand.Position = from; // held at its start until the boss's next turn
                    hand.Update(Time(0.1), null);
                } while (Get<float>(boss, "_timer") != 0f);
                return frames;
            }
            NextTurn();
            Assert.InRange(NextTurn(), 30, 31); // the first frame past 3 s

            // The target lies on the line from the hand through the player, beyond the player.
            var target = Get<Vector2>(boss, "targetHandPos");
            // reach compares the target's distance with the player's along the hand's line. For
            // example, a player 400 px away and a target 1200 px away give 3. The point that far
            // along the line through the player must lie within 1 px of the target.
            var reach = Vector2.Distance(from, target) / Vector2.Distance(from, player);
            Assert.True(reach > 1);
            Assert.InRange(Vector2.Distance(from + (player - from) * reach, target), 0, 1);

            Assert.InRange(Vector2.Distance(from, target), 1200, 3600); // pushed out to at least 1200

            // Ten 0.016 s frames into the lunge must bring the hand nearer the player.
            var distance = Vector2.Distance(hand.Position, player);
            for (var i = 0; i < 10; i++)
                hand.Update(Time(0.016), null);
            Assert.True(Vector2.Distance(hand.Position, player) < distance);

            // A player on the hand's row: the hand lunges straight along it.
            Sprite.Instance.Position = from - new Vector2(300, 0);
            NextTurn();
            for (var i = 0; i < 10; i++)
                hand.Update(Time(0.016), null);
            // On the player's row, the Y never changes, and ten frames carry the hand more than
            // 100 px left.
            Assert.Equal(from.Y, hand.Position.Y);
            Assert.True(hand.Position.X < from.X - 100);

            // A player a few pixels off: the pushed target overshoots 3600, so the hand goes to
            // the player instead and stops there.
            Sprite.Instance.Position = from + new Vector2(3, 1.5f);
            NextTurn();
            // Seventy 0.016 s frames, about 1.1 s, give the hand time to cover the roughly 3.35 px
            // to the player.
            for (var i = 0; i < 70; i++)
                hand.Update(Time(0.016), null);
            Assert.InRange(Vector2.Distance(hand.Position, Sprite.Instance.Position), 0, 1);

            // A player right on the hand: nothing to lunge at, and the turn still ends.
            Sprite.Instance.Position = from;
            // NextTurn runs on a pool thread with a 10 s limit, so a turn that never ends fails
            // the test instead of hanging it.
            Assert.True(Task.Run(NextTurn).Wait(TimeSpan.FromSeconds(10)));
            // With nothing to lunge at, the target stays at the hand's start.
            Assert.Equal(from, Get<Vector2>(boss, "targetHandPos"));
        }

        [Fact]
        public void Click_PutsTheAttackBox30PxFromThePlayerTowardTheCursor()
        {
            var game = Current;
            var player = QuietPlayer();
            var hits = HitDetection.HitInstance;
            // xdotool places the pointer in desktop coordinates, so the window's corner is added
            // to window positions.
            var window = game.Window.ClientBounds.Location.ToVector2();
            var directions = new[] { new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, -1), new Vector2(0, 1) };
            try
            {
                foreach (var direction in directions)
                {
                    var centre = player.Position + new Vector2(player.FrameWidthCenter);
                    // The cursor is set 400 px from the player's centre toward the given
                    // direction. Subtracting CamOffset turns the world point into a window point,
                    // and adding the window corner turns it into a desktop point.
                    var cursor = centre + direction * 400 - game.CamOffset + window;
                    Xdotool($"mousemove {(int)cursor.X} {(int)cursor.Y}");
                    Xdotool("mousedown 1");
                    hits.IsBossHit = false;
                    Step(0.016);
                    Xdotool("mouseup 1");

                    // CursorManager measures the angle from a point 56 px off the player's centre,
                    // so the box lands a few pixels off the exact line to the cursor.
                    centre = player.Position + new Vector2(player.FrameWidthCenter);
                    Assert.InRange(Vector2.Distance(centre + direction * 30, hits.Attack.Center.ToVector2()), 0, 6);
                    // One frame runs with the button up, so the next direction starts from a fresh
                    // press.
                    Step(0.016);
                }
                // The swing is kept for Draw, which may skip updates, until Draw has shown it.
                Assert.True(Get<bool>(Get<List<PlayerAttackSprites>>(game, "_pAttack")[0], "didAttack"));
            }
            finally
            {
                Xdotool("mouseup 1");
            }
        }

        [Fact]
        public void HitRules_AnInactiveLaserIsHarmless_AndOverlapsCostOneHealthPerCheck()
        {
            Fight();
            var hits = HitDetection.HitInstance;
            var health = HealthManager.HealthInstance;
            // A 40 px box at (100, 100), used for the player and for every source that is meant to
            // overlap it.
            var box = new Rectangle(100, 100, 40, 40);
            hits.Player = box;
            hits.Hand = hits.Lightning = hits.Boss = Rectangle.Empty;
            hits.Laser = box;
            hits.IsLaserActive = false;
            var before = health.PlayerHealth;

            // Only the laser overlaps, and it is inactive, so there is no hit.
            Assert.False(hits.IsHit());
            hits.Hand = hits.Lightning = hits.Boss = box;
            // All three sources overlap at once, yet one check costs one health, not three.
            Assert.True(hits.IsHit());
            Assert.Equal(before - 1, health.PlayerHealth);
            hits.Hand = hits.Lightning = hits.Boss = Rectangle.Empty;

            // Only the boxes the lasers set since the last check count.
            hits.IsLaserActive = true;
            hits.Laser = box;
            Assert.True(hits.IsHit());
            // Moved to x 300, the laser box no longer overlaps the player's span of 100 to 140.
            hits.Laser = new Rectangle(300, 100, 40, 40);
            Assert.False(hits.IsHit());
            hits.IsLaserActive = false;

            // A hand on the player hits before any laser box was ever set.
            var fresh = new HitDetection { Player = box, Hand = box };
            Assert.True(fresh.IsHit());
        }

        [Fact]
        public void BossHealthFalling_ChangesPhaseAndSpot_AtThreeQuartersHalfAndAQuarter()
        {
            Fight();
            var game = Current;
            var health = HealthManager.HealthInstance;
            int width = game.MapWidth, height = game.MapHeight;
            // 1501 stays in the first phase. 1500, 1000 and 500 are exactly three quarters, half
            // and a quarter of 2000. Each one switches the phase and moves the boss to that
            // phase's spot relative to the map centre.
            var cases = new (float bossHealth, HealthManager.Phase phase, Vector2 spot)[]
            {
                (1501, HealthManager.Phase.First, new Vector2(width - 50, height - 400)),
                (1500, HealthManager.Phase.Second, new Vector2(width - 50, height)),
                (1000, HealthManager.Phase.Third, new Vector2(width - 300, height - 200)),
                (500, HealthManager.Phase.Final, new Vector2(width + 200, height - 200))
            };
            foreach (var (bossHealth, phase, spot) in cases)
            {
                health.BossHealth = bossHealth;
                // One frame lets the game apply the new health.
                Step(0.016);
                Assert.Equal(phase, health.CurrentPhase);
                Assert.Equal(spot, BossSprites.BossInstance.Position);
            }
        }

        [Fact]
        public void BossAttacks_LightningInSecondAndFinal_LaserFromThirdOn()
        {
            Fight();
            var boss = BossMechanics.Instance;
            var health = HealthManager.HealthInstance;
            (bool lightning, bool laser) Watch(float bossHealth, double seconds)
            {
                health.BossHealth = bossHealth;
                health.Update();
                bool lightning = false, laser = false;
                for (double t = 0; t < seconds; t += 0.25)
                {
                    boss.Update(Time(0.25));
                    lightning |= boss.LightningPosition != Vector2.Zero;
                    laser |= boss.IsLaserActive;
                }
                return (lightning, laser);
            }

            Watch(2000, 15); // strikes queued earlier run out
            boss.IsLaserActive = false;
            Assert.Equal((false, false), Watch(2000, 80));
            Assert.Equal((true, false), Watch(1500, 80));
            // A short run at 1000 lets strikes queued in the second phase run out before the third
            // phase is watched.
            Watch(1000, 15);
            Assert.Equal((false, true), Watch(1000, 80));
            Assert.Equal((true, true), Watch(500, 200));

            // Full health and no laser again for later tests.
            Watch(2000, 15);
            boss.IsLaserActive = false;
        }

        [Fact]
        public void ActiveLaser_DamagesOnlyAfterThreeSeconds_AndTurnsOffAfterFive()
        {
            Fight(); // in the first phase the boss starts no laser itself
            var boss = BossMechanics.Instance;
            var hits = HitDetection.HitInstance;
            var laser = Get<List<LaserSprites>>(Current, "_lasers")[0];
            boss.IsLaserActive = true;
            while (boss.IsLaserActive)
                boss.Update(Time(0.25)); // a running laser ends and its timer starts again from 0
            laser.Update(Time(0.25), null);

            boss.IsLaserActive = true;
            // The damage flag reaches the hit check one frame after the timer passes 3 s.
            for (var i = 0; i < 13; i++)
            {
                laser.Update(Time(0.25), null);
                Assert.False(hits.IsLaserActive);
            }
            laser.Update(Time(0.25), null);
            Assert.True(hits.IsLaserActive);

            // Twenty boss frames make exactly 5 s and the laser is still active. The twenty-first
            // frame, at 5.25 s, turns it off.
            for (var i = 0; i < 20; i++)
                boss.Update(Time(0.25));
            Assert.True(boss.IsLaserActive);
            boss.Update(Time(0.25));
            Assert.False(boss.IsLaserActive);
            // Two laser updates carry the off state through to the hit check.
            laser.Update(Time(0.25), null);
            laser.Update(Time(0.25), null);
            Assert.False(hits.IsLaserActive);
        }

        [Fact]
        public void LightningAttack_QueuesFiveToTenStrikesAroundThePlayer_ReleasedOneASecond()
        {
            Fight();
            var boss = BossMechanics.Instance;
            var health = HealthManager.HealthInstance;
            var queue = Get<List<Vector2>>(boss, "_lightningCoordinates");
            for (var i = 0; i < 60; i++)
                boss.Update(Time(0.25)); // strikes queued earlier run out
            // 1500 puts the boss in its second phase, where lightning is used.
            health.BossHealth = 1500;
            health.Update();
            boss.Update(Time(0.016));
            // Called with 3.2 until a turn happens to queue strikes.
            while (queue.Count == 0)
                boss.HandBehavior(3.2f, Time(0)); // one of the boss's attack turns
            // Full health again, so no new attack refills the queue while it is watched.
            health.BossHealth = 2000;
            health.Update();

            var player = Sprite.Instance.Position;
            // Each strike lies on a 64 px grid within two steps of a point 128 px above the
            // player. For example, a player at (1616, 1616) allows X and Y from 1488 to 1744 for X
            // and 1360 to 1616 for Y.
            var offsets = new float[] { -128, -64, 0, 64, 128 };
            Assert.InRange(queue.Count, 5, 10);
            foreach (var strike in queue)
            {
                Assert.Contains(strike.X - player.X, offsets);
                Assert.Contains(strike.Y - (player.Y - 128), offsets);
            }

            // Strikes leave from the end of the queue, so the release order is the queue reversed.
            var expected = new List<Vector2>(queue);
            expected.Reverse();
            var released = new List<Vector2>();
            var framesSinceRelease = 0;
            while (queue.Count > 0)
            {
                var count = queue.Count;
                boss.Update(Time(0.25));
                framesSinceRelease++;
                if (queue.Count == count)
                    continue;
                if (released.Count > 0)
                    Assert.Equal(5, framesSinceRelease); // 1.25 s: the first frame past a second
                released.Add(boss.LightningPosition);
                framesSinceRelease = 0;
            }
            Assert.Equal(expected, released);
        }

        [Fact]
        public void LightningStrike_IsHarmfulOnlyOnItsLastFrame()
        {
            Fight();
            var hits = HitDetection.HitInstance;
            var strike = Get<List<LightningSprites>>(Current, "_lightning")[0];
            BossMechanics.Instance.LightningPosition = new Vector2(1500, 1500);
            strike.Update(Time(0.11), null); // the strike moves to its spot

            var harmful = false;
            // Eight 0.11 s frames cover the strike's animation. On the last frame the lightning
            // box is 44 × 14 at (1510, 1669), 10 px right of and 169 px below the spot; on every
            // other frame it is empty.
            for (var frame = 0; frame < 8; frame++)
            {
                strike.Update(Time(0.11), null);
                harmful |= strike.IsLastFrame;
                Assert.Equal(strike.IsLastFrame ? new Rectangle(1510, 1669, 44, 14) : Rectangle.Empty, hits.Lightning);
            }
            Assert.True(harmful);
        }

        [Fact]
        public void Animation_AdvancesAtFrameSpeed_WrapsAndKeepsRunningWhenPlayedAgain()
        {
            var texture = Current.Content.Load<Texture2D>("Player/shroomboy_walk_right");
            var walk = new Animation(texture, 4);
            var idle = new Animation(texture, 4) { CurrentFrame = 2 };
            var animation = new AnimationManager(walk);

            // 0.05 s is not enough to advance a frame, but 0.11 s in total is.
            animation.Update(Time(0.05));
            Assert.Equal(0, walk.CurrentFrame);
            animation.Update(Time(0.06));
            Assert.Equal(1, walk.CurrentFrame);
            animation.Update(Time(0.11));
            animation.Update(Time(0.11));
            Assert.Equal(3, walk.CurrentFrame);
            Assert.True(animation.IsLastFrame);

            // Playing the animation that is already playing keeps its frame at 3.
            animation.Play(walk);
            Assert.Equal(3, walk.CurrentFrame);
            animation.Update(Time(0.11));
            Assert.Equal(0, walk.CurrentFrame);
            Assert.False(animation.IsLastFrame);

            // Switching animations restarts the new one at frame 0, though it was set to 2.
            animation.Play(idle);
            Assert.Equal(0, idle.CurrentFrame);
        }

        [Fact]
        public void Button_FiresOnceOnThePressInsideIt_WithTheCameraOffsetOutsideTheMenus()
        {
            Fight();
            var game = Current;
            Step(0.016);
            var offset = game.CamOffset;
            Assert.NotEqual(Vector2.Zero, offset);
            var texture = game.Content.Load<Texture2D>("Assets/button");
            var font = game.Content.Load<SpriteFont>("Assets/commonFont_24px");
            // The first two lie under the mouse, in the world and on the screen; the third does not.
            var buttons = new[]
            {
                (button: new ButtonManager(texture, font) { Position = offset + new Vector2(100, 100) }, mainMenu: false),
                (button: new ButtonManager(texture, font) { Position = new Vector2(100, 100) }, mainMenu: true),
                (button: new ButtonManager(texture, font) { Position = offset + new Vector2(100, 100) }, mainMenu: true)
            };
            var clicks = new int[3];
            for (var i = 0; i < 3; i++)
            {
                // The for loop shares one variable across iterations, so each handler captures its
                // own copy to count only its own button.
                var index = i;
                buttons[i].button.Click += (sender, args) => clicks[index]++;
            }
            void Update()
            {
                foreach (var (button, mainMenu) in buttons)
                    button.Update(Time(0.016), mainMenu);
            }

            Xdotool("mousemove 120 120");
            try
            {
                Update();
                Xdotool("mousedown 1");
                // The press fires each button once on the frame it begins. Holding it a second
                // frame adds nothing.
                Update();
                Update(); // held down
                Assert.Equal(new[] { 1, 1, 0 }, clicks);
                Xdotool("mouseup 1");
                // A release and then a new press fire the buttons again.
                Update();
                Xdotool("mousedown 1");
                Update();
                Assert.Equal(new[] { 2, 2, 0 }, clicks);
            }
            finally
            {
                Xdotool("mouseup 1");
            }
        }
    }
}
