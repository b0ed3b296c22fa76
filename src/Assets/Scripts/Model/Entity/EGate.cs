using System;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// A level record. Its block, gate list and editor-position columns are raw strings, and this
    /// class does not parse them.
    /// </summary>
    public class EGate : EBase
    {
        /// <summary>
        /// 关卡名称
        /// </summary>
        public string Name { set; get; }

        /// <summary>
        /// 关卡的序号
        /// </summary>
        public int Order { set; get; }

        /// <summary>
        /// 地图信息的场景名称
        /// </summary>
        public string MapName { set; get; }

        /// <summary>
        /// UI显示城镇名称
        /// </summary>
        public String UIShowName { set; get; }

        /// <summary>
        /// 背景音乐
        /// </summary>
        public string BackgroundMusic { set; get; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { set; get; }

        /// <summary>
        /// Holds only an ID number. The weather data is looked up elsewhere by this value.
        /// </summary>
        public int WeatherID { get; set; }

        /// <summary>
        /// 可以通到哪些关卡
        /// </summary>
        public string CanGoGates { get; set; }

        /// <summary>
        /// 关卡编辑页面坐标
        /// </summary>
        public string EditorPosition { get; set; }

        /// <summary>
        /// 关卡类型，是小风格的类型
        /// </summary>
        public IsNotSetDateWeaher Type { get; set; }

        /// <summary>
        /// 进攻难度
        /// </summary>
        public float AttackDifficulty { set; get; }

        /// <summary>
        /// 防守难度
        /// </summary>
        public float DefendDifficulty { set; get; }

        /// <summary>
        /// 生存难度
        /// </summary>
        public float LifeDifficulty { set; get; }

        /// <summary>
        /// 是否是魔塔层的只会随机到，正常的场景不会随机到
        /// </summary>
        public bool IsMagicTower { get; set; }

        /// <summary>
        /// 是否是BOOS关卡
        /// </summary>
        public bool IsBoosGate { get; set; }

        /// <summary>
        /// 是否是教学战斗，存档后读取不到
        /// </summary>
        public bool IsTeachGate { get; set; }

        /// <summary>
        /// 魔核栏数
        /// </summary>
        public int NeedMagicCore { set; get; }

        /// <summary>
        /// 关卡含有的特效列表
        /// </summary>
        public string EffectList { set; get; }

        /// <summary>
        /// 不会随机到该关卡
        /// </summary>
        public bool DisableRandomMap { set; get; }

        /// <summary>
        /// 场景内的怪物块
        /// </summary>
        public string ScenesInBlock { set; get; }

        /// <summary>
        /// 1~5的场景块
        /// </summary>
        public string Scenes1Block { set; get; }


        /// <summary>
        /// 1~5的场景块
        /// </summary>
        public string Scenes2Block { set; get; }

        /// <summary>
        /// 1~5的场景块
        /// </summary>
        public string Scenes3Block { set; get; }

        /// <summary>
        /// 1~5的场景块
        /// </summary>
        public string Scenes4Block { set; get; }

        /// <summary>
        /// 1~5的场景块
        /// </summary>
        public string Scenes5Block { set; get; }

        /// <summary>
        /// Scenes6Block to Scenes12Block are further scene-block columns, in the same raw-string
        /// form as Scenes1Block to Scenes5Block.
        /// </summary>
        public string Scenes6Block { set; get; }
        public string Scenes7Block { set; get; }
        public string Scenes8Block { set; get; }
        public string Scenes9Block { set; get; }
        public string Scenes10Block { set; get; }
        public string Scenes11Block { set; get; }
        public string Scenes12Block { set; get; }

        /// <summary>
        /// 场景的层级
        /// </summary>
        public string ScenesOutBlock { set; get; }
    }
}
