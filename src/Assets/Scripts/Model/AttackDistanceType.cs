namespace Assets.Scripts.Model
{
    public enum AttackDistanceType
    {
        Normal = 0,
        /// <summary>
        /// Far, Near and Special are implicitly 1, 2 and 3.
        /// </summary>
        Far,//远距离
        Near,//近距离
        Special,//特殊距离
    }
}
