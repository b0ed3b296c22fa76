namespace Assets.Scripts.Model.Entity
{
    // 跳跃
    public enum CheckJumpState
    {
        /// <summary>
        /// All implicit: None 0, Jump1 1, Jump2 2.
        /// </summary>
        None,
        Jump1,//可以一段跳
        Jump2,//可以2段跳
    }
}
