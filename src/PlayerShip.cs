/*
 * The player's ship moves only along X and keeps a pool of twenty missiles registered as game
 * components. While its player is Playing, each update tests every live missile against every live
 * enemy in the current wave. A hit within 50 units destroys both, adds the enemy's score, grants a
 * free ship when the score first crosses 10000 or 50000, and starts a double-up when the enemy is
 * a hit mother ship holding a captured ship. Exploding costs a life and emits a burst of
 * particles.
 */
using Microsoft.Xna.Framework;
using MitaNex.XnaEngine;
using System.Collections.Generic;
using MitaNex.SpaceShooter.Enemies;
using MitaNex.XnaEngine.Particles;
using Microsoft.Xna.Framework.Graphics;

namespace MitaNex.SpaceShooter
{
    public class PlayerShip : ModelObject
    {
        /// <summary>
        /// Horizontal speed used by MoveLeft and MoveRight.
        /// </summary>
        private const float SPEED = 500;

        private float _minX = SpaceShooterGame.MinX;
        public float MinX
        {
            get { return _minX; }
            set { _minX = value; }
        }

        private float _maxX = SpaceShooterGame.MaxX;
        public float MaxX
        {
            get { return _maxX; }
            set { _maxX = value; }
        }

        private List<Missile> _missiles = new List<Missile>();

        public List<Missile> Missiles
        {
            get { return _missiles; }
        }
        private Player _player;

        public Player Player
        {
            get { return _player; }
        }

        public SpaceShooterGame SpaceShooterGame
        {
            get { return Game as SpaceShooterGame; }
        }

        public PlayerShip(Game game, Player player)
            : base(game)
        {
            ModelName = "Models\\GalagaShip";
            Scale = 5;
            _player = player;
        }

        public override void Initialize()
        {
            // Missiles are created once and reused; when all twenty are alive FireMissile launches
            // nothing, which caps shots in flight at twenty.
            for (int i = 0; i < 20; i++)
            {
                Missile missile = new Missile(Game);
                missile.Camera = Camera;
                Game.Components.Add(missile);
                _missiles.Add(missile);
            }

            base.Initialize();
        }

        internal void MoveLeft()
        {
            // The bound is checked before moving, so the ship can pass MinX for one update before
            // being snapped back, and the snap also resets Y and Z to zero.
            if (Position.X >= MinX)
            {
                Velocity = new Vector3(-SPEED, 0, 0);
            }
            else
            {
                Position = new Vector3(MinX, 0, 0);
            }
        }

        internal void MoveRight()
        {
            // Mirrors MoveLeft against MaxX, with the same one-update overshoot and snap.
            if (Position.X <= MaxX)
            {
                Velocity = new Vector3(SPEED, 0, 0);
            }
            else
            {
                Position = new Vector3(MaxX, 0, 0);
            }
        }

        internal void Stop()
        {
            Velocity = Vector3.Zero;
        }

        internal void FireMissile()
        {
            // Launches only the first idle missile, starting it at the ship's position.
            foreach (Missile missile in _missiles)
            {
                if (!missile.IsAlive)
                {
                    missile.Position = this.Position;
                    missile.Launch();
                    break;
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Hits only count while the player is Playing, so missiles still flying during an
            // explosion or capture score nothing.
            if (_player.State == PlayerState.Playing)
            {
                CheckMissiles(SpaceShooterGame.Wave);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        internal virtual void Explode()
        {
            IsAlive = false;
            _player.Lives--;

            AudioController.Instance.PlayCue("GalagaExplode");

            // One hundred particles start at the ship's position and share its velocity.
            for (int i = 0; i < 100; i++)
            {
                SpaceShooterGame.ExplosionSystem.AddParticle(Position, Velocity);
            }

            if (!_player.IsDoubledUp)
                _player.State = PlayerState.Exploding;
        }

        internal void Start()
        {
            // Clears every missile so none from earlier play remain in flight.
            foreach (var missile in Missiles)
            {
                missile.IsAlive = false;
            }
        }

        public void CheckMissiles(Wave wave)
        {
            foreach (Missile missile in Missiles)
            {
                if (missile.IsAlive)
                {
                    foreach (EnemyShip ship in wave.Ships)
                    {
                        if (ship.IsAlive)
                        {
                            // Hit radius is 50 units, measured between the two positions.
                            if (VectorHelper.GetDistance(ship.Position, missile.Position) < 50)
                            {
                                missile.Explode();
                                // The score before this hit is kept so each threshold grants a
                                // ship only on the hit that crosses it: 9800 plus 400 gives 10200
                                // and one free ship, and later hits give none; a single hit
                                // crossing both thresholds grants one ship through the else
                                // branch.
                                int scoreBeforeThisShip = SpaceShooterGame.Score;
                                SpaceShooterGame.Score += ship.CalculateScore(this);

                                if (SpaceShooterGame.Score >= 10000 &&
                                    scoreBeforeThisShip < 10000)
                                    _player.AddFreeShip();
                                else if (SpaceShooterGame.Score >= 50000 &&
                                    scoreBeforeThisShip < 50000)
                                    _player.AddFreeShip();

                                MotherShip mother = ship as MotherShip;

                                if (mother != null)
                                {
                                    // The double-up starts at the mother ship's position, and this
                                    // test runs before ship.Explode.
                                    if (mother.IsShipCaptured && mother.IsHit)
                                    {
                                        _player.StartDoubleUp(mother.Position);
                                    }
                                }
                                ship.Explode();
                            }

                        }
                    }
                }
            }
        }
    }
}
