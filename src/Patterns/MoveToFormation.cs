/*
 * Sends a ship back to its formation slot: Start copies the ship's stored target, and the
 * inherited steering flies there and ends the pattern on arrival.
 */
using System.Runtime.Serialization;
using MitaNex.XnaEngine;
using Microsoft.Xna.Framework;

namespace MitaNex.SpaceShooter.Patterns
{
    [DataContract]
    public class MoveToFormation : MoveToTarget
    {
        public MoveToFormation()
        {
        }

        public override void Start()
        {
            Target = Ship.Target;
        }

        public override string ToString()
        {
            return "Move To Formation";
        }

    }
}
