/*
 * A self-contained point-particle burst: Start seeds 100 particles at one position, Update ages
 * them and drops each once its burn time has passed, and Draw renders the survivors as one-pixel
 * points through a vertex-colored BasicEffect. Initialize must run before Draw because it creates
 * the effect and vertex declaration. The explosion counts as alive while any particle remains.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using MitaNex.XnaEngine;

namespace MitaNex.SpaceShooter
{
    public class Explosion
    {
        private const int PARTICLE_COUNT = 100;
        private List<ExplosionParticle> _particles = new List<ExplosionParticle>();
        private Vector3 _position;
        private VertexDeclaration _vertexDeclaration;
        private BasicEffect _basicEffect;
        private double _totalElapsedTime;

        public bool IsAlive
        {
            get { return _particles.Count > 0; }
            // Setting false ends the explosion at once by discarding all particles; setting true
            // does nothing.
            set { if (!value) _particles.Clear(); }
        }

        public Explosion()
        { }

        public void Initialize(GraphicsDevice graphicsDevice)
        {
            _vertexDeclaration = new VertexDeclaration(graphicsDevice, VertexPositionColor.VertexElements);
            _basicEffect = new BasicEffect(graphicsDevice, null);
            _basicEffect.VertexColorEnabled = true;
            _basicEffect.World = Matrix.Identity;
        }

        public void Start(Vector3 position, Vector3 velocity)
        {
            // Restarting discards any particles still burning from a previous burst and resets the
            // clock they are aged against.
            _totalElapsedTime = 0;
            _position = position;
            _particles.Clear();
            for (int i = 0; i < PARTICLE_COUNT; i++)
            {
                // The vertex
                VertexPositionColor vertex = new VertexPositionColor(_position, Color.White);
                // The velocity
                Vector3 xyzVelocity = velocity + new Vector3(RandomHelper.NextFloat(-100, 100), RandomHelper.NextFloat(-100, 100), RandomHelper.NextFloat(-100, 100));
                // The burn
                double burnTime = RandomHelper.NextDouble(0, 1);
                // Each particle inherits the source velocity plus a random offset of up to 100 per
                // axis and burns out after 0 to 1 s.
                _particles.Add(new ExplosionParticle(vertex, xyzVelocity, burnTime));
            }
        }

        public void Update(GameTime gameTime)
        {
            _totalElapsedTime += gameTime.ElapsedGameTime.TotalSeconds; 
            // Burn times count from Start, so a particle with burn time 0.4 is removed on the
            // first Update where the total passes 0.4, for example after frames summing to 0.45 s;
            // removal runs first so expired particles are not moved.
            _particles.RemoveAll(particle => particle.BurnTime < _totalElapsedTime);
            for (int i = 0; i < _particles.Count; i++)
            {
                _particles[i].Update(gameTime);
            }
        }

        public void Draw(GraphicsDeviceManager graphicsDeviceManager, Camera camera)
        {
            _basicEffect.View = camera.ViewMatrix;
            _basicEffect.Projection = camera.ProjectionMatrix;
            graphicsDeviceManager.GraphicsDevice.VertexDeclaration = _vertexDeclaration;
            _basicEffect.Begin();

            // Vertices are copied into a fresh array each frame because DrawUserPrimitives takes
            // an array, not the particle list.
            VertexPositionColor[] particlesVertices = new VertexPositionColor[_particles.Count];
            for (int i = 0; i < particlesVertices.Length; i++)
            {
                particlesVertices[i] = _particles[i].Vertex;
            }

            foreach (EffectPass pass in _basicEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                graphicsDeviceManager.GraphicsDevice.RenderState.PointSize = 1;
                graphicsDeviceManager.GraphicsDevice.DrawUserPrimitives(PrimitiveType.PointList, particlesVertices, 0, particlesVertices.Length);
                pass.End();
            }

            _basicEffect.End();
        }
    }
}
