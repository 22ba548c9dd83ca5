/*
 * A two-hit enemy ship that also tracks capturing the player's ship. The first Explode call only
 * marks it hit and swaps to the second model, and a later call runs the base explosion. Capture
 * marks a ship as held and has the game capture the player ship. Start puts back the first model
 * and clears all three flags.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MitaNex.SpaceShooter.Enemies
{
    public class MotherShip : EnemyShip
    {
        private bool _isHit;
        private bool _isCapturingShip;
        private bool _isShipCaptured;
        private Model _model1;
        private Model _model2;

        public bool IsHit
        {
            get { return _isHit; }
        }

        /// <summary>
        /// The beam is on only while attacking, with no ship held or being captured.
        /// </summary>
        public bool IsTractorBeamActive
        {
            get { return IsAlive && IsArmed && !_isShipCaptured && !_isCapturingShip; }
        }

        public bool IsCapturingShip
        {
            get { return _isCapturingShip; }
            set { _isCapturingShip = value; }
        }

        public bool IsShipCaptured
        {
            get { return _isShipCaptured; }
        }

        public MotherShip(Game game)
            : base(game)
        {
        }

        public override void LoadContent(ContentManager contentManager)
        {
            Model = contentManager.Load<Model>("Models\\GalagaMotherShip1");
            // _model1 keeps the first model so that Start can put it back after a hit has swapped
            // in the second one.
            _model1 = Model;

            _model2 = contentManager.Load<Model>("Models\\GalagaMotherShip2");

            base.LoadContent(contentManager);
        }

        public override void Start()
        {
            Model = _model1;
            // The same ships fly again each round, so the hit and any capture are cleared too.
            _isHit = false;
            _isCapturingShip = false;
            _isShipCaptured = false;
            base.Start();
        }

        public void Capture()
        {
            _isShipCaptured = true;
            _isCapturingShip = false;
            SpaceShooterGame.CapturePlayerShip();
        }

        internal override void Explode()
        {
            // On the first hit the ship survives, marked as hit and drawn with the second model;
            // only a second call runs the base explosion.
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
