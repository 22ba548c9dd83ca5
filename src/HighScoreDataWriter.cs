/*
 * Serializes a high-score entry for the content pipeline as a string name followed by a 32-bit
 * score, and names the runtime reader that must read the fields back in this same order.
 */
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Intermediate;

namespace MitaNex.SpaceShooter
{
    [ContentTypeWriter]
    public class HighScoreDataWriter : ContentTypeWriter<HighScoreData>
    {
        protected override void Write(ContentWriter output, HighScoreData value)
        {
            output.Write(value.Name);
            output.Write(value.Score);
        }

        public override string GetRuntimeReader(Microsoft.Xna.Framework.TargetPlatform targetPlatform)
        {
            // Assembly-qualified type name the runtime uses to find the matching reader; it has to
            // follow that class if it is renamed or moved.
            return "MitaNex.SpaceShooter.HighScoreDataReader, MitaNex.SpaceShooter";
        }
    }
}
