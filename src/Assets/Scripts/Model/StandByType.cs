namespace Assets.Scripts.Model
{
    public enum StandByType
    {
        Normal = 0,//正常待机
        /// <summary>
        /// Value 1 is unassigned; Normal 0 is the unset default.
        /// </summary>
        SingleHandKnife = 2,//单手刀待机
        DoubleHandKnife = 3,//双手刀待机
        SingleHandGun = 4,//单手枪待机
        DoubleHandGun = 5,//双手枪待机
        SingleHandKnifeShield = 6,//右手刀左手盾
    }
}
