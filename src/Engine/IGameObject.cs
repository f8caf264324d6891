namespace Engine
{
    /// <summary>
    /// Marks what the world draws: sprites and game objects.
    /// </summary>
    public interface IGameObject
    {
    }
}
