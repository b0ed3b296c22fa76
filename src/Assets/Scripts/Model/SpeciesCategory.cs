namespace Assets.Scripts.Model
{
    public enum SpeciesCategory
    {
        Unknow = 0,
        /// <summary>
        /// Insects to Plants are implicitly 1 to 4.
        /// </summary>
        Insects, //昆虫类
        MetalSystem,//金属类
        SpinalCord, //脊椎类
        Plants,  //植物类
    }
}
