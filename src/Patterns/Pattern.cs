/*
 * Base of the enemy movement patterns, which are linked into a chain through NextPattern.
 * Subclasses override Start and Update and call MoveToNextPattern when done; only NextPattern is
 * serialized, and the KnownType list lets the data contract serializer restore the listed
 * subclasses.
 */
using Microsoft.Xna.Framework;
using MitaNex.SpaceShooter.Enemies;
using System.Runtime.Serialization;

namespace MitaNex.SpaceShooter.Patterns
{
    [KnownType(typeof(FlyInCircle))]
    [KnownType(typeof(Hover))]
    [KnownType(typeof(MoveToFormation))]
    [KnownType(typeof(ContinueForward))]
    [KnownType(typeof(Attack))]
    [DataContract]
    [KnownType(typeof(MoveToTarget))]
    [KnownType(typeof(ArmWeapons))]
    public class Pattern
    {
        private EnemyShip _ship;
        private Pattern _nextPattern;

        public EnemyShip Ship
        {
            get { return _ship; }
            set 
            { 
                _ship = value;
                // Every assignment restarts the pattern, including reassignment to the same ship.
                Start();
            }
        }

        [DataMember]
        public Pattern NextPattern
        {
            get { return _nextPattern; }
            set { _nextPattern = value; }
        } 

        public Pattern()
        { }

        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual void Start()
        {
        }

        protected void MoveToNextPattern(GameTime gameTime)
        {
            // Assigning through EnemyShip.Pattern binds and starts the next pattern, which then
            // updates in this same frame so the ship does not idle; a null next pattern leaves the
            // ship without one.
            Ship.Pattern = NextPattern;
            if (Ship.Pattern != null)
            {
                Ship.Pattern.Update(gameTime);
            }
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
