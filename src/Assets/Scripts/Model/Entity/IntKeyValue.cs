/*
 * Mutable pair of integers; the parameterless constructor leaves both Key and Value at 0.
 */
namespace Assets.Scripts.Model.Entity
{
    public class IntKeyValue
    {
        public int Key { get; set; }

        public int Value { get; set; }

        public IntKeyValue()
        {

        }
        public IntKeyValue(int key, int value)
        {
            Key = key;
            Value = value;
        }
    }
}
