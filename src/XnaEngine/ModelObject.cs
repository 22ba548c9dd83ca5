using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MitaNex.XnaEngine
{
    /// <summary>
    /// A model placed in the world that moves by its velocity. The game loop updates and draws it
    /// only while it is alive; an explicit Draw call always draws it.
    /// </summary>
    public class ModelObject : DrawableGameComponent
    {
        private string _modelName;
        private Model _model;
        private Vector3 _position;
        private Vector3 _velocity;
        private Vector3 _rotation;
        private float _scale = 1;
        private bool _isAlive;
        private ICamera _camera;

        public ModelObject(Game game)
            : base(game)
        {
            IsAlive = false;
        }

        public ModelObject(Game game, string modelName)
            : this(game)
        {
            _modelName = modelName;
        }

        public ModelObject(Game game, Model model)
            : this(game)
        {
            _model = model;
        }

        public string ModelName
        {
            get { return _modelName; }
            set { _modelName = value; }
        }

        public Model Model
        {
            get { return _model; }
            set { _model = value; }
        }

        public Vector3 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public Vector3 Velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        /// <summary>
        /// Radians about the X, Y and Z axes.
        /// </summary>
        public Vector3 Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        public float Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        /// <summary>
        /// Enabled and Visible follow it, so the game loop skips what is not alive.
        /// </summary>
        public bool IsAlive
        {
            get { return _isAlive; }
            set
            {
                _isAlive = value;
                Enabled = value;
                Visible = value;
            }
        }

        public virtual ICamera Camera
        {
            get { return _camera; }
            set { _camera = value; }
        }

        protected override void LoadContent()
        {
            LoadContent(Game.Content);
            base.LoadContent();
        }

        /// <summary>
        /// Loads the model that ModelName names, where it names one.
        /// </summary>
        public virtual void LoadContent(ContentManager contentManager)
        {
            if (!string.IsNullOrEmpty(ModelName))
            {
                Model = contentManager.Load<Model>(ModelName);
            }
        }

        public override void Update(GameTime gameTime)
        {
            Position += Velocity * (float)gameTime.ElapsedGameTime.TotalSeconds;
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            Matrix world = Matrix.CreateScale(Scale) * Matrix.CreateRotationX(Rotation.X) * Matrix.CreateRotationY(Rotation.Y)
                * Matrix.CreateRotationZ(Rotation.Z) * Matrix.CreateTranslation(Position);
            foreach (ModelMesh mesh in Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = world;
                    effect.View = Camera.ViewMatrix;
                    effect.Projection = Camera.ProjectionMatrix;
                }
                mesh.Draw();
            }
            base.Draw(gameTime);
        }
    }
}
