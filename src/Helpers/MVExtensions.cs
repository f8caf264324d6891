/*
 * Treats a game object as boss-like when it is a Boss, Turret or DoubleGun instance.
 */
using Objects;

namespace Helpers
{
    public static class MvExtensions
    {
        public static bool IsBossType(this MetallicVoidObject obj)
        {
            if (obj is Boss || obj is Turret || obj is DoubleGun) return true;

            return false;
        }
    }
}
