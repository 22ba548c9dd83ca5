/*
 * Drives one enemy craft: while alive, each frame advances its current movement pattern, fires
 * from a pool of two missiles when armed, turns its model to face its velocity and dies once it
 * leaves the play area. Patterns form a linked chain; assigning one binds it to this ship and
 * starts it, and each pattern hands control to the next. Start revives the ship and picks a first
 * random fire delay. Explode and CalculateScore spawn particles in the game's explosion system and
 * score by relative speed plus distance to the player.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using MitaNex.SpaceShooter.Patterns;
using MitaNex.XnaEngine;
using MitaNex.XnaEngine.Particles;
using Microsoft.Xna.Framework.Audio;

namespace MitaNex.SpaceShooter.Enemies
{
    public class EnemyShip : ModelObject
    {
        /// <summary>
        /// Magnitude used only when Heading is assigned; changing it later does not rescale the
        /// current Velocity.
        /// </summary>
        private float _speed = 1000;
        private Vector3 _target;
        /// <summary>
        /// Fixed pool reused by FireMissile; a missile counts as free when it is not alive.
        /// </summary>
        private List<Missile> _missiles = new List<Missile>();
        private Pattern _pattern;
        private Wave _wave;
        private double _startDelay = 0;
        private bool _isStarted = false;
        private bool _isArmed = false;
        /// <summary>
        /// Seconds since the last launch, compared against _fireDelay, which is 0.2 s right after a
        /// shot and otherwise a random 1 to 5 s.
        /// </summary>
        private double _timeSinceLastFire = 0;
        private double _fireDelay = 0;

        public float Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        public Vector3 Target
        {
            get { return _target; }
            set { _target = value; }
        }

        public SpaceShooterGame SpaceShooterGame
        {
            get { return Game as SpaceShooterGame; }
        }

        /// <summary>
        /// Yaw in radians where 0 points along -Z, and the getter and setter are inverses: setting
        /// 0 gives angle π/2 and velocity (0, 0, -Speed), and reading that back gives Atan2(Speed,
        /// 0) − π/2 = 0. A zero velocity reads as 0.
        /// </summary>
        public float Heading
        {
            get
            {
                if (Velocity == Vector3.Zero)
                {
                    return 0f;
                }
                else
                {
                    return (float)Math.Atan2(-Velocity.Z, Velocity.X) - MathHelper.PiOver2;
                }
            }
            set
            {
                double angle = value + MathHelper.PiOver2;
                Velocity = new Vector3((float)(Speed * Math.Cos(angle)), 0f, (float)(-Speed * Math.Sin(angle)));
            }
        }

        public Pattern Pattern
        {
            get { return _pattern; }
            set 
            { 
                _pattern = value;
                if (_pattern != null)
                {
                    // Binding the ship also calls Start on the pattern, so a pattern starts the
                    // moment it becomes current.
                    _pattern.Ship = this;
                }
            }
        }

        public Wave Wave
        {
            get { return _wave; }
            set { _wave = value; }
        }

        public double StartDelay
        {
            get { return _startDelay; }
            set { _startDelay = value; }
        }

        public bool IsStarted
        {
            get { return _isStarted; }
            set { _isStarted = value; }
        }

        public bool IsArmed
        {
            get { return _isArmed; }
            set { _isArmed = value; }
        }

        public List<Missile> Missiles
        {
            get { return _missiles; }
        }

        public override ICamera Camera
        {
            get { return base.Camera; }
            set
            {
                // Missiles are separate components, so the camera is pushed to each one; otherwise
                // they would keep drawing with their old camera.
                base.Camera = value;
                foreach (Missile missile in Missiles)
                {
                    missile.Camera = value;
                }
            }
        }
        public EnemyShip(Game game)
            :base(game)
        {
            Scale = 10f;
            // Start replaces this 0.2 s delay with a random one.
            _fireDelay = .2;
        }

        public override void Initialize()
        {
            // The guard keeps repeated Initialize calls from creating extra missiles; each missile
            // is registered in Game.Components so the game updates and draws it apart from the
            // ship.
            if (Missiles.Count == 0)
            {
                for (int i = 0; i < 2; i++)
                {
                    Missile missile = new Missile(Game);
                    missile.Camera = Camera;
                    _missiles.Add(missile);
                    Game.Components.Add(missile);
                }
            }
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            if (IsAlive)
            {
                if (Pattern != null)
                {
                    // The pattern runs before Heading is read, so any velocity change it makes
                    // this frame shows up in Rotation.
                    Pattern.Update(gameTime);
                }
                if (IsArmed)
                {
                    _timeSinceLastFire += gameTime.ElapsedGameTime.TotalSeconds;
                    if (_timeSinceLastFire > _fireDelay)
                    {
                        FireMissile();
                    }
                }
                Rotation = new Vector3(0, Heading, 0.0f);
                base.Update(gameTime);
                // Leaving the box X in [-1200, 1200], Z in [-2000, 400] kills the ship; Y is not
                // checked.
                if (Position.X < -1200f || Position.X > 1200f || Position.Z < -2000f || Position.Z > 400f)
                {
                    IsAlive = false;
                }

            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (IsAlive)
            {
                base.Draw(gameTime);
            }
        }

        public virtual void Start()
        {
            // Sets IsAlive, which Update and Draw require, then rolls the first fire delay.
            IsAlive = true;
            IsStarted = true;
            SetFireDelay();
        }

        private void SetFireDelay()
        {
            // Bounds 1 and 5 seconds are passed to RandomHelper.
            _fireDelay = RandomHelper.NextDouble(1, 5);
        }

        public void FireMissile()
        {
            // Launches the first missile that is not alive. Each alive missile passed over
            // re-rolls the delay; if none is free nothing launches, _timeSinceLastFire keeps
            // growing, and Update tries again once it passes the new delay.
            foreach (Missile missile in _missiles)
            {
                if (!missile.IsAlive)
                {
                    missile.Position = Position;
                    missile.Launch();
                    // Turns the missile half a circle about Y and flips the Z of the velocity
                    // Launch gave it, then adds the ship's sideways speed so the shot inherits its
                    // drift; the 0.2 s delay lets the second missile follow quickly.
                    missile.Rotation = new Vector3(0, MathHelper.Pi, 0);
                    missile.Velocity = new Vector3(missile.Velocity.X, missile.Velocity.Y, -missile.Velocity.Z);
                    missile.Velocity += new Vector3(Velocity.X, 0, 0);
                    _timeSinceLastFire = 0;
                    _fireDelay = .2;
                    break;
                }
                SetFireDelay();
            }
        }

        internal virtual void Explode()
        {
            IsAlive = false;
            AudioController.Instance.PlayCue("Explosion");
            // Adds 100 particles at the ship's position, each carrying the ship's velocity, to the
            // shared explosion system.
            for (int i = 0; i < 100; i++)
            {
                SpaceShooterGame.ExplosionSystem.AddParticle(Position, Velocity);
            }
        }

        public void AddPattern(Pattern pattern)
        {
            // Only the first pattern is bound and started here; later ones are appended to the end
            // of the chain and start when the chain reaches them.
            if (Pattern == null)
            {
                Pattern = pattern;
            }
            else
            {
                Pattern currentPattern = Pattern;
                while (currentPattern.NextPattern != null)
                {
                    currentPattern = currentPattern.NextPattern;
                }
                currentPattern.NextPattern = pattern;
            }
        }

        internal int CalculateScore(PlayerShip playerShip)
        {
            Vector3 difference = (Velocity - playerShip.Velocity);
            Vector3 positionDifference = (Position - playerShip.Position);
            // Integer division truncates to tens: relative speed 250 and distance 380 give (250 +
            // 380) / 100 * 10 = 60. Any sum below 100 yields 0, which is raised to 1.
            int score = ((int)difference.Length() + (int)positionDifference.Length()) / 100 * 10;
            if (score == 0)
                return 1;
            return score;
        }
    }
}
