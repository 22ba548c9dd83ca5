/*
 * Runs the player's ships as a timed state machine. Each Update adds the frame's seconds to a
 * timer that the State setter resets, then hands control to the handler for the current state.
 * Playing tests the ships against every enemy body, tractor beam and missile, then moves them with
 * the arrow keys and fires on Space. Exploding and Respawning only wait. BeingCaptured spins ship
 * 1 away until the mother ship takes it, and DoublingUp flies both ships to fixed spots before
 * double mode starts. Draw shows one icon for each spare life.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MitaNex.XnaEngine;
using MitaNex.SpaceShooter.Enemies;
using Microsoft.Xna.Framework.Audio;

namespace MitaNex.SpaceShooter
{
	public class Player : DrawableGameComponent
	{
		/// <summary>
		/// Limits in seconds, compared against _elapsedStateTime, which counts from the most recent
		/// State assignment.
		/// </summary>
		const double RESPAWN_TIME = 2;
		const double EXPLOSION_TIME = 2;
		const double CAPTURE_TIME = 3;
		const double DOUBLE_UP_TIME = 6;

		private ModelObject _playerIcon;
		/// <summary>
		/// Zeroed by the State setter, so every transition restarts the clock, even when the same
		/// state is assigned again.
		/// </summary>
		private double _elapsedStateTime = 0;
		/// <summary>
		/// Updated only while Playing; it lets Space fire once per press rather than on every frame
		/// it is held.
		/// </summary>
		private KeyboardState _previousKeyboardState;
		private PlayerShip _playerShip1, _playerShip2;
		/// <summary>
		/// Set in CheckCollisions when a beam catches ship 1, and told to Capture once the capture
		/// time runs out.
		/// </summary>
		private MotherShip _capturingShip;
		private Cue _captureCue;
		private int _lives = 3;
		public int Lives { get { return _lives; } set { _lives = value; } }

		private PlayerState _state;
		public PlayerState State
		{
			get { return _state; }
			set
			{
				_state = value;
				// This reset is what lets each Update handler measure time since its state was
				// entered.
				_elapsedStateTime = 0;
			}
		}

		private bool _isDoubledUp;
		public bool IsDoubledUp
		{
			get { return _isDoubledUp; }
			internal set
			{
				// Doubling splits the field: ship 1 stops 60 units short of the right edge and
				// ship 2 60 units short of the left, so the pair moving in step never overlap at a
				// wall. Undoubling revives ship 1 and drops ship 2, leaving ship 2's limits
				// unchanged.
				_isDoubledUp = value;
				if (_isDoubledUp)
				{
					_playerShip1.IsAlive = true;
					_playerShip2.IsAlive = true;
					_playerShip1.MinX = SpaceShooterGame.MinX;
					_playerShip1.MaxX = SpaceShooterGame.MaxX - 60;
					_playerShip2.MinX = SpaceShooterGame.MinX + 60;
					_playerShip2.MaxX = SpaceShooterGame.MaxX;
				}
				else
				{
					_playerShip1.IsAlive = true;
					_playerShip2.IsAlive = false;
					_playerShip1.MinX = SpaceShooterGame.MinX;
					_playerShip1.MaxX = SpaceShooterGame.MaxX;
				}
			}
		}


		public Player(Game game)
			: base(game)
		{
			// The game is expected to be a SpaceShooterGame, whose Camera all three models share.
			SpaceShooterGame galagaGame = game as SpaceShooterGame;

			// Both ships are created up front with ship 2 dead; doubling only toggles IsAlive and
			// limits.
			_playerShip1 = new PlayerShip(game, this);
			_playerShip1.Camera = galagaGame.Camera;
			_playerShip1.IsAlive = true;
			Game.Components.Add(_playerShip1);

			_playerShip2 = new PlayerShip(game, this);
			_playerShip2.Camera = galagaGame.Camera;
			_playerShip2.IsAlive = false;
			Game.Components.Add(_playerShip2);

			// One model is reused for every life icon, moved before each draw in Draw.
			_playerIcon = new ModelObject(game, "Models\\GalagaShip");
			_playerIcon.Scale = 5;
			_playerIcon.Rotation = new Vector3(MathHelper.Pi / 4, 0, 0);
			_playerIcon.Camera = galagaGame.Camera;
			Game.Components.Add(_playerIcon);
		}
		
		public override void Update(GameTime gameTime)
		{
			_elapsedStateTime += gameTime.ElapsedGameTime.TotalSeconds;

			switch (State)
			{
				case PlayerState.Playing:
					UpdatePlaying();
					break;
				case PlayerState.Exploding:
					UpdateExploding();
					break;
				case PlayerState.Respawning:
					UpdateRespawning();
					break;
				case PlayerState.BeingCaptured:
					UpdateBeingCaptured();
					break;
				case PlayerState.DoublingUp:
					UpdateDoublingUp();
					break;
			}

			base.Update(gameTime);
		}

		/// <summary>
		/// Ship 2 appears 100 units along negative Z from the mother ship; UpdateDoublingUp then
		/// flies it to (30, 0, 0).
		/// </summary>
		internal void StartDoubleUp(Vector3 motherShipPosition)
		{
			State = PlayerState.DoublingUp;
			AudioController.Instance.PlayCue("GalagaRetrieveShip");
			_playerShip2.IsAlive = true;
			_playerShip2.Position = motherShipPosition + new Vector3(0, 0, -100);
		}

		private void UpdatePlaying()
		{
			KeyboardState keyboardState = Keyboard.GetState();

			SpaceShooterGame game = Game as SpaceShooterGame;

			foreach (EnemyShip ship in game.Wave.Ships)
			{
				// Stops after the first enemy that hits ship 1, so it explodes at most once per
				// frame.
				if (CheckCollisions(ship, _playerShip1))
					break; 
			}

			if (IsDoubledUp)
			{
				foreach (EnemyShip ship in game.Wave.Ships)
				{
					if (CheckCollisions(ship, _playerShip2))
						break;
				}

				// If either ship was destroyed, leaving double mode revives ship 1 and drops ship
				// 2, so ship 1 always carries on.
				if (!_playerShip1.IsAlive || !_playerShip2.IsAlive)
					IsDoubledUp = false;
			}

			// Holding both arrows counts as neither, so the ships stop.
			if (keyboardState.IsKeyDown(Keys.Left) && !keyboardState.IsKeyDown(Keys.Right))
			{
				_playerShip1.MoveLeft();
				if(_isDoubledUp)
					_playerShip2.MoveLeft();
			}
			else if (keyboardState.IsKeyDown(Keys.Right) && !keyboardState.IsKeyDown(Keys.Left))
			{
				_playerShip1.MoveRight();
				if (_isDoubledUp)
					_playerShip2.MoveRight();
			}
			else
			{
				_playerShip1.Stop();
				if (_isDoubledUp)
					_playerShip2.Stop();
			}

			// Fires only on the frame Space goes from up to down.
			if (keyboardState.IsKeyDown(Keys.Space) && _previousKeyboardState.IsKeyUp(Keys.Space))
			{
				_playerShip1.FireMissile();
				if (_isDoubledUp)
					_playerShip2.FireMissile();
			}

			_previousKeyboardState = keyboardState;
		}

		private void UpdateExploding()
		{
			if (_elapsedStateTime > EXPLOSION_TIME)
				State = PlayerState.Respawning;
		}

		private void UpdateRespawning()
		{
			// Entered from Exploding, this brings ship 1 back just over 4 seconds (2 + 2) after
			// the explosion state began.
			if (_elapsedStateTime > RESPAWN_TIME)
			{
				State = PlayerState.Playing;
				_playerShip1.IsAlive = true;
			}
		}

		private void UpdateBeingCaptured()
		{
			// Angle = t / 3 × 2π × 3, three full turns over the capture; at t = 1.5 s it is 3π. Z
			// drops by t every frame, so the pull speeds up as time passes.
			_playerShip1.Rotation = new Vector3(0, (float)_elapsedStateTime / (float)CAPTURE_TIME * MathHelper.TwoPi * 3, 0);
			_playerShip1.Position = new Vector3(_playerShip1.Position.X, _playerShip1.Position.Y, _playerShip1.Position.Z - (float)_elapsedStateTime);
			_playerShip1.Stop();

			// Once captured, play resumes with ship 1 back at the origin, unless the capture took
			// the last ship: Capture then ends the game, which stops the player.
			if (_elapsedStateTime > CAPTURE_TIME)
			{
				State = PlayerState.Playing;
				_capturingShip.Capture();
				_playerShip1.Position = new Vector3(0,0,0);
				_captureCue.Stop(AudioStopOptions.Immediate);
			}
		}

		private void UpdateDoublingUp()
		{
			// Ship 1 flies to (-30, 0, 0) at 100 units/s and ship 2 to (30, 0, 0) at 300 units/s;
			// within 10 units each is snapped to its target and stopped.
			Vector3 target = new Vector3(-30, 0, 0);
			Vector3 direction = target - _playerShip1.Position;
			float distance = direction.Length();

			if (distance < 10)
			{
				_playerShip1.Position = target;
				_playerShip1.Stop();
			}
			else
			{
				direction.Normalize();
				direction *= 100;
				_playerShip1.Velocity = direction;
			}

			target = new Vector3(30, 0, 0);
			direction = target - _playerShip2.Position;
			distance = direction.Length();

			if (distance < 10)
			{
				_playerShip2.Position = target;
				_playerShip2.Stop();
			}
			else
			{
				direction.Normalize();
				direction *= 300;
				_playerShip2.Velocity = direction;
			}

			// Needs both velocities zero, as after the snap branches, and at least 6 seconds in
			// this state.
			if (_playerShip1.Velocity == Vector3.Zero && _playerShip2.Velocity == Vector3.Zero && _elapsedStateTime >= DOUBLE_UP_TIME)
			{
				IsDoubledUp = true;
				State = PlayerState.Playing;
			}
		}

		public override void Draw(GameTime gameTime)
		{
			SpaceShooterGame game = Game as SpaceShooterGame;

			// The ship in play is not counted: with Lives = 3, two icons go at screen x = width −
			// 40 and width − 80, 40 px down, at depth 0.999, unprojected into world space.
			for (int count = 0; count < Lives - 1; count++)
			{
				_playerIcon.Position = Game.GraphicsDevice.Viewport.Unproject(new Vector3(Game.GraphicsDevice.Viewport.Width - 40 - 40 * count, 40, .999f), game.Camera.ProjectionMatrix, game.Camera.ViewMatrix, Matrix.Identity);
				_playerIcon.Draw(gameTime);
			}

			base.Draw(gameTime);
		}

		public void Start() 
		{
			State = PlayerState.Playing;
			_playerShip1.Start();
			_playerShip2.Start();
		}

		internal void Restart()
		{
			Lives = 3;
			_playerShip1.IsAlive = true;
			IsDoubledUp = false;
			State = PlayerState.Playing;
			Start();
		}

		/// <summary>
		/// Checks in order: the enemy body, then the tractor beam, then enemy missiles, each within
		/// 50 units. A capture does not return true, so the missiles are still checked afterwards.
		/// </summary>
		internal bool CheckCollisions(EnemyShip ship, PlayerShip playerShip)
		{
			// Check collisions with enemy bodies
			MotherShip motherShip = ship as MotherShip;
			if (ship.IsAlive && VectorHelper.GetDistance(playerShip.Position, ship.Position) < 50)
			{
				ship.Explode();
				playerShip.Explode();
				return true;
			}

			// Check for capture from tractor beam
			if (!IsDoubledUp && motherShip != null && motherShip.IsTractorBeamActive)
			{
				Vector3 direction = motherShip.Position - playerShip.Position;
				// Only X is compared, so the beam catches a ship at any depth once it is within 25
				// units sideways.
				if ((Math.Abs(direction.X) < 25))
				{
					_capturingShip = motherShip;
					motherShip.IsCapturingShip = true;
					State = PlayerState.BeingCaptured;
					_captureCue = AudioController.Instance.GetCue("GalagaCapture");
					_captureCue.Play();
				}
			}

			// Check collisions with enemy missiles
			foreach (Missile missile in ship.Missiles)
			{
				if (missile.IsAlive &&
					VectorHelper.GetDistance(playerShip.Position, missile.Position) < 50)
				{
					missile.Explode();
					playerShip.Explode();
					return true;
				}
			}

			return false;
		}

		internal void AddFreeShip()
		{
			Lives++;
			AudioController.Instance.PlayCue("GalagaFreeShip");
		}
	}
}
