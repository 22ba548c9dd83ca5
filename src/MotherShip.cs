using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MitaNex.SpaceShooter
{
    public class MotherShip : EnemyShip
    {
        private bool _isHit;
        private Model _model1;
        private Model _model2;

        public override void LoadContent(ContentManager contentManager)
        {
            Model = contentManager.Load<Model>("Models\\GalagaMotherShip1");
            // The undamaged model is kept so Start can switch back to it after the damaged one was
            // shown.
            _model1 = Model;

            _model2 = contentManager.Load<Model>("Models\\GalagaMotherShip2");

            base.LoadContent(contentManager);
        }

        public override void Start()
        {
            Model = _model1;
            base.Start();
        }

        internal override void Explode()
        {
            // The first hit only swaps in the damaged model; the base explosion runs only once a
            // hit has already landed.
            if (_isHit)
                base.Explode();
            else
            {
                _isHit = true;
                Model = _model2;
            }
        }
    }
}
