using System;

namespace GartemexUtils
{
    /// <summary>
    /// Keeps the source of random numbers that random choices draw from.
    /// </summary>
    public class Choose
    {
        private readonly Func<double> _random;

        public Choose(Func<double> random)
        {
            _random = random;
        }
    }
}
