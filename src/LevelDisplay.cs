/*
 * Shows the current level as a row of shield models in the lower-right corner of the screen.
 * LoadLevels rebuilds the row from SpaceShooterGame.Level, and Update re-pins each shield to a
 * fixed screen spot every frame by unprojecting through the game camera, so the row stays put as
 * the camera moves. LoadContent must have loaded both models before LoadLevels runs.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MitaNex.XnaEngine;

namespace MitaNex.SpaceShooter
{
    public class LevelDisplay : DrawableGameComponent
    {
        private Model _singleLevelShield;
        private Model _fiveLevelShield;
        private List<ModelObject> _levelShields = new List<ModelObject>();
        private ICamera _camera;

        public ICamera Camera
        {
            get { return _camera; }
            set { _camera = value; }
        }

        public LevelDisplay(Game game)
            : base(game)
        { }

        protected override void LoadContent()
        {
            _singleLevelShield = Game.Content.Load<Model>(@"Models\GalagaLevelShield");
            _fiveLevelShield = Game.Content.Load<Model>(@"Models\GalagaLevelShield5");
            base.LoadContent();
        }

        public void LoadLevels(SpaceShooterGame game)
        {
            _levelShields.Clear();
            float xPosition = 500;
            // One single-level shield per level past a multiple of five, then one five-level
            // shield per full five: level 7 gives two singles and then one five-shield, and level
            // 0 gives none.
            for (int i = 0; i < game.Level % 5; i++)
            {
                ModelObject levelShield = new ModelObject(game, _singleLevelShield);
                // These world positions only hold until the next Update overwrites them.
                levelShield.Position = new Vector3(xPosition, 0, 50);
                levelShield.Scale = 5;
                levelShield.Camera = Camera;
                _levelShields.Add(levelShield);
                xPosition -= 20;
            }

            for (int i = 0; i < game.Level / 5; i++)
            {
                ModelObject levelShield = new ModelObject(game, _fiveLevelShield);
                levelShield.Position = new Vector3(xPosition - (40 * i), 0, 50);
                levelShield.Scale = 5;
                levelShield.Camera = Camera;
                _levelShields.Add(levelShield);
            }
        }

        public override void Update(GameTime gameTime)
        {
            SpaceShooterGame game = Game as SpaceShooterGame;
            for (int i = 0; i < _levelShields.Count; i++)
            {
                ModelObject modelObject = _levelShields[i];
                // Screen x steps 20 pixels left per shield from width − 40, y sits 40 pixels above
                // the bottom, and depth 0.999 puts it near the far plane; on an 800×600 viewport
                // three shields land at x = 760, 740, 720 with y = 560.
                modelObject.Position = Game.GraphicsDevice.Viewport.Unproject(new Vector3(Game.GraphicsDevice.Viewport.Width -40 - (20 * i), Game.GraphicsDevice.Viewport.Height - 40, 0.999f), game.Camera.ProjectionMatrix, game.Camera.ViewMatrix, Matrix.Identity);
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Shields are never added to Game.Components, so this Draw is what renders them.
            foreach (ModelObject modelObject in _levelShields)
            {
                modelObject.Draw(gameTime);
            }
            base.Draw(gameTime);
        }
    }
}
