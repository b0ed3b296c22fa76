namespace Assets.Scripts.UI
{
    /// <summary>
    /// Shared UI helpers imported with "using static"; the code calls none of them yet.
    /// </summary>
    public static class Comment
    {
    }
}
