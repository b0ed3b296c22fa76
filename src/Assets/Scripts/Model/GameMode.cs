namespace Assets.Scripts.Model
{
    /// <summary>
    /// Game modes compared with IMGame.GameModel.
    /// </summary>
    public static class GameMode
    {
        public const GameModelType Normal = GameModelType.Normal;
    }
}
