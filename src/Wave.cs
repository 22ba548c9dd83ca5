using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Microsoft.Xna.Framework;
using MitaNex.SpaceShooter.Enemies;
using MitaNex.SpaceShooter.Patterns;
using MitaNex.SpaceShooter.WaveMetaData;
using MitaNex.XnaEngine;

namespace MitaNex.SpaceShooter
{
    /// <summary>
    /// The ships of one WaveData. Only the current wave is in the game's components, so the wave
    /// updates and draws its own ships.
    /// </summary>
    public class Wave : DrawableGameComponent
    {
        private string _name;
        private string _soundCue;
        private bool _isChallengeStage;
        private ICamera _camera;
        private List<EnemyShip> _ships = new List<EnemyShip>();
        // The group each ship of _ships belongs to, at the same index.
        private List<ShipGroup> _groups = new List<ShipGroup>();
        private double _elapsedTime;
        private bool _isRunning;

        public string Name
        {
            get { return _name; }
        }

        public string SoundCue
        {
            get { return _soundCue; }
        }

        public bool IsChallengeStage
        {
            get { return _isChallengeStage; }
        }

        public ICamera Camera
        {
            get { return _camera; }
            set { _camera = value; }
        }

        public List<EnemyShip> Ships
        {
            get { return _ships; }
        }

        public bool IsComplete
        {
            get { return _ships.TrueForAll(ship => ship.IsStarted && !ship.IsAlive); }
        }

        public Wave(Game game, WaveData data)
            : base(game)
        {
            _name = data.Name;
            _soundCue = data.SoundCue;
            _isChallengeStage = data.IsChallengeStage;
            foreach (ShipGroup group in data.Groups)
            {
                for (int i = 0; i < group.Ships.Count; i++)
                {
                    // ShipType is the class name of an enemy in this ship's namespace.
                    Type type = Type.GetType(typeof(EnemyShip).Namespace + "." + group.Ships[i].ShipType);
                    EnemyShip ship = (EnemyShip)Activator.CreateInstance(type, game);
                    ship.Wave = this;
                    // Each ship leaves Interval seconds after the one before it in its group.
                    ship.StartDelay = group.StartDelay + i * group.Interval;
                    ship.Target = VectorHelper.ConvertStringToVector(group.Ships[i].Target);
                    _ships.Add(ship);
                    _groups.Add(group);
                }
            }
        }

        public override void Initialize()
        {
            foreach (EnemyShip ship in _ships)
            {
                ship.Camera = Camera;
                ship.Initialize();
            }
            base.Initialize();
        }

        public void Start()
        {
            Stop();
            _elapsedTime = 0;
            _isRunning = true;
        }

        public void Stop()
        {
            _isRunning = false;
            foreach (EnemyShip ship in _ships)
            {
                ship.IsStarted = false;
                ship.IsAlive = false;
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (_isRunning)
            {
                _elapsedTime += gameTime.ElapsedGameTime.TotalSeconds;
                for (int i = 0; i < _ships.Count; i++)
                {
                    EnemyShip ship = _ships[i];
                    if (!ship.IsStarted && _elapsedTime >= ship.StartDelay)
                    {
                        ShipGroup group = _groups[i];
                        // Position and velocity come first: setting Pattern starts it, and
                        // patterns read them when they start.
                        ship.Position = VectorHelper.ConvertStringToVector(group.StartPosition);
                        ship.Velocity = VectorHelper.ConvertStringToVector(group.StartVelocity);
                        ship.IsArmed = false;
                        // A pattern holds its ship, so every launch flies its own copy of the
                        // group's chain.
                        ship.Pattern = CopyPattern(group.Pattern);
                        ship.Start();
                    }
                }
            }
            foreach (EnemyShip ship in _ships)
            {
                ship.Update(gameTime);
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (EnemyShip ship in _ships)
            {
                ship.Draw(gameTime);
            }
            base.Draw(gameTime);
        }

        private static Pattern CopyPattern(Pattern pattern)
        {
            DataContractSerializer dcs = new DataContractSerializer(typeof(Pattern));
            using (MemoryStream stream = new MemoryStream())
            {
                dcs.WriteObject(stream, pattern);
                stream.Position = 0;
                return (Pattern)dcs.ReadObject(stream);
            }
        }
    }
}
