/*
 * Holds Vector3 helpers: distance, rotation about Y, and conversion to and from the "X,Y,Z" text
 * that wave data stores.
 */
using System.Globalization;
using Microsoft.Xna.Framework;

namespace MitaNex.XnaEngine
{
    public static class VectorHelper
    {
        public static float GetDistance(Vector3 position1, Vector3 position2)
        {
            return Vector3.Distance(position1, position2);
        }

        /// <summary>
        /// Written as "X,Y,Z" in the invariant culture, so stored vectors read back the same on any
        /// machine.
        /// </summary>
        public static string ConvertVectorToString(this Vector3 vector)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", vector.X, vector.Y, vector.Z);
        }

        public static Vector3 ConvertStringToVector(string value)
        {
            // At least three comma-separated parts are needed, and fewer throw an index error. A
            // part that is not a number makes float.Parse throw, and parts after the third are
            // ignored. For example, "1.5,0,-2" gives (1.5, 0, -2).
            string[] parts = value.Split(',');
            return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture),
                float.Parse(parts[1], CultureInfo.InvariantCulture),
                float.Parse(parts[2], CultureInfo.InvariantCulture));
        }

        public static Vector3 RotateY(this Vector3 vector, float angle)
        {
            // Turns the vector angle radians about Y. For example, (1,0,0) turned by pi/2 gives
            // about (0,0,-1).
            return Vector3.Transform(vector, Matrix.CreateRotationY(angle));
        }
    }
}
