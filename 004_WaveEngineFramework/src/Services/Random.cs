namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// Random numbers for the game.
    /// </summary>
    public sealed class Random : Service
    {
        /// <summary>
        /// The generator.
        /// </summary>
        private global::System.Random random;

        /// <summary>
        /// Initializes a new instance of the <see cref="Random"/> class.
        /// </summary>
        public Random()
        {
            this.random = new global::System.Random();
        }

        /// <summary>
        /// Returns a number from 0 up to, not including, 1.
        /// </summary>
        /// <returns>The number.</returns>
        public double NextDouble()
        {
            return this.random.NextDouble();
        }

        /// <summary>
        /// Returns a non-negative integer.
        /// </summary>
        /// <returns>The integer.</returns>
        public int NextInt()
        {
            return this.random.Next();
        }

        /// <summary>
        /// Returns an integer from 0 up to, not including, max.
        /// </summary>
        /// <param name="max">The exclusive upper bound.</param>
        /// <returns>The integer.</returns>
        public int Next(int max)
        {
            return this.random.Next(max);
        }

        /// <summary>
        /// Returns an integer from min up to, not including, max.
        /// </summary>
        /// <param name="min">The inclusive lower bound.</param>
        /// <param name="max">The exclusive upper bound.</param>
        /// <returns>The integer.</returns>
        public int Next(int min, int max)
        {
            return this.random.Next(min, max);
        }

        /// <summary>
        /// Returns true or false with equal chance.
        /// </summary>
        /// <returns>The value.</returns>
        public bool NextBool()
        {
            return this.random.Next(2) == 0;
        }

        /// <summary>
        /// Nothing to initialize.
        /// </summary>
        protected override void Initialize()
        {
        }
    }
}
