/*
 * Mutable pair of strings; the parameterless constructor leaves both Key and Value null.
 */
namespace Assets.Scripts.Model.Entity
{
    public class KeyValue
    {
        public string Key { get; set; }

        public string Value { get; set; }

        public KeyValue()
        {

        }
        public KeyValue(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
