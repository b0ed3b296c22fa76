namespace Assets.Scripts.Model
{
    public enum PhaseType
    {
        /// <summary>
        /// Zero, so an unset field reads as AddSkill.
        /// </summary>
        AddSkill = 0, // 增加技能
        AddFightRoleAttribute = 1, // 添加攻防属性
        ChoisePassiveSkills =2, // 添加被动技能
        TwiceJump = 3 // 开启双段跳
    }
}
