/*
 * Loads a high-score entry at content time, filling the given instance with a name and then a
 * score, in the order the writer stored them.
 */
using Microsoft.Xna.Framework.Content;

namespace MitaNex.SpaceShooter
{
    public class HighScoreDataReader : ContentTypeReader<HighScoreData>
    {
        protected override HighScoreData Read(ContentReader input, HighScoreData existingInstance)
        {
            existingInstance.Name = input.ReadString();
            existingInstance.Score = input.ReadInt32();

            return existingInstance;
        }
    }
}
