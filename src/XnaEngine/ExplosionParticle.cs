using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MitaNex.XnaEngine
{
    /// <summary>
    /// One point of an explosion, flying at a fixed velocity; its owner drops it after BurnTime.
    /// </summary>
    public class ExplosionParticle
    {
        private VertexPositionColor _vertex;
        private Vector3 _velocity;
        private double _burnTime;

        public ExplosionParticle(VertexPositionColor vertex, Vector3 velocity, double burnTime)
        {
            _vertex = vertex;
            _velocity = velocity;
            _burnTime = burnTime;
        }

        public VertexPositionColor Vertex
        {
            get { return _vertex; }
        }

        public double BurnTime
        {
            get { return _burnTime; }
        }

        public void Update(GameTime gameTime)
        {
            _vertex.Position += _velocity * (float)gameTime.ElapsedGameTime.TotalSeconds;
        }
    }
}
