/*
 * Deterministic xorshift generator: a new instance given a seed produces the same sequence as any
 * other new instance given that seed.
 */
namespace SaveThePrincessProject.Towers.Builders
{
    public class RandomFake
    {
        private uint t;
        private uint x = 123456789;
        private uint y = 362436069;
        private uint z = 521288629;
        /// <summary>
        /// Static, so all instances share w, and every construction overwrites it with the seed.
        /// </summary>
        public static uint w = 88675123;

        public RandomFake(uint seed = 88675123)
        {
            w = seed;
        }

        public int NextInt()
        {
            return (int)xor128();
        }

        public int Next(uint module)
        {
            // A module of 0 throws DivideByZeroException.
            return (int)(xor128() % module);
        }

        public double NextDouble()
        {
            // Returns 0.00 to 0.99 in steps of 0.01.
            return (Next(100)) / 100.0;
        }

        public bool NextBool()
        {
            return xor128() % 2 == 0;
        }

        private uint xor128()
        {
            t = x ^ (x << 11);

            x = y;
            y = z;
            z = w;

            w = (w ^ (w >> 19)) ^ (t ^ (t >> 8));
            return w;
        }
    }
}
