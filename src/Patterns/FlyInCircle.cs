using System;
using System.Runtime.Serialization;
using Microsoft.Xna.Framework;

namespace MitaNex.SpaceShooter.Patterns
{
    /// <summary>
    /// Turns a ship along a circle of the given radius until it has turned Angle radians.
    /// </summary>
    [DataContract]
    public class FlyInCircle : Pattern
    {
        private float _radius;
        private float _direction;
        private float _angle;
        private float _angleLeft;

        [DataMember]
        public float Radius
        {
            get { return _radius; }
            set { _radius = value; }
        }

        /// <summary>
        /// +1 increases the ship's heading, -1 decreases it.
        /// </summary>
        [DataMember]
        public float Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        [DataMember]
        public float Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }

        public FlyInCircle()
        {
        }

        public FlyInCircle(float radius, float direction, float angle)
        {
            Radius = radius;
            Direction = direction;
            Angle = angle;
        }

        public override void Start()
        {
            _angleLeft = Angle;
        }

        public override void Update(GameTime gameTime)
        {
            // At Speed over Radius radians a second the ship keeps its speed along the circle; the
            // last step is cut to what is left, so the turn never goes past Angle.
            float step = Math.Min(Ship.Speed / Radius * (float)gameTime.ElapsedGameTime.TotalSeconds, _angleLeft);
            _angleLeft -= step;
            Ship.Heading += step * Direction;
            if (_angleLeft <= 0)
            {
                MoveToNextPattern(gameTime);
            }
        }

        public override string ToString()
        {
            return String.Format("Fly In Circle: Radius:{0:0.0} Direction:{1:0.0} Angle:{2:0.0}", Radius, Direction, Angle);
        }
    }
}
