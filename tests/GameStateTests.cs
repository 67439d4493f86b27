/*
 * Checks the game's states and screens on the shared game: the menu after start, the button
 * handlers invoked by reflection, Escape toggling the pause, a win or loss when a health reaches
 * 0, and the health bar widths. Handlers are called directly rather than through a mouse click,
 * and frames run through Step. The game outlives each test, so tests that need a fight call Fight
 * first, and some leave the game back in the menu.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Steampunk.Managers;
using Steampunk.Models;
using Steampunk.Sprites;
using Xunit;
using static Steampunk.Tests.GameFixture;

namespace Steampunk.Tests
{
    public class GameStateTests
    {
        [Fact]
        public void Start_LoadsEveryAssetAndOpensTheMenu()
        {
            var game = Current;

            Assert.Equal(Game1.GameStates.Menu, StateAfterStart);
            // 100 x 100 tiles of 32 px: 3200 / 2 + 32 / 2
            Assert.Equal(1616, game.MapWidth);
            Assert.Equal(1616, game.MapHeight);
            Assert.NotNull(SoundManager.ManagerInstance.WinSound);
        }

        [Fact]
        public void PlayButtonClick_ResetsTheFightAndShowsIt()
        {
            var game = Current;
            var health = HealthManager.HealthInstance;
            // Health, phase and positions are spoiled first, so the asserts show that the Play
            // handler resets them.
            health.BossHealth = 300;
            health.PlayerHealth = 2;
            health.CurrentPhase = HealthManager.Phase.Final;
            Sprite.Instance.Position = Vector2.Zero;
            BossSprites.BossInstance.Position = Vector2.Zero;

            Click("PlayButton_Click");

            Assert.Equal(Game1.GameStates.Play, game.CurrentState);
            Assert.Equal(2000, health.BossHealth);
            Assert.Equal(16, health.PlayerHealth);
            Assert.Equal(HealthManager.Phase.First, health.CurrentPhase);
            Assert.Equal(new Vector2(1616, 1616), Sprite.Instance.Position);
            // 50 px left of and 400 px above the 1616 map centre, the same spot the first phase
            // uses.
            Assert.Equal(new Vector2(1566, 1216), BossSprites.BossInstance.Position);

            // Drawn through the camera, which centres the arena on the screen.
            Step(0.016);
            // The frame is drawn to an off-screen target of screen size so its pixels can be read
            // back. The map renderer fills the map grey, so a non-grey pixel there shows something
            // drawn over the map.
            var screen = new RenderTarget2D(game.GraphicsDevice, game.ScreenWidth, game.ScreenHeight);
            game.GraphicsDevice.SetRenderTarget(screen);
            Invoke(game, "Draw", Time(0.016));
            game.GraphicsDevice.SetRenderTarget(null);
            var pixels = new Color[game.ScreenWidth * game.ScreenHeight];
            screen.GetData(pixels);
            Color At(int x, int y) => pixels[y * game.ScreenWidth + x];
            Assert.NotEqual(Color.Gray, At(1000, 300)); // boss, on the map
            Assert.NotEqual(Color.Gray, At(1030, 580)); // player
            // Exact colours at the bars' spots show each bar's filled part.
            Assert.Equal(new Color(200, 30, 30), At(800, 50)); // boss health
            Assert.Equal(new Color(40, 160, 230), At(400, 50)); // player health
        }

        [Fact]
        public void OptionsAndReturnButtonClicks_OpenOptionsAndGoBackToTheMenu()
        {
            var game = Current;
            Press();

            Click("OptionButton_Click");
            Assert.Equal(Game1.GameStates.Options, game.CurrentState);
            Step(0.016);
            // The options screen puts exactly one button in the menu list, and that button is
            // Return.
            var button = Assert.IsType<ButtonManager>(Assert.Single(Get<List<ButtonComponent>>(game, "_buttonComponentsForMenu")));
            Assert.Equal("Return", button.Text);

            Click("GoBackButton_Click");
            Assert.Equal(Game1.GameStates.Menu, game.CurrentState);
        }

        [Fact]
        public void ExitButtonClick_EndsTheGame()
        {
            var game = Current;
            var exiting = false;
            // Cancelled, so that the run's other tests keep their game.
            EventHandler<ExitingEventArgs> exit = (sender, args) => { exiting = true; args.Cancel = true; };
            game.Exiting += exit;
            try
            {
                Click("ExitButton_Click");
                game.RunOneFrame();
            }
            finally
            {
                game.Exiting -= exit;
            }
            Assert.True(exiting);
        }

        [Fact]
        public void EscapeKey_PausesAndResumes_AndPauseButtonClicksResumeOrLeave()
        {
            var game = Current;
            void Escape()
            {
                Press();
                Step(0.016);
                Press(Keys.Escape);
                Step(0.016);
            }
            Fight();
            try
            {
                Escape();
                Assert.Equal(Game1.GameStates.Pause, game.CurrentState);
                Step(0.016); // held down, the key does not toggle again
                Assert.Equal(Game1.GameStates.Pause, game.CurrentState);
                Escape();
                Assert.Equal(Game1.GameStates.Play, game.CurrentState);

                Escape();
                Click("ResumeButton_Click");
                Assert.Equal(Game1.GameStates.Play, game.CurrentState);
                Escape();
                Click("ToMenuButton_Click");
                Assert.Equal(Game1.GameStates.Menu, game.CurrentState);
                // Escape in the menu leaves the state unchanged.
                Escape();
                Assert.Equal(Game1.GameStates.Menu, game.CurrentState);
            }
            finally
            {
                Press();
            }
        }

        [Fact]
        public void BossHealthZero_WinsTheFight_AndMainMenuClickResetsBothHealths()
        {
            var game = Current;
            var health = HealthManager.HealthInstance;
            Fight();

            health.BossHealth = 0;
            Step(0.016);
            Assert.Equal(Game1.GameStates.Won, game.CurrentState);

            Click("ToMenuButtonAfterWinLoss_Click");
            Assert.Equal(Game1.GameStates.Menu, game.CurrentState);
            Assert.Equal(2000, health.BossHealth);
            Assert.Equal(16, health.PlayerHealth);
        }

        [Fact]
        public void PlayerHealthZero_LosesTheFight_EvenWhenTheBossFallsToo()
        {
            var game = Current;
            var health = HealthManager.HealthInstance;
            Fight();
            health.PlayerHealth = 0;
            Step(0.016);
            Assert.Equal(Game1.GameStates.Lost, game.CurrentState);

            Fight();
            health.PlayerHealth = 0;
            // With both healths at 0, the state is Lost, not Won.
            health.BossHealth = 0;
            Step(0.016);
            Assert.Equal(Game1.GameStates.Lost, game.CurrentState);
            // Returns to the menu, so later tests start from there.
            Click("ToMenuButtonAfterWinLoss_Click");
        }

        [Fact]
        public void HealthBars_ShowTheShareOfHealthLeft()
        {
            var game = Current;
            var health = HealthManager.HealthInstance;
            Fight();

            // 500 of 2000 and 4 of 16 are each a quarter.
            health.BossHealth = 500;
            health.PlayerHealth = 4;
            Step(0.016);

            // A quarter of the 400 px and the 200 px bar.
            Assert.Equal(100, Get<Rectangle>(game, "bossHPLeft").Width);
            Assert.Equal(50, Get<Rectangle>(game, "playerHPLeft").Width);
        }
    }
}
