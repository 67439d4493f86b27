/*
 * Runs a boss-fight game as a state machine over GameStates: Update calls the UpdateFor method for
 * CurrentState and Draw calls the matching DrawFor method. Button click handlers and the
 * Escape/Back toggle are the only code here that changes CurrentState. Initialize sets the
 * back-buffer size, the tiled map and a camera. LoadContent loads fonts, textures and sounds into
 * the CursorManager and SoundManager singletons and builds the sprite lists. Each UpdateFor method
 * fills the positions, health-bar crop rectangles and button lists that the DrawFor method of the
 * same state reads, so a state's draw depends on its update having run first.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MonoGame.Extended;
using MonoGame.Extended.Tiled;
using MonoGame.Extended.Tiled.Graphics;
using MonoGame.Extended.ViewportAdapters;
using Steampunk.Managers;
using Steampunk.Models;
using Steampunk.Sprites;
using Animation = Steampunk.Models.Animation;

namespace Steampunk
{
    /// <summary>
    /// Keeps a static reference to its own instance, set in the constructor, so other classes can
    /// reach the running game through GameInstance.
    /// </summary>
    public class Game1 : Game
    {
        private GraphicsDeviceManager graphics;
        /// <summary>
        /// Backing field for GameInstance; it stays null until the constructor runs.
        /// </summary>
        private static Game1 gameInstance = null;
        private SpriteBatch spriteBatch;
        private HitDetection _hitDetection;
        private CursorManager _cursorManager;
        private HealthManager _healthManager;
        private SoundManager _soundManager;
        
        /// <summary>
        /// Reloaded from BossSprites.BossInstance each time it is used, not from the bossSprites
        /// list.
        /// </summary>
        private BossSprites _bossSprites;
        
        
        

        private List<Sprite> _sprites;
        private List<BossSprites> bossSprites;
        private List<HandSprites> _handSprites;
        private List<LightningSprites> _lightning;
        private List<LaserSprites> _lasers;
        private List<PlayerAttackSprites> _pAttack;
        private List<ButtonComponent> _buttonComponents;
        private List<ButtonComponent> _buttonComponentsForMenu;

        /// <summary>
        /// These two dictionaries are kept as fields, while the other animation dictionaries live
        /// only as locals inside LoadContent.
        /// </summary>
        private Dictionary<string, Animation> lightningAnimations;
        private Dictionary<string, Animation> playerAttackAnimations;
        
        private TiledMap map;
        private TiledMapRenderer mapRenderer;
        /// <summary>
        /// Not the map's full size: Initialize sets it to half the map's pixel width plus half a
        /// tile, and it serves as the stage centre for spawning, the camera and the HUD.
        /// </summary>
        private int mapWidth;
        private int mapHeight;

        private Vector2 buttonPositionForResumeButton;
        private Vector2 buttonPositionForMainMenuButton;
        private Vector2 fontPositionForPaused;
        private Vector2 fontPositionForMainMenu;

        private Vector2 leftUpperForHealthBar;
        private Vector2 leftUpperForPlayerHealth;

        private Texture2D buttonSprite;
        private Texture2D healthBarSprite;
        private Texture2D health;
        private Texture2D playerHealth;
        private Texture2D playerHearts;
        private Texture2D fhLogo;
        private Texture2D bgLogo;

        private SpriteFont commonFont;
        private SpriteFont titleFont;
        private SpriteFont smallCommonFont;

        private Rectangle bossHPLeft;
        private Rectangle playerHPLeft;

        /// <summary>
        /// The getter throws when read before the constructor has assigned the instance, so it
        /// cannot be used from static initialisers that run earlier.
        /// </summary>
        public static Game1 GameInstance
        {
            get
            {
                if (gameInstance != null)
                    return gameInstance;
                else
                    throw new Exception("Game instance could not be found");
            }
            private set
            {
                gameInstance = value;
            }
        }

        public int MapWidth
        {
            get
            {
                return mapWidth;
            }
        }
        public int MapHeight
        {
            get
            {
                return mapHeight;
            }
        }
        /// <summary>
        /// Set once in Initialize and read for menu layout, the camera branch in UpdateForPlay and
        /// the player health-bar offset.
        /// </summary>
        public int ScreenWidth
        {
            get;
            private set;
        }
        public int ScreenHeight
        {
            get;
            private set;
        }
        /// <summary>
        /// Written only by MaxResolutionButton_Click; ScreenWidth and the back buffer are left as
        /// they are.
        /// </summary>
        public int ScreenWidthChanged
        {
            get;
            private set;
        }
        public int ScreenHeightChanged
        {
            get;
            private set;
        }

        public enum GameStates
        {
            Menu,
            Play,
            Pause,
            Lost,
            Won,
            Options
        }

        public GameStates CurrentState { get; set; }

        /// <summary>
        /// Update copies CurrentState here at the start of every frame, so it holds the state as it
        /// was before that frame's input and clicks.
        /// </summary>
        public GameStates LastState { get; set; }

        /// <summary>
        /// Exposes the camera position recorded during play; the pause, win and loss screens add it
        /// to the raw mouse position to place the cursor in world space.
        /// </summary>
        public Vector2 CamOffset
        {
            get
            {
                return _camOffset;
            }
        }

        private Camera2D _camera;
        
        /// <summary>
        /// Horizontal centre of the player's frame, added to both axes of the player position when
        /// the camera follows the player.
        /// </summary>
        private int frameCenter;

        /// <summary>
        /// Input states from the previous frame, compared in Update so that holding Escape or Back
        /// toggles pause only once.
        /// </summary>
        private KeyboardState oldKeyState;
        private GamePadState oldGamePadState;

        private Vector2 _camOffset;

        public GameTime CurrentGameTime { get; private set; }

        private Vector2 _playerPosition;
        private Vector2 _bossPosition;

        private Sprite playerSprite;

        /// <summary>
        /// Sets the static instance and starts in the Menu state before Initialize and LoadContent
        /// run.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.IsFullScreen = true;
            Content.RootDirectory = "Content";

            GameInstance = this;
            CurrentState = GameStates.Menu;
        }

        protected override void Initialize()
        {
            // The back buffer and the camera's virtual resolution both take these values, so menu
            // layout is computed against 1980 by 1080.
            ScreenWidth = 1980;
            ScreenHeight = 1080;

            graphics.PreferredBackBufferWidth = ScreenWidth;
            graphics.PreferredBackBufferHeight = ScreenHeight;
            // The preferred sizes take effect only when ApplyChanges is called.
            graphics.ApplyChanges();

            _hitDetection = new HitDetection();
            _cursorManager = new CursorManager();
            _healthManager = new HealthManager();
            _soundManager = new SoundManager();

            // The field is then pointed at the shared HealthManager.HealthInstance, and every
            // later use reads that static instance again.
            _healthManager = HealthManager.HealthInstance;

            _healthManager.BossHealth = 2000;
            _healthManager.PlayerHealth = 16;

            map = Content.Load<TiledMap>("Level/stagenew");
            mapRenderer = new TiledMapRenderer(GraphicsDevice);
            // For a map 64 tiles of 32 pixels wide (2048 pixels), this gives 1024 + 16 = 1040; the
            // height also adds half of TileWidth, not TileHeight.
            mapWidth = (map.WidthInPixels / 2) + (map.TileWidth / 2);
            mapHeight = (map.HeightInPixels / 2) + (map.TileWidth / 2);

            // The boxing adapter keeps a virtual ScreenWidth by ScreenHeight surface and scales it
            // into the window, so all positions here are in that virtual space.
            var viewportAdapter = new BoxingViewportAdapter(Window, GraphicsDevice, ScreenWidth, ScreenHeight);
            _camera = new Camera2D(viewportAdapter);
            // Seeds the offset from the camera's starting position so CamOffset has a value before
            // play begins.
            _camOffset = _camera.Position;

            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            _healthManager = HealthManager.HealthInstance;
            try
            {
                commonFont = Content.Load<SpriteFont>("Assets/commonFont");
                titleFont = Content.Load<SpriteFont>("Assets/titleFont");
                smallCommonFont = Content.Load<SpriteFont>("Assets/commonFont_24px");
            }
            catch(Exception exc)
            {
                // Each load group wraps its failure in a new exception whose message names the
                // group and includes the original exception text.
                throw new Exception("Failed to load all fonts, exited with error: " + exc);
            }

            buttonSprite = Content.Load<Texture2D>("Assets/button");
            try
            {
                _cursorManager = CursorManager.CursorInstance;
                _cursorManager.DirectionIndicator = Content.Load<Texture2D>("Assets/Mouseindicator");
                _cursorManager.MouseCursor = Content.Load<Texture2D>("Assets/MouseCursor");
            }
            catch(Exception exc)
            {
                throw new Exception("Failed to load all cursor assets, exited with error: " + exc);
            }
            try
            {
                healthBarSprite = Content.Load<Texture2D>("Assets/Healthbar");
                health = Content.Load<Texture2D>("Assets/Health");
                playerHealth = Content.Load<Texture2D>("Assets/PlayerHealthBar");
                playerHearts = Content.Load<Texture2D>("Assets/PlayerHearts");
            }
            catch (Exception exc)
            {
                throw new Exception("Failed to load all healthbars, exited with error: " + exc);
            }
            try
            {
                _soundManager = SoundManager.ManagerInstance;
                _soundManager.AttackSound = Content.Load<SoundEffect>("Sounds/Hit");
                _soundManager.BattleTheme = Content.Load<Song>("Sounds/Battle");
                _soundManager.BossHitSound = Content.Load<SoundEffect>("Sounds/Boss");
                _soundManager.LossSound = Content.Load<SoundEffect>("Sounds/GameOver");
                _soundManager.MenuTheme = Content.Load<Song>("Sounds/Theme");
                _soundManager.PlayerHitSound = Content.Load<SoundEffect>("Sounds/PlayerHit");
                _soundManager.WinSound = Content.Load<SoundEffect>("Sounds/Victory");
            }
            catch
            {
                // Unlike the other groups, this catch drops the original exception, so only this
                // fixed message reaches the caller.
                throw new Exception("SoundManager failed to load all Sounds");
            }

            try
            {
                fhLogo = Content.Load<Texture2D>("Assets/fhlogo");
                bgLogo = Content.Load<Texture2D>("Assets/bgforlogo");
            }
            catch (Exception exc)
            {
                throw new Exception("Failed to load logos, exited due to: " + exc);
            }



            try
            {
                // Keys are the names the sprite classes use to pick an animation; the number
                // passed with each texture is given to Animation as its second argument.
                var animationsPlayer = new Dictionary<string, Animation>()
                {
                    {"WalkRight", new Animation(Content.Load<Texture2D>("Player/shroomboy_walk_right"), 4) },
                    {"WalkLeft", new Animation(Content.Load<Texture2D>("Player/shroomboy_walk_left"), 4)},
                    {"IdleRight", new Animation(Content.Load<Texture2D>("Player/shroomboy_idle_right"), 4) },
                    {"IdleLeft", new Animation(Content.Load<Texture2D>("Player/shroomboy_idle_left"), 4)}
                };

                var animationsBoss = new Dictionary<string, Animation>()
                {
                    { "BossLeft", new Animation(Content.Load<Texture2D>("Mobs/boss_left"),6) },
                    {"BossRight", new Animation(Content.Load<Texture2D>("Mobs/boss_right"),6) }
                };

                var animationsBossHands = new Dictionary<string, Animation>()
                {
                    {"BossHands", new Animation(Content.Load<Texture2D>("Mobs/boss_hand"),6) }
                };

                lightningAnimations = new Dictionary<string, Animation>()
                {
                    {"Lightning",new Animation(Content.Load<Texture2D>("Mobs/lightning"),8) }
                };

                var animationsLaser = new Dictionary<string, Animation>()
                {
                    { "Laser_Off", new Animation(Content.Load<Texture2D>("Mobs/laserout"),1) },
                    { "Laser_On", new Animation(Content.Load<Texture2D>("Mobs/laseron"),1) },
                    { "Laser_Start", new Animation(Content.Load<Texture2D>("Mobs/lasterstarting"),1) }
                };

                playerAttackAnimations = new Dictionary<string, Animation>()
                {
                    {"Attack", new Animation(Content.Load<Texture2D>("Player/attackindicator"),3)}
                };

                // A single player sprite starting at the stage centre, with W, S, A and D bound to
                // the four directions and LeftShift to dash.
                _sprites = new List<Sprite>()
                {
                    new Sprite(animationsPlayer)
                    {
                        Position = new Vector2(mapWidth, mapHeight),
                        Input = new Input()
                        {
                            Up = Keys.W,
                            Down = Keys.S,
                            Left = Keys.A,
                            Right = Keys.D,
                            Dash = Keys.LeftShift
                        }
                    }
                };
                bossSprites = new List<BossSprites>()
                {
                    new BossSprites(animationsBoss)
                    {
                        // The boss starts 50 pixels left of and 400 pixels above the stage centre,
                        // and PlayButton_Click moves BossSprites.BossInstance back to this same
                        // spot.
                        Position = new Vector2(mapWidth-50, mapHeight - 400)
                    }
                };
                _handSprites= new List<HandSprites>()
                {
                    new HandSprites(animationsBossHands)
                    {
                        // The boss hands start 100 pixels left of and 270 pixels above the stage
                        // centre.
                        Position = new Vector2(mapWidth-100, mapHeight -270)
                    }
                };

                _lightning = new List<LightningSprites>()
                {
                    new LightningSprites(lightningAnimations)
                    {
                        Position = new Vector2(mapWidth, mapHeight)
                    }
                };
                // Three lasers share one animation dictionary and one x of mapWidth - 397, stacked
                // 256 pixels apart above, at and below the centre line.
                _lasers = new List<LaserSprites>()
                {
                    new LaserSprites(animationsLaser)
                    {
                        Position = new Vector2(mapWidth-397, mapHeight - 256)
                    },
                    new LaserSprites(animationsLaser)
                    {
                        Position = new Vector2(mapWidth-397, mapHeight)
                    },
                    new LaserSprites(animationsLaser)
                    {
                        Position = new Vector2(mapWidth - 397, mapHeight + 256)
                    }
                };
                _pAttack = new List<PlayerAttackSprites>()
                {
                    new PlayerAttackSprites(playerAttackAnimations)
                    {
                        Position = new Vector2(mapWidth,mapHeight)
                    }
                };
            }
            catch (Exception exc)
            {
                // Any failure in building the animations or sprites is wrapped with the original
                // exception text, so the caller sees one exception.
                throw new Exception($"Failed to load some assets, exited with code: {exc}");
            }
            
        }

        #region Gameloop-functions-mouse-events
        private void ResumeButton_Click(object sender, EventArgs e)
        {
            CurrentState = GameStates.Play;
        }
        private void ToMenuButton_Click(object sender, EventArgs e)
        {
            // Stopping the battle music lets UpdateForMenu see that nothing is playing and start
            // the menu theme on the next frame.
            MediaPlayer.Stop();
            CurrentState = GameStates.Menu;
        }
        private void ToMenuButtonAfterWinLoss_Click(object sender, EventArgs e)
        {
            // Restores the same starting values as Initialize and PlayButton_Click, 2000 boss
            // health and 16 player health, so a finished fight leaves no health behind.
            _healthManager = HealthManager.HealthInstance;
            _healthManager.BossHealth = 2000;
            _healthManager.PlayerHealth = 16;
            MediaPlayer.Stop();
            CurrentState = GameStates.Menu;
        }
        private void ExitButton_Click(object sender, EventArgs e)
        {
            Exit();
        }
        private void OptionButton_Click(object sender, EventArgs e)
        {
            CurrentState = GameStates.Options;
        }
        private void PlayButton_Click(object sender, EventArgs e)
        {
            // Resets the fight through the static instances rather than the lists built in
            // LoadContent: phase back to First, both sprites back to their starting positions, and
            // both health values restored.
            _healthManager = HealthManager.HealthInstance;
            _hitDetection = HitDetection.HitInstance;

            playerSprite = Sprite.Instance;
            _bossSprites = BossSprites.BossInstance;

            _healthManager.CurrentPhase = HealthManager.Phase.First;
            // MapWidth and MapHeight return the same values as the mapWidth and mapHeight fields
            // used on the next line.
            playerSprite.Position = new Vector2(MapWidth, MapHeight);
            _bossSprites.Position = new Vector2(mapWidth - 50, mapHeight - 400);
            _healthManager.BossHealth = 2000;
            _healthManager.PlayerHealth = 16;

            // Stops the menu theme so UpdateForPlay sees nothing playing and starts the battle
            // theme.
            MediaPlayer.Stop();
            CurrentState = GameStates.Play;
        }
        private void GoBackButton_Click(object sender, EventArgs e)
        {
            CurrentState = GameStates.Menu;
        }
        private void MaxResolutionButton_Click(object sender, EventArgs e)
        {
            // Only records 1920 by 1080; nothing in this method changes the screen size.
            ScreenWidthChanged = 1920;
            ScreenHeightChanged = 1080;
        }
        private void ApplyButton_Click(object sender, EventArgs e)
        {
        }
        #endregion

        protected override void UnloadContent()
        {
            
        }

        /// <summary>
        /// Advances every sprite list once per frame, then computes the camera target, pause-menu
        /// and HUD positions, and health-bar crop rectangles that DrawForPlay and UpdateForPause
        /// read later.
        /// </summary>
        private void UpdateForPlay(GameTime gameTime)
        {
            // The singletons are read again on each call, so the fields always refer to the
            // current static instances.
            _soundManager = SoundManager.ManagerInstance;
            playerSprite = Sprite.Instance;
            _bossSprites = BossSprites.BossInstance;

            _bossPosition = _bossSprites.Position;

            // Starts the battle theme only when nothing is playing, so a theme that is already
            // running is not restarted every frame.
            if(MediaPlayer.State != MediaState.Playing)
                MediaPlayer.Play(_soundManager.BattleTheme);

            //update all sprites
            foreach (Sprite sprite in _sprites)
                sprite.Update(gameTime, _sprites);

            foreach (BossSprites bossSprite in bossSprites)
                bossSprite.Update(gameTime, bossSprites);

            foreach (HandSprites handSprite in _handSprites)
                handSprite.Update(gameTime, _handSprites);

            foreach (LaserSprites laser in _lasers)
                laser.Update(gameTime, _lasers);

            foreach (LightningSprites lightning in _lightning)
                lightning.Update(gameTime, _lightning);

            // The attack indicator also receives the player's DidAttack value, so the player list
            // must be updated before this loop for it to see the current frame's attack.
            foreach (PlayerAttackSprites attack in _pAttack)
                attack.Update(gameTime, _pAttack,playerSprite.DidAttack);
            

            mapRenderer.Update(map, gameTime);

            _playerPosition = playerSprite.Position;
            // Read after the sprite updates, so the camera and HUD follow the positions from this
            // frame.
            frameCenter = playerSprite.FrameWidthCenter;
            // Read before LookAt below, so the offset holds the camera position from the previous
            // look.
            _camOffset = _camera.Position;

            _bossPosition = _bossSprites.Position;
            _healthManager = HealthManager.HealthInstance;

            // The source rectangle crops the health texture to the remaining share, so if a bar
            // texture is 400 pixels wide and the percentage is 0.5 only the left 200 pixels are
            // drawn.
            bossHPLeft = new Rectangle(0, 0, (int)(health.Width * _healthManager.BossHealthPercentage), health.Height);
            playerHPLeft = new Rectangle(0, 0, (int)(playerHearts.Width * _healthManager.PlayerHealthPercentage), playerHearts.Height);

            // With the sizes set in Initialize (1980 by 1080) this branch is taken, fixing the
            // camera and HUD on the stage centre; the else branch follows the player on smaller
            // screens.
            if (ScreenWidth > 1280 && ScreenHeight > 700)
            {
                _camera.LookAt(new Vector2(mapWidth, mapHeight));
                // Both pause buttons are centred horizontally by shifting left by half the button
                // width, and sit 50 pixels above and below the centre.
                buttonPositionForResumeButton = new Vector2(mapWidth, mapHeight) + new Vector2(-buttonSprite.Width / 2, -50);
                buttonPositionForMainMenuButton = new Vector2(mapWidth, mapHeight) + new Vector2(-buttonSprite.Width / 2, 50);

                fontPositionForPaused = new Vector2(mapWidth - 164, mapHeight - 200);

                leftUpperForHealthBar = new Vector2(mapWidth - healthBarSprite.Width / 2, mapHeight - 500);
                // With ScreenWidth 1980, the player bar sits 495 pixels left of the stage centre,
                // minus half its own width, at the same height as the boss bar.
                leftUpperForPlayerHealth = new Vector2(mapWidth - ScreenWidth / 4 - playerHealth.Width / 2, mapHeight - 500);
            }
            else
            {
                // Centres the camera on the player's frame by adding frameCenter to both
                // coordinates.
                _camera.LookAt(new Vector2(_playerPosition.X + frameCenter, _playerPosition.Y + frameCenter));
                buttonPositionForResumeButton = _playerPosition + new Vector2(-buttonSprite.Width / 2, -50);
                buttonPositionForMainMenuButton = _playerPosition + new Vector2(-buttonSprite.Width / 2, 50);

                fontPositionForPaused = new Vector2(_playerPosition.X - 164, _playerPosition.Y - 200);

                leftUpperForHealthBar = new Vector2(_playerPosition.X + 200, _playerPosition.Y - 300);
                leftUpperForPlayerHealth = new Vector2(_playerPosition.X - 200, _playerPosition.Y - 300);
            }

            // The cursor manager recomputes the direction indicator each frame of play.
            _cursorManager.CalculatePositionAndAngleForDirectionCursor();
        }

        /// <summary>
        /// Draws in world space through the camera view matrix with point sampling, painting the
        /// map first so everything after it appears on top.
        /// </summary>
        private void DrawForPlay(GameTime gameTime)
        {
            spriteBatch.Begin(
                transformMatrix: _camera.GetViewMatrix(),
                samplerState: SamplerState.PointClamp
                );

            mapRenderer.Draw(map, _camera.GetViewMatrix());

            foreach (LaserSprites laser in _lasers)
                laser.Draw(spriteBatch);


            // Sorts the player and the boss by depth: if the boss is at Y 100 and the player at Y
            // 275 or lower on screen, the boss is drawn first and the player appears in front;
            // otherwise the player is drawn behind.
            if (_playerPosition.Y >= _bossPosition.Y+175)
            {
                DrawBossSprites();
                DrawPlayerSprites();
            }
            else
            {
                DrawPlayerSprites();
                DrawBossSprites();
            }

            foreach (LightningSprites lightning in _lightning)
                lightning.Draw(spriteBatch);

            foreach (HandSprites handSprite in _handSprites)
                handSprite.Draw(spriteBatch);

            foreach (PlayerAttackSprites playerAttack in _pAttack)
                playerAttack.Draw(spriteBatch, gameTime);

            // Each bar draws its cropped fill first and then the full frame texture on top at the
            // same position.
            spriteBatch.Draw(health, leftUpperForHealthBar, bossHPLeft, Color.White);
            spriteBatch.Draw(healthBarSprite, leftUpperForHealthBar, Color.White);

            spriteBatch.Draw(playerHearts, leftUpperForPlayerHealth, playerHPLeft, Color.White);
            spriteBatch.Draw(playerHealth, leftUpperForPlayerHealth, Color.White);

            // Mouse coordinates from the cursor manager are drawn inside the camera transform,
            // shifted 8 pixels down.
            spriteBatch.Draw(_cursorManager.MouseCursor, _cursorManager.MouseCoordinates + new Vector2(0, 8), Color.White);

            spriteBatch.End();
        }

        /// <summary>
        /// Builds new Resume and Main Menu buttons every frame at the positions UpdateForPlay last
        /// computed, wires their click handlers, and lets each button process input.
        /// </summary>
        private void UpdateForPause(GameTime gameTime)
        {
            var resumeButton = new ButtonManager(Content.Load<Texture2D>("Assets/button"), smallCommonFont)
            {
                Position = buttonPositionForResumeButton,
                Text = "Resume"
            };
            var toMenuButton = new ButtonManager(Content.Load<Texture2D>("Assets/button"), smallCommonFont)
            {
                Position = buttonPositionForMainMenuButton,
                Text = "Main Menu"
            };
            toMenuButton.Click += ToMenuButton_Click;
            resumeButton.Click += ResumeButton_Click;

            _buttonComponents = new List<ButtonComponent>()
            {
                resumeButton,
                toMenuButton
            };

            foreach (ButtonComponent button in _buttonComponents)
            {
                // Pause, win and loss buttons are updated with false, while menu and options
                // buttons are updated with true.
                button.Update(gameTime, false);
            }
        }

        /// <summary>
        /// Draws the pause screen in the same camera space as play, so the buttons land at the
        /// world positions chosen in UpdateForPlay.
        /// </summary>
        private void DrawForPause(GameTime gameTime)
        {
            spriteBatch.Begin(
                transformMatrix: _camera.GetViewMatrix(),
                samplerState: SamplerState.PointClamp
                );

            spriteBatch.DrawString(titleFont, "Paused", fontPositionForPaused, Color.Black);
            mapRenderer.Draw(map, _camera.GetViewMatrix());

            foreach (ButtonComponent button in _buttonComponents)
            {
                button.Draw(gameTime, spriteBatch);
            }


            // The raw mouse position is in screen space, so the camera offset is added to move it
            // into the world space of the camera transform.
            spriteBatch.Draw(
                _cursorManager.MouseCursor,
                new Vector2(
                    Mouse.GetState().X + _camOffset.X,
                    Mouse.GetState().Y + _camOffset.Y
                )
                +
                new Vector2(0, 8),
                Color.White
                );

                spriteBatch.End();
        }

        /// <summary>
        /// Restarts the menu theme when nothing is playing, then rebuilds the three menu buttons
        /// every frame and lets them handle input.
        /// </summary>
        private void UpdateForMenu(GameTime gameTime)
        {
            _soundManager = SoundManager.ManagerInstance;

            if (MediaPlayer.State != MediaState.Playing)
                MediaPlayer.Play(_soundManager.MenuTheme);

            // Looks at the centre of the virtual screen, which lines world coordinates up with
            // screen coordinates, so the menu and options screens can use the raw mouse position.
            _camera.LookAt(new Vector2(ScreenWidth / 2, ScreenHeight / 2));
            // For 1980 by 1080 this is (990, 135); DrawForMenu and DrawForOptions centre their
            // titles on it, and the options screen is reached only from the menu, so it is already
            // set.
            fontPositionForMainMenu = new Vector2(ScreenWidth / 2, ScreenHeight / 8);
            // The buttons share one x at a fifth of the screen width and are spaced 100 pixels
            // apart starting 50 below a third of the height.
            var playButton = new ButtonManager(buttonSprite, smallCommonFont)
            {
                Position = new Vector2(ScreenWidth / 5, ScreenHeight / 3 + 50),
                Text = "Play!"
            };

            var optionButton = new ButtonManager(buttonSprite, smallCommonFont)
            {
                Position = new Vector2(ScreenWidth / 5, ScreenHeight / 3 + 150),
                Text = "Options"
            };

            var exitButton = new ButtonManager(buttonSprite, smallCommonFont)
            {
                Position = new Vector2(ScreenWidth / 5, ScreenHeight / 3 + 250),
                Text = "Exit"
            };

            playButton.Click += PlayButton_Click;
            optionButton.Click += OptionButton_Click;
            exitButton.Click += ExitButton_Click;

            // Replaced every frame, and DrawForMenu draws whatever this list holds.
            _buttonComponentsForMenu = new List<ButtonComponent>()
            {
                playButton,
                optionButton,
                exitButton
            };



            foreach (ButtonComponent button in _buttonComponentsForMenu)
            {
                button.Update(gameTime, true);
            }
        }

        /// <summary>
        /// Draws the map, the centred title, the buttons, the logos and the credit lines, then the
        /// cursor at the raw mouse position.
        /// </summary>
        private void DrawForMenu(GameTime gameTime)
        {
            spriteBatch.Begin(
                transformMatrix: _camera.GetViewMatrix(),
                samplerState: SamplerState.PointClamp
                );

            mapRenderer.Draw(map, _camera.GetViewMatrix());

            string titleText = "Fight, Die, Retry!";
            // Subtracting half the measured text size centres the title on
            // fontPositionForMainMenu.
            spriteBatch.DrawString(titleFont, titleText, fontPositionForMainMenu - new Vector2(titleFont.MeasureString(titleText).X / 2, titleFont.MeasureString(titleText).Y / 2), Color.White);

            foreach (ButtonComponent button in _buttonComponentsForMenu)
            {
                button.Draw(gameTime, spriteBatch);
            }

            // Both logo textures go at one position computed from fhLogo's size, 50 pixels in from
            // the bottom-right; the second is tinted black and drawn over the first.
            spriteBatch.Draw(bgLogo, new Vector2(ScreenWidth - fhLogo.Width - 50, ScreenHeight - fhLogo.Height - 50), Color.White);
            spriteBatch.Draw(fhLogo, new Vector2(ScreenWidth - fhLogo.Width - 50, ScreenHeight - fhLogo.Height - 50), Color.Black);
            string createdBy2 = "Created by Jane Doe";
            string createdBy = "MMP1, Example University, Multimedia Technology";
            // Each credit line is placed from half its own measured width and sits 100 and 50
            // pixels above the bottom edge.
            spriteBatch.DrawString(smallCommonFont, createdBy, new Vector2(smallCommonFont.MeasureString(createdBy).X / 2 - 155, ScreenHeight - smallCommonFont.MeasureString(createdBy).Y / 2 - 100), Color.White);
            spriteBatch.DrawString(smallCommonFont, createdBy2, new Vector2(smallCommonFont.MeasureString(createdBy2).X / 2 - 50, ScreenHeight - smallCommonFont.MeasureString(createdBy2).Y / 2 - 50), Color.White);

            Vector2 cursorPosition = new Vector2(Mouse.GetState().X, Mouse.GetState().Y);
            spriteBatch.Draw(_cursorManager.MouseCursor, cursorPosition + new Vector2(0, 8), Color.White);

            spriteBatch.End();
        }

        /// <summary>
        /// Builds a single Return button every frame and stores it in the list the menu uses,
        /// replacing the menu buttons while the options screen is shown.
        /// </summary>
        private void UpdateForOptions(GameTime gameTime)
        {
            var goBackButton = new ButtonManager(buttonSprite, smallCommonFont)
            {
                Position = new Vector2(ScreenWidth / 2 - 100, ScreenHeight / 3 + 250),
                Text = "Return"
            };

            goBackButton.Click += GoBackButton_Click;

            _buttonComponentsForMenu = new List<ButtonComponent>()
            {
                goBackButton
            };

            foreach (ButtonComponent button in _buttonComponentsForMenu)
            {
                button.Update(gameTime, true);
            }
        }

        private void DrawForOptions(GameTime gameTime)
        {
            spriteBatch.Begin(
                transformMatrix: _camera.GetViewMatrix(),
                samplerState: SamplerState.PointClamp
                );

            mapRenderer.Draw(map, _camera.GetViewMatrix());

            string titleText = "Options";
            spriteBatch.DrawString(titleFont, titleText, fontPositionForMainMenu - new Vector2(titleFont.MeasureString(titleText).X / 2, titleFont.MeasureString(titleText).Y / 2), Color.White);
            string underConstruction = "Work in Progress";
            // This line is drawn with smallCommonFont but positioned from titleFont's measurement
            // of the same string, then shifted right and down by fixed amounts.
            spriteBatch.DrawString(smallCommonFont, underConstruction, fontPositionForMainMenu - new Vector2(titleFont.MeasureString(underConstruction).X / 2 - 250, titleFont.MeasureString(underConstruction).Y / 2 - 180), Color.White);

            foreach (ButtonComponent button in _buttonComponentsForMenu)
            {
                button.Draw(gameTime, spriteBatch);
            }
            Vector2 mousePosition = new Vector2(Mouse.GetState().X, Mouse.GetState().Y);
            spriteBatch.Draw(_cursorManager.MouseCursor,mousePosition + new Vector2(0, 8), Color.White);
            spriteBatch.End();
        }
        /// <summary>
        /// Builds a single Main Menu button at the pause menu's lower position, and its handler
        /// resets health before returning to the menu.
        /// </summary>
        private void UpdateForWin(GameTime gameTime)
        {
            var toMenuButton = new ButtonManager(Content.Load<Texture2D>("Assets/button"), smallCommonFont)
            {
                Position = buttonPositionForMainMenuButton,
                Text = "Main Menu"
            };
            toMenuButton.Click += ToMenuButtonAfterWinLoss_Click;

            _buttonComponents = new List<ButtonComponent>()
            {
                toMenuButton
            };

            foreach (ButtonComponent button in _buttonComponents)
            {
                button.Update(gameTime, false);
            }
        }
        /// <summary>
        /// Draws the victory screen in camera space at the positions last set during play.
        /// </summary>
        private void DrawForWin(GameTime gameTime)
        {
            spriteBatch.Begin(
                transformMatrix: _camera.GetViewMatrix(),
                samplerState: SamplerState.PointClamp
                );

            spriteBatch.DrawString(titleFont, "Victory", fontPositionForPaused, Color.Black);
            mapRenderer.Draw(map, _camera.GetViewMatrix());

            foreach (ButtonComponent button in _buttonComponents)
            {
                button.Draw(gameTime, spriteBatch);
            }


            spriteBatch.Draw(
                _cursorManager.MouseCursor,
                new Vector2(
                    Mouse.GetState().X + _camOffset.X,
                    Mouse.GetState().Y + _camOffset.Y
                )
                +
                new Vector2(0, 8),
                Color.White
                );

            spriteBatch.End();
        }
        /// <summary>
        /// Same as the win screen's update: one Main Menu button wired to the handler that resets
        /// health.
        /// </summary>
        private void UpdateForLoss(GameTime gameTime)
        {
            var toMenuButton = new ButtonManager(Content.Load<Texture2D>("Assets/button"), smallCommonFont)
            {
                Position = buttonPositionForMainMenuButton,
                Text = "Main Menu"
            };
            toMenuButton.Click += ToMenuButtonAfterWinLoss_Click;

            _buttonComponents = new List<ButtonComponent>()
            {
                toMenuButton
            };

            foreach (ButtonComponent button in _buttonComponents)
            {
                button.Update(gameTime, false);
            }
        }
        /// <summary>
        /// Draws the defeat screen in camera space at the positions last set during play.
        /// </summary>
        private void DrawForLoss(GameTime gameTime)
        {
            spriteBatch.Begin(
                transformMatrix: _camera.GetViewMatrix(),
                samplerState: SamplerState.PointClamp
                );

            spriteBatch.DrawString(titleFont, "Defeat", fontPositionForPaused, Color.Black);
            mapRenderer.Draw(map, _camera.GetViewMatrix());

            foreach (ButtonComponent button in _buttonComponents)
            {
                button.Draw(gameTime, spriteBatch);
            }


            spriteBatch.Draw(
                _cursorManager.MouseCursor,
                new Vector2(
                    Mouse.GetState().X + _camOffset.X,
                    Mouse.GetState().Y + _camOffset.Y
                )
                +
                new Vector2(0, 8),
                Color.White
                );

            spriteBatch.End();
        }

        /// <summary>
        /// Runs once per frame: records LastState, updates the health manager, toggles pause on a
        /// new Escape or Back press, then hands the frame to the current state's update.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            try
            {
                _healthManager = HealthManager.HealthInstance;
                LastState = CurrentState;

                // The health manager is updated every frame in every state, before the
                // state-specific update.
                _healthManager.Update();

                CurrentGameTime = gameTime;
                //Reaction of BackButton(Controller)/ESC-Key(Keyboard)
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed && oldGamePadState.Buttons.Back != ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape) && !oldKeyState.IsKeyDown(Keys.Escape))
                {
                    // Only Play and Pause toggle each other; Menu stays Menu and the other states
                    // ignore the key.
                    switch (CurrentState)
                    {
                        case GameStates.Menu:
                            CurrentState = GameStates.Menu;
                            break;

                        case GameStates.Play:
                            CurrentState = GameStates.Pause;
                            break;

                        case GameStates.Pause:
                            CurrentState = GameStates.Play;
                            break;
                    }
                }

                // Stored after the check so the next frame can find the moment Escape or Back is
                // first pressed.
                oldKeyState = Keyboard.GetState();
                oldGamePadState = GamePad.GetState(PlayerIndex.One);

                //What should be updated for the corresponding gamestate
                switch (CurrentState)
                {
                    case GameStates.Menu:
                        UpdateForMenu(gameTime);
                        break;
                    case GameStates.Play:
                        UpdateForPlay(gameTime);
                        break;
                    case GameStates.Pause:
                        UpdateForPause(gameTime);
                        break;
                    case GameStates.Lost:
                        UpdateForLoss(gameTime);
                        break;
                    case GameStates.Won:
                        UpdateForWin(gameTime);
                        break;
                    case GameStates.Options:
                        UpdateForOptions(gameTime);
                        break;
                }

                base.Update(gameTime);
            }
            catch (Exception exc)
            {
                throw new Exception("Something went wrong, exited due to: " + exc);
            }
        }

        /// <summary>
        /// Draws every sprite in the player list; DrawForPlay calls this before or after
        /// DrawBossSprites to set depth order.
        /// </summary>
        void DrawPlayerSprites()
        {
            foreach (var sprite in _sprites)
                sprite.Draw(spriteBatch);
        }

        void DrawBossSprites()
        {
            foreach (var bossSprite in bossSprites)
                bossSprite.Draw(spriteBatch);
        }

        /// <summary>
        /// Clears to black, then calls the state's draw method, and each of those begins and ends
        /// its own sprite batch.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            switch (CurrentState)
            {
                case GameStates.Menu:
                    DrawForMenu(gameTime);
                    break;
                case GameStates.Play:
                    DrawForPlay(gameTime);
                    break;
                case GameStates.Pause:
                    DrawForPause(gameTime);
                    break;
                case GameStates.Lost:
                    DrawForLoss(gameTime);
                    break;
                case GameStates.Won:
                    DrawForWin(gameTime);
                    break;
                case GameStates.Options:
                    DrawForOptions(gameTime);
                    break;
            }

            base.Draw(gameTime);
        }
    }
}
