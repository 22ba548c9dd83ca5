using System;
using System.Runtime.Serialization;
using Microsoft.Xna.Framework;
using MitaNex.XnaEngine;

namespace MitaNex.SpaceShooter.Patterns
{
    /// <summary>
    /// Moves a ship to a certain location.  It is topped off with max velocity.
    /// Not accurate for location - with high speed, ship might jump around a lot.  
    /// Handle that in MoveToFormation.
    /// </summary>
    [DataContract]
    public class MoveToTarget : Pattern
    {
        private Vector3 _target;

        [DataMember]
        public Vector3 Target
        {
            get { return _target; }
            set { _target = value; }
        }

        public MoveToTarget()
        {
        }

        public MoveToTarget(Vector3 target)
        {
            Target = target;
        }

        public override void Update(GameTime gameTime)
        {
            // The distance left to the target, which is normalized below to steer the ship.
            Vector3 velocity = Target - Ship.Position;
            // Within 10 units the target counts as reached; a fast ship may overshoot this band in
            // one frame.
            if (velocity.Length() < 10)
            {
                MoveToNextPattern(gameTime);
            }
            else
            {
                velocity.Normalize();
                // Velocity is rebuilt every frame, so the ship always heads straight at its target
                // at full speed.
                Ship.Velocity = velocity * Ship.Speed;
            }
        }

        public override string ToString()
        {
            return String.Format("Move To Target: Target:{0}", Target.ConvertVectorToString());
        }
    }
}
