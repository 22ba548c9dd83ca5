/*
 * Keeps a ship on its current heading by turning its velocity into a target point, which the
 * inherited steering then flies to and finishes within 10 units of.
 */
using System;
using System.Runtime.Serialization;
using Microsoft.Xna.Framework;

namespace MitaNex.SpaceShooter.Patterns
{
    /// <summary>
    /// Keeps a ship flying in its current direction for a given distance.
    /// </summary>
    [DataContract]
    public class ContinueForward : MoveToTarget
    {
        private float _distance;

        [DataMember]
        public float Distance
        {
            get { return _distance; }
            set { _distance = value; }
        }

        public ContinueForward()
        {
        }

        public ContinueForward(float distance)
        {
            Distance = distance;
        }

        public override void Start()
        {
            Vector3 direction = Ship.Velocity;
            direction.Normalize();
            // For example, velocity (0,0,300), distance 200 and position (10,0,-500) give a unit
            // direction (0,0,1) and a target of (10,0,-300).
            Target = Ship.Position + direction * Distance;
        }

        public override string ToString()
        {
            return String.Format("Continue Forward: Distance:{0:0.0}", Distance);
        }
    }
}
