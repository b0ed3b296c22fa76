namespace Assets.Scripts.Model.InstanceModel
{
    using System;

    /// <summary>
    /// 阵营分类
    /// </summary>
    [Serializable]
    public class IMCampFavorability
    {
        //主角阵营0:玩家,1:怪物,2:中立,3:宠物
        public Double campType;
        //人类
        public Double campType1;
        //天使
        public Double campType2;
        //恶魔
        public Double campType3;
        //不死
        public Double campType4;
        //亡灵
        public Double campType5;
        //机械
        public Double campType6;
        //自然
        public Double campType7;
        //恶魔
        public Double campType8;
        //邪神
        public Double campType9;
        //未知
        public Double campType10;
    }
}
