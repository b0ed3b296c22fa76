
namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// Numbers are sparse: 2, 6–8, 11–14, 16 and 17 name no member. Casting such a number still
    /// succeeds and yields an unnamed value, so a switch falls to its default.
    /// </summary>
    public enum GateModelType
    {
        Task                = 1, // 任务类型
        Tips                = 3, // NPC提示呼吸特效
        Drama               = 4, // 剧情     // 剧情对象
        DramaItem           = 5, // 剧情元素 // 剧情元件
        Story               = 9, // 剧情模型 - 触发器 // 剧本
        GateObj             = 10, // 闯关中物体激活 - 时间到了之后开始关闭 //（底力方尖碑启动时间到了之后，物件会自动关闭）
        GateObjExit         = 15, // 闯关中物体激活直到闯关失败 - 时间到了之后开始关闭 //（擂台TD-部件组激活，会激活刷新，直到闯关失败）
        GateObjDeath        = 18, // 当设定的物件死亡时，闯关模式激活相关联的GateModule
        GateObjHpStep       = 19, // 当设定的物件的血量到达某一血量阶段时，闯关模式激活相关联的GateModule  // （100%-66%-33%血量分界点时，激活相关联的GateModule） 

        TaskFailure         = 20, // 当任务失败时，激活GateModule里的物件（一般为闯关模式的失败处理）
        DoorOpened          = 21, // 关卡的门已经打开了,激活GateModule里的物件（一般为闯关模式的失败处理）
        CharEnterFight      = 22, // 角色进入战斗
        CharExitFight       = 23, // 角色退出战斗
        Prompt              = 24, // 提示
        DoorBeforOpen       = 25, // 关卡门开启之前
        DramaBegin          = 26, // 剧情开始,激活GateModule里的物件
        DramaItemBegin      = 27, // 剧情元件开始,激活GateModule里的物件
    }
}
