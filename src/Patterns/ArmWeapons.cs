using System.Runtime.Serialization;
using Microsoft.Xna.Framework;

namespace MitaNex.SpaceShooter.Patterns
{
    [DataContract]
    public class ArmWeapons : Pattern
    {
        public ArmWeapons()
        {
        }

        public override void Update(GameTime gameTime)
        {
            // Arming takes no time: the next pattern runs in this same frame.
            Ship.IsArmed = true;
            MoveToNextPattern(gameTime);
        }

        public override string ToString()
        {
            return "Arm Weapons";
        }
    }
}
