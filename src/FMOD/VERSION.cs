namespace FMOD
{
    /// <summary>
    /// Holds only constants; an instance carries no state.
    /// </summary>
    public class VERSION
    {
        public const int number = 0x00010605;
        public const string dll = "fmod";        /* Name of the dll.  Platforms other than Windows may add a prefix such as "lib" when trying to locate the library. */

        public VERSION()
        { }
    }
}
