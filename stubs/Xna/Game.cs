// Stand-in for XNA Framework 3.1: the game loop and its components. Each frame reads one line of
// standard input as the keyboard, advances game time by 1/60 s, updates and draws; the text that a
// frame draws is the screen, written to standard output whenever it differs from the frame before.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public class Game : IDisposable
    {
        private static readonly TimeSpan FrameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        private readonly GameComponentCollection _components;
        private readonly ContentManager _content = new ContentManager();
        private GraphicsDeviceManager _graphicsDeviceManager;
        private bool _isInitialized;
        private bool _isExiting;

        public Game()
        {
            _components = new GameComponentCollection(this);
        }

        public GameComponentCollection Components { get { return _components; } }
        public ContentManager Content { get { return _content; } }
        public GraphicsDevice GraphicsDevice { get { return _graphicsDeviceManager.GraphicsDevice; } }

        internal GraphicsDeviceManager GraphicsDeviceManager { set { _graphicsDeviceManager = value; } }
        internal bool IsInitialized { get { return _isInitialized; } }

        public void Run()
        {
            _graphicsDeviceManager.CreateDevice();
            Initialize();

            TimeSpan totalGameTime = TimeSpan.Zero;
            string screen = string.Empty;
            for (int frame = 1; !_isExiting; frame++)
            {
                string line = Console.In.ReadLine();
                // Reaching the end of standard input ends the loop just as Exit does, which XNA's
                // window loop has no counterpart for.
                if (line == null)
                {
                    break;
                }
                Keyboard.SetState(line);
                totalGameTime += FrameTime;
                GameTime gameTime = new GameTime(totalGameTime, FrameTime, totalGameTime, FrameTime);

                Update(gameTime);
                if (_isExiting)
                {
                    break;
                }

                GraphicsDevice.DrawnText.Clear();
                Draw(gameTime);
                string drawn = string.Join(" | ", GraphicsDevice.DrawnText).Replace("\n", "\\n");
                if (drawn != screen)
                {
                    Console.Out.WriteLine(frame + ": " + drawn);
                    screen = drawn;
                }
            }
        }

        public void Exit()
        {
            _isExiting = true;
        }

        /// <summary>
        /// This stub's Dispose does nothing, whereas XNA's Game releases its components and
        /// graphics device here.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Initializes every component, those added while this runs included, then loads content.
        /// </summary>
        protected virtual void Initialize()
        {
            for (int i = 0; i < _components.Count; i++)
            {
                _components[i].Initialize();
            }
            _isInitialized = true;
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent component in _components.OfType<GameComponent>().OrderBy(c => c.UpdateOrder).ToList())
            {
                if (component.Enabled)
                {
                    component.Update(gameTime);
                }
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (DrawableGameComponent component in _components.OfType<DrawableGameComponent>().OrderBy(c => c.DrawOrder).ToList())
            {
                if (component.Visible)
                {
                    component.Draw(gameTime);
                }
            }
        }
    }

    public interface IGameComponent
    {
        void Initialize();
    }

    /// <summary>
    /// A component added once the game has been initialized is initialized as it is added.
    /// </summary>
    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
        private readonly Game _game;

        internal GameComponentCollection(Game game)
        {
            _game = game;
        }

        protected override void InsertItem(int index, IGameComponent item)
        {
            base.InsertItem(index, item);
            if (_game.IsInitialized)
            {
                item.Initialize();
            }
        }
    }

    public class GameComponent : IGameComponent
    {
        private readonly Game _game;
        private bool _enabled = true;
        private int _updateOrder;

        public GameComponent(Game game)
        {
            _game = game;
        }

        public Game Game { get { return _game; } }
        public bool Enabled { get { return _enabled; } set { _enabled = value; } }
        public int UpdateOrder { get { return _updateOrder; } set { _updateOrder = value; } }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    public class DrawableGameComponent : GameComponent
    {
        private bool _visible = true;
        private int _drawOrder;

        public DrawableGameComponent(Game game)
            : base(game)
        {
        }

        public bool Visible { get { return _visible; } set { _visible = value; } }
        public int DrawOrder { get { return _drawOrder; } set { _drawOrder = value; } }
        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }

        public override void Initialize()
        {
            base.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }
    }

    public class GameTime
    {
        private readonly TimeSpan _elapsedGameTime;

        /// <summary>
        /// Only elapsed game time is kept. The total and real-time arguments are dropped, unlike
        /// XNA's GameTime, which exposes all four.
        /// </summary>
        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            _elapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get { return _elapsedGameTime; } }
    }

    /// <summary>
    /// The device is made when the game runs, with the preferred back-buffer size as its viewport.
    /// </summary>
    public class GraphicsDeviceManager
    {
        private GraphicsDevice _graphicsDevice;
        private int _preferredBackBufferWidth = 800;
        private int _preferredBackBufferHeight = 600;
        private bool _isFullScreen;

        public GraphicsDeviceManager(Game game)
        {
            game.GraphicsDeviceManager = this;
        }

        public GraphicsDevice GraphicsDevice { get { return _graphicsDevice; } }
        public int PreferredBackBufferWidth { get { return _preferredBackBufferWidth; } set { _preferredBackBufferWidth = value; } }
        public int PreferredBackBufferHeight { get { return _preferredBackBufferHeight; } set { _preferredBackBufferHeight = value; } }
        public bool IsFullScreen { get { return _isFullScreen; } set { _isFullScreen = value; } }

        /// <summary>
        /// This only flips the flag, whereas XNA also switches the window between windowed and
        /// full-screen mode.
        /// </summary>
        public void ToggleFullScreen()
        {
            _isFullScreen = !_isFullScreen;
        }

        internal void CreateDevice()
        {
            _graphicsDevice = new GraphicsDevice(new Viewport(_preferredBackBufferWidth, _preferredBackBufferHeight));
        }
    }
}
