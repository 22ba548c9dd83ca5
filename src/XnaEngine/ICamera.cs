using Microsoft.Xna.Framework;

namespace MitaNex.XnaEngine
{
    /// <summary>
    /// The view and projection that a model is drawn with.
    /// </summary>
    public interface ICamera
    {
        Matrix ViewMatrix { get; }
        Matrix ProjectionMatrix { get; }
    }
}
