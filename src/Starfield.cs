/*
 * Draws 100 white points that drift toward positive Z at 500 units per second, giving a sense of
 * forward flight. Stars are created on the first update by unprojecting random screen points, at
 * depths from 0.999 up to the viewport's max depth, into world space through the game camera. Each
 * update moves every star and re-seeds any that leave the camera frustum along the top edge of the
 * screen. Draw renders them as a point list with a vertex-coloured basic effect using the camera's
 * current view and projection.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MitaNex.XnaEngine;

namespace MitaNex.SpaceShooter
{
    /// <summary>
    /// There is a collection of 3d points that get drawn
    /// onto the screen.  When the points go past the camera,
    /// they are reset to a cluster around the camera's line of sight.
    /// </summary>
    public class Starfield : DrawableGameComponent
    {
        private const int STAR_COUNT = 100;
        /// <summary>
        /// Normalized depth floor for new stars; values this close to 1 place them near the far
        /// plane.
        /// </summary>
        private const float MIN_DEPTH = 0.999f;

        VertexPositionColor[] _stars;
        VertexDeclaration _vertexDeclaration;
        BasicEffect _basicEffect;

        public SpaceShooterGame SpaceShooterGame
        {
            get { return Game as SpaceShooterGame; }
        }

        public Starfield(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// The graphics component needs to access our VertexDeclaration
        /// and BasicEffect here, and we need to get them after the GraphicsDevice
        /// has been initialized
        /// </summary>
        public override void Initialize()
        {
            _vertexDeclaration = new VertexDeclaration(Game.GraphicsDevice, VertexPositionColor.VertexElements);

            _basicEffect = new BasicEffect(Game.GraphicsDevice, null);

            _basicEffect.VertexColorEnabled = true;
            _basicEffect.World = Matrix.Identity;

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            // Stars are built on the first update, so Update has to run before Draw or the draw
            // call receives a null array.
            if (_stars == null)
                Setup();

            for (int i = 0; i < _stars.Length; i++)
            {
                // The step scales with elapsed time: at 60 frames a second each star moves about
                // 8.3 units per frame.
                _stars[i].Position.Z += (float)gameTime.ElapsedGameTime.TotalSeconds * 500;

                // A point is either contained or outside, so any star that has left the view,
                // including past the near plane, is reused.
                if (SpaceShooterGame.Camera.BoundingFrustum.Contains(_stars[i].Position) != ContainmentType.Contains)
                {
                    // A screen Y of zero is the top row, so re-seeded stars appear along the top
                    // at a random width and depth.
                    _stars[i].Position = Game.GraphicsDevice.Viewport.Unproject(new Vector3(RandomHelper.NextFloat(0, Game.GraphicsDevice.Viewport.Width),
                       0, RandomHelper.NextFloat(MIN_DEPTH, Game.GraphicsDevice.Viewport.MaxDepth)),
                       SpaceShooterGame.Camera.ProjectionMatrix, SpaceShooterGame.Camera.ViewMatrix,
                       Matrix.Identity);
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            _basicEffect.View = SpaceShooterGame.Camera.ViewMatrix;
            _basicEffect.Projection = SpaceShooterGame.Camera.ProjectionMatrix;

            Game.GraphicsDevice.VertexDeclaration = _vertexDeclaration;

            _basicEffect.Begin();

            foreach (EffectPass pass in _basicEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                Game.GraphicsDevice.RenderState.PointSize = 1f;
                // Draws STAR_COUNT points, which matches the array length because Setup sizes it
                // with the same constant.
                Game.GraphicsDevice.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.PointList, _stars, 0, STAR_COUNT);

                pass.End();
            }

            _basicEffect.End();

            base.Draw(gameTime);
        }

        private void Setup()
        {
            _stars = new VertexPositionColor[STAR_COUNT];

            for (int i = 0; i < STAR_COUNT; i++)
            {
                // Initial stars use random X, Y and depth across the whole viewport, so the field
                // starts full rather than streaming in.
                Vector3 screenPosition =
                   new Vector3(RandomHelper.NextFloat(0, Game.GraphicsDevice.Viewport.Width), 
                       RandomHelper.NextFloat(0, Game.GraphicsDevice.Viewport.Height), RandomHelper.NextFloat(MIN_DEPTH, Game.GraphicsDevice.Viewport.MaxDepth));

                _stars[i] = new VertexPositionColor(
                   Game.GraphicsDevice.Viewport.Unproject(screenPosition,
                      SpaceShooterGame.Camera.ProjectionMatrix, SpaceShooterGame.Camera.ViewMatrix,
                      Matrix.Identity), Color.White);
            }

            base.LoadContent();
        }
    }
}
