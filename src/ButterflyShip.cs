/*
 * An enemy ship that differs from its base class only by setting the butterfly model before the
 * base content loading runs.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MitaNex.SpaceShooter
{
    public class ButterflyShip : EnemyShip
    {

        public override void LoadContent(ContentManager contentManager)
        {
            Model = contentManager.Load<Model>("Models\\GalagaButterfly");

            base.LoadContent(contentManager);
        }
    }
}
