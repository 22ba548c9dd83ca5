using System.Runtime.Serialization;
using MitaNex.XnaEngine;
using Microsoft.Xna.Framework;

namespace MitaNex.SpaceShooter.Patterns
{
    /// <summary>
    /// Holds a ship still on its formation slot for a random few seconds.
    /// </summary>
    [DataContract]
    public class Hover : Pattern
    {
        private double _hoverTime;
        private double _elapsedTime;

        public Hover()
        {
        }

        public override void Start()
        {
            _hoverTime = RandomHelper.NextDouble(2, 8);
            _elapsedTime = 0;
        }

        public override void Update(GameTime gameTime)
        {
            _elapsedTime += gameTime.ElapsedGameTime.TotalSeconds;
            if (_elapsedTime > _hoverTime)
            {
                // A ship with nothing left to fly goes on to attack.
                if (NextPattern == null)
                {
                    NextPattern = new Attack();
                }
                MoveToNextPattern(gameTime);
            }
            else
            {
                Ship.Velocity = Vector3.Zero;
                Ship.Position = Ship.Target;
            }
        }

        public override string ToString()
        {
            return "Hover";
        }
    }
}
