public enum MarkType
{
    Unknow = 0,
    TransmissionPoint,//传送点 
    GateExit, //关卡出口
    Chest, // 宝箱
    GreenDoor, //绿色玄关
    WhiteDoor,  //白色玄关
    YellowDoor, // 小屋门
    //方便使用
    Maplogo_ERZA,
    Maplogo_warp_in, //传送点
    Maplogo_in,  //白色玄关
    Maplogo_warp, // 绿色玄关
    Maplogo_exit,  // 关卡出口
    Maplogo_treasure_Open,
    Maplogo_treasure_close,
    Maplogo_treasure_Open_blue,
    Maplogo_treasure_close_blue,
    Maplogo_door_green,
    Maplogo_door_white,
    Maplogo_door_yellow,
    Maplogo_props
}
