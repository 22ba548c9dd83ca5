/*
 * Dive pattern for an enemy ship: Start points it along positive Z at its own speed, turned
 * randomly by up to 45 degrees either way, and arms it. Passing Z 100 wraps it back to Z -1600,
 * and crossing X beyond 400 or -400 while still heading outward hands control to a circling
 * pattern whose next pattern is this same attack, so the dive resumes after the turn.
 */
using System.Runtime.Serialization;
using MitaNex.XnaEngine;
using Microsoft.Xna.Framework;

namespace MitaNex.SpaceShooter.Patterns
{
    [DataContract]
    public class Attack : Pattern
    {
        public Attack()
        {
        }

        public override void Start()
        {
            Ship.Velocity = new Vector3(0, 0, Ship.Speed);
            //Randomize the trajectory a little bit
            Ship.Velocity = Ship.Velocity.RotateY(RandomHelper.NextFloat(-MathHelper.PiOver4, MathHelper.PiOver4));
            Ship.IsArmed = true;
            base.Start();
        }

        public override void Update(GameTime gameTime)
        {
            if (Ship.Position.Z > 100)
            {
                Ship.Position = new Vector3(Ship.Position.X, Ship.Position.Y, -1600);
            }

            if (Ship.Position.X > 400 && Ship.Velocity.X > 0)
            {
                // The circle's direction sign is opposite on each side, and the heading is
                // reversed by adding Pi, so the ship turns back toward the centre.
                NextPattern = new FlyInCircle(200, 1.0f, -Ship.Heading + MathHelper.Pi);
                NextPattern.NextPattern = this;
                MoveToNextPattern(gameTime);
            }
            else if (Ship.Position.X < -400 && Ship.Velocity.X < 0)
            {
                NextPattern = new FlyInCircle(200, -1.0f, -Ship.Heading + MathHelper.Pi);
                NextPattern.NextPattern = this;
                MoveToNextPattern(gameTime);
            }
            else
            {
                base.Update(gameTime);
            }
        }
    }
}
