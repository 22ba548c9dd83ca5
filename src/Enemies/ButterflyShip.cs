/*
 * Enemy ship whose only difference from its base is the butterfly model it loads.
 */
using Microsoft.Xna.Framework;

namespace MitaNex.SpaceShooter.Enemies
{
    public class ButterflyShip : EnemyShip
    {
        public ButterflyShip(Game game) : base(game) 
        {
            ModelName = @"Models\GalagaButterfly";
        }
    }
}
