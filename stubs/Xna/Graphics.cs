// Stand-in for XNA Framework 3.1: the graphics device and what is drawn with it. Text drawn by a
// SpriteBatch is kept as the frame's screen; models, points and effects are accepted and not shown.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Num = System.Numerics;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum PrimitiveType { PointList = 1 }

    public struct Color
    {
        private readonly uint _packedValue;

        private Color(uint packedValue)
        {
            _packedValue = packedValue;
        }

        public static Color Black { get { return new Color(0xFF000000); } }
        public static Color White { get { return new Color(0xFFFFFFFF); } }
        public static Color Red { get { return new Color(0xFFFF0000); } }
        public static Color Yellow { get { return new Color(0xFFFFFF00); } }
    }

    public struct Viewport
    {
        private int _width;
        private int _height;

        internal Viewport(int width, int height)
        {
            _width = width;
            _height = height;
        }

        /// <summary>
        /// In this stub X and Y are fixed at 0 and the depth range at 0 to 1, whereas XNA's
        /// Viewport lets each of them be set.
        /// </summary>
        public int X { get { return 0; } }
        public int Y { get { return 0; } }
        public int Width { get { return _width; } }
        public int Height { get { return _height; } }
        public float MinDepth { get { return 0f; } }
        public float MaxDepth { get { return 1f; } }
        public float AspectRatio { get { return (float)_width / _height; } }

        /// <summary>
        /// Turns a screen point with a depth between MinDepth and MaxDepth back into world space.
        /// </summary>
        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Num.Matrix4x4 inverse;
            Num.Matrix4x4.Invert(world.Value * view.Value * projection.Value, out inverse);
            Num.Vector4 clip = new Num.Vector4(
                (source.X - X) / Width * 2 - 1,
                1 - (source.Y - Y) / Height * 2,
                (source.Z - MinDepth) / (MaxDepth - MinDepth),
                1);
            Num.Vector4 point = Num.Vector4.Transform(clip, inverse);
            return new Vector3(point.X / point.W, point.Y / point.W, point.Z / point.W);
        }
    }

    public class GraphicsDevice
    {
        private readonly Viewport _viewport;
        private readonly RenderState _renderState = new RenderState();
        private readonly List<string> _drawnText = new List<string>();
        private VertexDeclaration _vertexDeclaration;

        internal GraphicsDevice(Viewport viewport)
        {
            _viewport = viewport;
        }

        public Viewport Viewport { get { return _viewport; } }
        public RenderState RenderState { get { return _renderState; } }
        public VertexDeclaration VertexDeclaration { get { return _vertexDeclaration; } set { _vertexDeclaration = value; } }

        internal List<string> DrawnText { get { return _drawnText; } }

        /// <summary>
        /// In this stub this does nothing, whereas XNA fills the render target with the color.
        /// </summary>
        public void Clear(Color color)
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
        }
    }

    public class RenderState
    {
        private float _pointSize = 1;

        public float PointSize { get { return _pointSize; } set { _pointSize = value; } }
    }

    public struct VertexElement
    {
    }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
        }
    }

    public struct VertexPositionColor
    {
        public static readonly VertexElement[] VertexElements = new VertexElement[2];

        public Vector3 Position;
        public Color Color;

        public VertexPositionColor(Vector3 position, Color color)
        {
            Position = position;
            Color = color;
        }
    }

    public class SpriteBatch
    {
        private readonly GraphicsDevice _graphicsDevice;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            _graphicsDevice = graphicsDevice;
        }

        public void Begin()
        {
        }

        public void End()
        {
        }

        /// <summary>
        /// This keeps only the text and drops the font, position and color, and it works without
        /// Begin. XNA draws the string, and throws if Begin was not called first.
        /// </summary>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            _graphicsDevice.DrawnText.Add(text);
        }
    }

    /// <summary>
    /// Every character takes one fixed cell.
    /// </summary>
    public class SpriteFont
    {
        private const float CellWidth = 10;
        private const float CellHeight = 20;

        internal SpriteFont()
        {
        }

        /// <summary>
        /// A line's width is its character count times 10, and the height is the line count times
        /// 20, so "ab\ncde" measures 30 by 40. XNA measures with each glyph's own width and the
        /// font's line spacing.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            return new Vector2(lines.Max(line => line.Length) * CellWidth, lines.Length * CellHeight);
        }
    }

    public sealed class EffectPool
    {
        private EffectPool()
        {
        }
    }

    public class Effect
    {
        private readonly EffectTechnique _currentTechnique = new EffectTechnique();

        protected Effect()
        {
        }

        public EffectTechnique CurrentTechnique { get { return _currentTechnique; } }

        /// <summary>
        /// Begin and End do nothing here, and so does the single pass of every technique, whereas
        /// in XNA they apply the effect to the device.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public sealed class EffectTechnique
    {
        private readonly EffectPassCollection _passes = new EffectPassCollection();

        internal EffectTechnique()
        {
        }

        public EffectPassCollection Passes { get { return _passes; } }
    }

    public sealed class EffectPassCollection : ReadOnlyCollection<EffectPass>
    {
        internal EffectPassCollection()
            : base(new EffectPass[] { new EffectPass() })
        {
        }
    }

    public sealed class EffectPass
    {
        internal EffectPass()
        {
        }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class BasicEffect : Effect
    {
        private Matrix _world;
        private Matrix _view;
        private Matrix _projection;
        private bool _vertexColorEnabled;

        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
        {
        }

        public Matrix World { get { return _world; } set { _world = value; } }
        public Matrix View { get { return _view; } set { _view = value; } }
        public Matrix Projection { get { return _projection; } set { _projection = value; } }
        public bool VertexColorEnabled { get { return _vertexColorEnabled; } set { _vertexColorEnabled = value; } }

        public void EnableDefaultLighting()
        {
        }
    }

    /// <summary>
    /// Content loads every model blank: it has no meshes.
    /// </summary>
    public class Model
    {
        private readonly ModelMeshCollection _meshes = new ModelMeshCollection();

        internal Model()
        {
        }

        public ModelMeshCollection Meshes { get { return _meshes; } }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection()
            : base(new List<ModelMesh>())
        {
        }
    }

    public sealed class ModelMesh
    {
        private readonly ModelEffectCollection _effects = new ModelEffectCollection();

        internal ModelMesh()
        {
        }

        public ModelEffectCollection Effects { get { return _effects; } }

        public void Draw()
        {
        }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection()
            : base(new List<Effect>())
        {
        }
    }
}
