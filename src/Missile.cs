/*
 * A player projectile: launching marks it alive and sends it toward negative Z at 1000 units per
 * step of velocity, and it dies once it leaves the Z band from -2000 to 100 or explodes.
 */
using Microsoft.Xna.Framework;
using MitaNex.XnaEngine;

namespace MitaNex.SpaceShooter
{
    public class Missile : ModelObject
    {
        public Missile(Game game)
            : base(game)
        {
            ModelName = "Models\\GalagaMissile";
            Scale = 50;
        }

        public override void Update(GameTime gameTime)
        {
            if (Position.Z < -2000 || Position.Z > 100)
            {
                IsAlive = false;
            }

            base.Update(gameTime);
        }

        internal void Launch()
        {
            IsAlive = true;
            Velocity = new Vector3(0, 0, -1000);
            AudioController.Instance.PlayCue("MissileLaunch");
        }

        internal void Explode()
        {
            IsAlive = false;
        }
    }
}
