/*
 * An enemy ship built from a Game that differs from its base class only by setting the bee model
 * before the base content loading runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MitaNex.SpaceShooter.Enemies
{
    public class BeeShip : EnemyShip
    {
        public BeeShip(Game game)
            : base(game)
        {
        }

        public override void LoadContent(ContentManager contentManager)
        {
            Model = contentManager.Load<Model>("Models\\GalagaBee");

            base.LoadContent(contentManager);
        }
    }
}
