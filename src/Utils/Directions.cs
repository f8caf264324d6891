/*
 * Defines the four directions as enum constants, where Up is 0 and Right is 3.
 */
namespace Utils
{
    public enum Directions
    {
        Up,
        Down,
        Left,
        Right
    };
}
