/// <summary>
/// Physics layer numbers of game logic objects.
/// </summary>
public enum GameLayer
{
    /// <summary>
    /// Event triggers (story, rest point, NPC born, obstacle triggers).
    /// </summary>
    LayerEvent = 21,
}
