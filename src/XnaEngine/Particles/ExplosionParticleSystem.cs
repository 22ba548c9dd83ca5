/*
 * Keeps every live particle in one list, each tagged with an absolute burn time on the system's
 * own clock. Update advances that clock, drops the particles whose time has passed and moves the
 * rest. Draw sends all remaining vertices as a single point list through a vertex-coloured
 * BasicEffect. SetCamera needs Initialize to have run first, because the effect is created there.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MitaNex.XnaEngine.Particles
{
    /// <summary>
    /// One pool of explosion particles for the whole game. Each particle is made as an Explosion
    /// makes its own and burns for up to a second from when it was added.
    /// </summary>
    public class ExplosionParticleSystem : DrawableGameComponent
    {
        private List<ExplosionParticle> _particles = new List<ExplosionParticle>();
        private VertexDeclaration _vertexDeclaration;
        private BasicEffect _basicEffect;
        private double _totalElapsedTime;

        public ExplosionParticleSystem(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            _vertexDeclaration = new VertexDeclaration(GraphicsDevice, VertexPositionColor.VertexElements);
            // World stays identity because particle positions are already in world space.
            _basicEffect = new BasicEffect(GraphicsDevice, null);
            _basicEffect.VertexColorEnabled = true;
            _basicEffect.World = Matrix.Identity;
            base.Initialize();
        }

        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            VertexPositionColor vertex = new VertexPositionColor(position, Color.White);
            // Each axis gets a random extra speed between -100 and 100 on top of the given
            // velocity. For example, a velocity of (0,0,0) becomes anything inside a cube of
            // speeds centred on zero.
            Vector3 xyzVelocity = velocity + new Vector3(RandomHelper.NextFloat(-100, 100), RandomHelper.NextFloat(-100, 100), RandomHelper.NextFloat(-100, 100));
            // Burn times are on the system's own clock, so particles added later burn as long.
            double burnTime = _totalElapsedTime + RandomHelper.NextDouble(0, 1);
            _particles.Add(new ExplosionParticle(vertex, xyzVelocity, burnTime));
        }

        public void SetCamera(Matrix view, Matrix projection)
        {
            _basicEffect.View = view;
            _basicEffect.Projection = projection;
        }

        public override void Update(GameTime gameTime)
        {
            _totalElapsedTime += gameTime.ElapsedGameTime.TotalSeconds;
            // Expired particles are dropped before the rest move. The test is strict, so a
            // particle with burn time 2.5 is still moved and drawn in the frame that brings the
            // clock to exactly 2.5, and is removed in the first Update after that.
            _particles.RemoveAll(particle => particle.BurnTime < _totalElapsedTime);
            foreach (ExplosionParticle particle in _particles)
            {
                particle.Update(gameTime);
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // With no particles left, the device and effect are not touched at all.
            if (_particles.Count > 0)
            {
                GraphicsDevice.VertexDeclaration = _vertexDeclaration;
                _basicEffect.Begin();
                // Vertices are structs, so this array holds copies of the current positions, taken
                // fresh each frame for the draw call.
                VertexPositionColor[] particlesVertices = _particles.Select(particle => particle.Vertex).ToArray();
                foreach (EffectPass pass in _basicEffect.CurrentTechnique.Passes)
                {
                    pass.Begin();
                    GraphicsDevice.RenderState.PointSize = 1;
                    GraphicsDevice.DrawUserPrimitives(PrimitiveType.PointList, particlesVertices, 0, particlesVertices.Length);
                    pass.End();
                }
                _basicEffect.End();
            }
            base.Draw(gameTime);
        }
    }
}
