/*
 * Runs the game: the constructor asks for an 800x450 back buffer, Initialize registers the camera,
 * explosion particles, starfield, level display, current wave and player as components, and
 * LoadContent loads fonts, the stored high score and audio. Update drives a state machine that
 * moves through SplashScreen, Instructions, BetweenWaves, Starting and Playing, with Paused and
 * GameOver reached by key presses or lost lives. Draw then shows the text for the current state.
 * Waves come from LoadWaves or from a single default wave. Only the current wave is a registered
 * component, and AdvanceWave and Restart swap it. _elapsedDelay is a shared timer that is reset on
 * each wave change.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MitaNex.XnaEngine;
using MitaNex.XnaEngine.Particles;
using MitaNex.SpaceShooter.WaveMetaData;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace MitaNex.SpaceShooter {
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class SpaceShooterGame : Game {

        private GraphicsDeviceManager _graphics;
        private SpriteBatch _spriteBatch;

        private TextRenderer _textRenderer;
        private Starfield _starfield;
        private LevelDisplay _levelDisplay;

        private List<Wave> _waves;
        private int _waveIndex;
        /// <summary>
        /// Seconds that _elapsedDelay must pass in the Starting state before the wave and player
        /// start. Draw switches from "Get Ready!" to "GO!" above 90% of it, which is 6.3.
        /// </summary>
        private double _startupDelay = 7;
        /// <summary>
        /// Update adds frame time once per frame and again while in BetweenWaves. It therefore
        /// reaches 2 after about 1 real second, then keeps counting in Starting without a reset
        /// until it passes 7, about 5 seconds later.
        /// </summary>
        private double _elapsedDelay;
        /// <summary>
        /// Set while Esc has been held since pausing, so the same press that paused cannot also
        /// exit.
        /// </summary>
        private bool _isPauseKeyDown;
        /// <summary>
        /// Holds the previous frame's F11 state so only the press edge toggles full screen.
        /// </summary>
        private bool _isFullScreenKeyDown;
        /// <summary>
        /// State restored when Space resumes from pause.
        /// </summary>
        private GameState _lastState;

        private Player _player;
        private int _level;
        private int _score;
        private int _highScore;
        private ExplosionParticleSystem _explosionSystem;
        private Camera _camera;
        private GameState _state;
        private Wave _wave;

        public SpaceShooterGame() {
            _graphics = new GraphicsDeviceManager(this);
            _graphics.PreferredBackBufferWidth = 800;
            _graphics.PreferredBackBufferHeight = 450;
            Content.RootDirectory = AppDomain.CurrentDomain.BaseDirectory + "\\Content";
        }

        /// <summary>
        /// Static horizontal bounds, shared by every instance.
        /// </summary>
        private static float _minX = -500f;
        private static float _maxX = 500f;
        public static float MinX {
            get { return SpaceShooterGame._minX; }
        }
        public static float MaxX {
            get { return SpaceShooterGame._maxX; }
        }
        public Player Player {
            get { return _player; }
        }
        public int Level {
            get { return _level; }
        }
        public int Score {
            get { return _score; }
            // Raising the score above the high score lifts the high score too. Starting at a high
            // score of 500, setting the score to 600 makes both 600, so EndGame's equality test
            // sees a new record.
            internal set {
                _score = value;
                if(_score > _highScore) {
                    _highScore = _score;
                }
            }
        }
        public int HighScore {
            get { return _highScore; }
            internal set { _highScore = value; }
        }
        public ExplosionParticleSystem ExplosionSystem {
            get { return _explosionSystem; }
        }
        public Camera Camera {
            get { return _camera; }
        }
        public GameState State {
            get { return _state; }
        }
        public Wave Wave {
            get { return _wave; }
        }

        /// <summary>
        /// Must run before Initialize for these waves to be used, because Initialize only builds a
        /// default wave while _waves is still null.
        /// </summary>
        public void LoadWaves(WaveDataCollection data) {
            _waves = WaveDataCollection.CreateWaves(this, data);
            if(_waves.Count > 0) {
                _wave = _waves[0];
            }
        }
        /// <summary>
        /// Losing the ship with one life left ends the game at once instead of waiting for Update's
        /// zero-lives check.
        /// </summary>
        public void CapturePlayerShip() {
            if(_player.Lives == 1) {
                EndGame();
            }
        }


        #region Game Self Operations
        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize() {
            
            Vector3 position = new Vector3(0, 1000, 500);
            Vector3 lookAt = new Vector3(0, 0, -500);
            _camera = new Camera(this, position, lookAt, Vector3.Up, 1, 10000);
            this.Components.Add(_camera);

            _level = 1;

            _explosionSystem = new ExplosionParticleSystem(this);
            // A DrawOrder of 100 draws explosions after components with a lower draw order.
            _explosionSystem.DrawOrder = 100;
            this.Components.Add(_explosionSystem);

            _state = GameState.SplashScreen;
            _starfield = new Starfield(this);
            this.Components.Add(_starfield);

            _levelDisplay = new LevelDisplay(this);
            _levelDisplay.Camera = _camera;
            this.Components.Add(_levelDisplay);

            if(_waves == null) {
                _waves = new List<Wave>();
                WaveData data = WaveData.CreateDefault();
                _wave = new Wave(this, data);
                _waves.Add(_wave);
            }
            _wave.Camera = _camera;
            this.Components.Add(_wave);

            _player = new Player(this);
            this.Components.Add(_player);

            // Comes after all components are added so that base.Initialize initializes them, and
            // it leads on to LoadContent.
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent() {

            // Create a new SpriteBatch, which can be used to draw textures.
            base.LoadContent();

            _spriteBatch = new SpriteBatch(GraphicsDevice);
            _textRenderer = new TextRenderer("Fonts\\Pericles Light");
            _textRenderer.LoadContent(Content, _spriteBatch);

            // Goes through the setter, giving the top stored score, or 0 when no file exists.
            HighScore = HighScoreData.GetHighScore();

            AudioController.Instance.LoadContent(@"Content\Audio\GameAudio.xgs", @"Content\Audio\Wave Bank.xwb", @"Content\Audio\Sound Bank.xsb");

            _levelDisplay.LoadLevels(this);

        }


        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime) {
            // When paused, base.Update is skipped so components freeze, but the key handling below
            // still runs.
            if(State != GameState.Paused) {
                base.Update(gameTime);
            }

            // The game ends, and saves, once: on the first frame with no lives left.
            if(Player.Lives == 0 && State != GameState.GameOver) {
                EndGame();
            }

            // This per-frame addition also runs in every state, including Starting and
            // BetweenWaves.
            _elapsedDelay += gameTime.ElapsedGameTime.TotalSeconds;

            if(GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed) {
                Exit();
            }
            else {
                KeyboardState kbState = Keyboard.GetState();

                if(kbState.IsKeyDown(Keys.Escape)) {
                    // A first Esc press pauses. Esc exits only at game over, or once the game is
                    // paused and Esc has been released and pressed again.
                    if((State == GameState.Paused && _isPauseKeyDown == false) || State == GameState.GameOver) {
                        Exit();
                        return;
                    } else {
                        // Holding Esc keeps the state that the pause came in from.
                        if(State != GameState.Paused) {
                            _lastState = State;
                        }
                        _state = GameState.Paused;
                        _isPauseKeyDown = true;
                    }
                }
                else {
                    _isPauseKeyDown = false;
                    // Only the press edge toggles, so holding F11 switches once.
                    if(kbState.IsKeyDown(Keys.F11) && _isFullScreenKeyDown == false) {
                        _graphics.ToggleFullScreen();
                    }
                    _isFullScreenKeyDown = kbState.IsKeyDown(Keys.F11);
                }

                // If we are paused, check for the spacebar, and don't do any other updating
                if(State == GameState.Paused) {
                    // Space falls through to the rest of this frame after restoring the state.
                    // Without Space, the method returns so that nothing else updates while paused.
                    if(kbState.IsKeyDown(Keys.Space)) {
                        _isPauseKeyDown = false;
                        _state = _lastState;
                    }
                    else {
                        return;
                    }
                }

                // Camera height stays between 500 and 1000 in steps of 10 per frame, so moving
                // from 1000 down to 500 takes 50 frames.
                if(kbState.IsKeyDown(Keys.Up) && _camera.Position.Y < 1000) {
                    _camera.Position = new Vector3(_camera.Position.X, _camera.Position.Y + 10, _camera.Position.Z);
                }
                else if(kbState.IsKeyDown(Keys.Down) && _camera.Position.Y > 500) {
                    _camera.Position = new Vector3(_camera.Position.X, _camera.Position.Y - 10, _camera.Position.Z);
                }

                // Main GameState
                if(State == GameState.Playing) {
                    // Waits for the player to leave DoublingUp before moving on, even after the
                    // wave is complete.
                    if(_wave.IsComplete && _player.State != PlayerState.DoublingUp) {
                        AdvanceWave();
                    }
                }
                else {
                    if(State == GameState.GameOver) {
                        if(kbState.IsKeyDown(Keys.Enter)) {
                            Restart();
                        }
                    }
                    else {
                        if(State == GameState.BetweenWaves) {
                            // A second addition in this state, so the delay below counts at double
                            // speed.
                            _elapsedDelay += gameTime.ElapsedGameTime.TotalSeconds;
                            if(_elapsedDelay > 2) {
                                _state = GameState.Starting;
                            }
                        }
                        else {
                            // Opening Splash Screen
                            if(State == GameState.SplashScreen) {
                                // The splash state lasts one Update frame before Instructions is
                                // shown.
                                _lastState = State;
                                _state = GameState.Instructions;
                            }
                            else {
                                if(State == GameState.Instructions) {
                                    // Play Instructions Screen
                                    if(kbState.IsKeyDown(Keys.Space)) {
                                        // The theme cue and the first wave's own cue, if it has
                                        // one, both start when play begins.
                                        AudioController.Instance.PlayCue("GalagaTheme");
                                        if(string.IsNullOrEmpty(_wave.SoundCue) == false) {
                                            AudioController.Instance.PlayCue(_wave.SoundCue);
                                        }
                                        _state = GameState.BetweenWaves;
                                        // Resets the shared timer so the BetweenWaves and Starting
                                        // delays both count from this point.
                                        _elapsedDelay = 0;
                                    }
                                }
                                else {
                                    if(State == GameState.Starting) {
                                        if(_elapsedDelay > _startupDelay) {
                                            _wave.Start();
                                            _player.Start();
                                            _state = GameState.Playing;
                                        }
                                        else {
                                            // Returns while waiting. This has no effect at the end
                                            // of the method, but it keeps any later code in Update
                                            // from running.
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime) {
            GraphicsDevice.Clear(Color.Black);

            // The explosion system gets the camera's current view and projection each frame, so
            // the camera height keys above also move the particles.
            _explosionSystem.SetCamera(_camera.ViewMatrix, _camera.ProjectionMatrix);

            if(State == GameState.Paused) {
                _textRenderer.DrawStringCentered("Paused. Press Esc to exit.  Press Space to continue.", new Vector2(_graphics.GraphicsDevice.Viewport.Width / 2, _graphics.GraphicsDevice.Viewport.Height / 2), Color.Red);
            }
            if(State == GameState.Starting) {
                if(_elapsedDelay > (_startupDelay * 0.9)) {
                    _textRenderer.DrawStringCentered("GO!", new Vector2(_graphics.GraphicsDevice.Viewport.Width / 2, _graphics.GraphicsDevice.Viewport.Height / 2), Color.Red);
                }
                else {
                    _textRenderer.DrawStringCentered("Get Ready!", new Vector2(_graphics.GraphicsDevice.Viewport.Width / 2, _graphics.GraphicsDevice.Viewport.Height / 2), Color.Yellow);
                }
            }
            else {
                if(State == GameState.BetweenWaves) {
                    if(string.IsNullOrEmpty(_wave.Name) == false) {
                        _textRenderer.DrawStringCentered(_wave.Name, new Vector2(_graphics.GraphicsDevice.Viewport.Width / 2, _graphics.GraphicsDevice.Viewport.Height / 2), Color.White);
                    }
                }
                else {
                    if(State == GameState.Instructions) {
                        _textRenderer.DrawStringCentered("Use arrow keys to move left and right.\nPress Space to fire.\nPress Esc to pause.\nPress F11 to toggle full-screen mode.\n\nPress Space to start.", new Vector2(_graphics.GraphicsDevice.Viewport.Width / 2, _graphics.GraphicsDevice.Viewport.Height / 2), Color.Yellow);
                    }
                    else {
                        if(State == GameState.GameOver) {
                            _textRenderer.DrawStringCentered("Game Over. Press Enter to start over.  Press Esc to exit.", new Vector2(_graphics.GraphicsDevice.Viewport.Width / 2, _graphics.GraphicsDevice.Viewport.Height / 2), Color.Red);
                        }
                        // Score is drawn at the top left and the high score at the top centre.
                        // This branch also runs while Paused, Playing and in SplashScreen.
                        _textRenderer.DrawString(string.Format("{0:N0}", Score), new Vector2(10, 10), Color.White);
                        _textRenderer.DrawString(string.Format("{0:N0}", HighScore), new Vector2(_graphics.GraphicsDevice.Viewport.Width / 2, 10), Color.White);
                    }
                }
            }
            base.Draw(gameTime);
        }


        /// <summary>
        /// Saves only when the current score equals the high score, which means it set or tied the
        /// record. The entry is written with a null name.
        /// </summary>
        private void EndGame() {
            _player.State = PlayerState.None;
            _state = GameState.GameOver;
            if(Score == HighScore) {
                HighScoreData.Save(null, Score);
            }
        }

        /// <summary>
        /// Wraps to the first wave after the last: with 3 waves, index 2 moves to 0. The level and
        /// level display go up only for non-challenge waves.
        /// </summary>
        private void AdvanceWave() {
            _waveIndex++;
            if(_waveIndex > _waves.Count - 1) {
                _waveIndex = 0;
            }

            // The old wave is removed before the new one is added, so only one wave updates and
            // draws at a time.
            this.Components.Remove(_wave);
            _wave = _waves[_waveIndex];
            if(_wave.IsChallengeStage == false) {
                _level++;
                _levelDisplay.LoadLevels(this);
            }
            _wave.Camera = _camera;
            _wave.Initialize();
            this.Components.Add(_wave);
            _player.Start();

            _state = GameState.BetweenWaves;
            if(string.IsNullOrEmpty(_wave.SoundCue) == false) {
                AudioController.Instance.PlayCue(_wave.SoundCue);
            }
            _elapsedDelay = 0;
        }

        private void Restart() {
            // Goes straight to BetweenWaves with the timer at 0, without replaying the theme or
            // wave cue.
            _state = GameState.BetweenWaves;

            _waveIndex = 0;
            _level = 1;
            _player.Restart();
            // Sets the field directly, bypassing the Score setter, so the high score reached so
            // far is kept.
            _score = 0;
            _wave.Stop();

            _levelDisplay.LoadLevels(this);

            this.Components.Remove(_wave);
            _wave = _waves[_waveIndex];
            this.Components.Add(_wave);
            // Stop runs on the outgoing wave and again on the first wave, so the first wave is
            // stopped too.
            _wave.Stop();

            _elapsedDelay = 0;
        }
        #endregion

    }
}
