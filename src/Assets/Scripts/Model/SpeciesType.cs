/*
 * Species kinds with Animal as the zero default.
 */
namespace Assets.Scripts.Model
{
    public enum SpeciesType
    {
        Animal = 0, // 动物
        Plant  = 1, // 植物
    }
}
