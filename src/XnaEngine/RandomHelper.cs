/*
 * One shared Random serves the whole program. Results fall in [min, max): for example,
 * NextDouble(2, 8) with a draw of 0.5 gives 5.
 */
using System;

namespace MitaNex.XnaEngine
{
    public static class RandomHelper
    {
        private static Random _random = new Random();

        public static double NextDouble(double min, double max)
        {
            return min + _random.NextDouble() * (max - min);
        }

        public static float NextFloat(float min, float max)
        {
            return (float)NextDouble(min, max);
        }
    }
}
