namespace Assets.Scripts.Model
{
    public enum GateObjectType
    {
        None = 0,
        /// <summary>
        /// Codes 1 to 3, 5 and 6 are unassigned.
        /// </summary>
        NPCBornTrigger = 4,
        ObstacleTrigger = 7, // 障碍触发器
        PlayerBorn = 8,
        NPCBorn = 9,
        Door = 10,
        Swtich = 11,
        BreakItem = 12,
        Chair = 13,
        Bed = 14,
        Move_Box = 15,
        Missile = 16, // 导弹
        TipsTrigger = 17, // 提示触发器
        DramaTrigger = 18, // 剧情触发器
        DialogBoxTrigger = 19, // 对话框触发器
        Char = 20,// 角色
        StoryTrigger = 21,// 剧情触发器
        ObjStatus = 22, //状态链接物体
        NormalTriger = 23, // 普通触发器
        TreasureChestObj = 24,//宝箱
        SavePoint = 25, //作为存档点
        MonsterLairObj = 26, // 怪物巢穴对象
        MissileBorn = 27, // 导弹出生点
        MusicTrigger = 28, // 音乐触发器
        GreetingTrigger= 29, //欢迎触发器
        CharGroup=30,//角色组合
        /// <summary>
        /// 225, far past CharGroup's 30, and distinct from Char (20) and NPCBorn (9).
        /// </summary>
        NPC =225
    }
}
