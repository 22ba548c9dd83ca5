using Microsoft.Xna.Framework;

namespace MitaNex.XnaEngine
{
    /// <summary>
    /// A camera that keeps looking at one point wherever it is moved.
    /// </summary>
    public class Camera : GameComponent, ICamera
    {
        private Vector3 _position;
        private Vector3 _lookAt;
        private Vector3 _up;
        private float _nearPlane;
        private float _farPlane;

        public Camera(Game game, Vector3 position, Vector3 lookAt, Vector3 up, float nearPlane, float farPlane)
            : base(game)
        {
            _position = position;
            _lookAt = lookAt;
            _up = up;
            _nearPlane = nearPlane;
            _farPlane = farPlane;
        }

        public Vector3 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public Matrix ViewMatrix
        {
            get { return Matrix.CreateLookAt(_position, _lookAt, _up); }
        }

        /// <summary>
        /// A quarter-pi field of view at the viewport's aspect ratio.
        /// </summary>
        public Matrix ProjectionMatrix
        {
            get { return Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, Game.GraphicsDevice.Viewport.AspectRatio, _nearPlane, _farPlane); }
        }

        public BoundingFrustum BoundingFrustum
        {
            get { return new BoundingFrustum(ViewMatrix * ProjectionMatrix); }
        }
    }
}
