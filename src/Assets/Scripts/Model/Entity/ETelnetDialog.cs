/*
 * Holds one dialog line as strings: its text, speaker name, group, tag, and icon and sound asset
 * names.
 */
namespace Assets.Scripts.Model.Entity
{
    public class ETelnetDialog : EBase
    {
        public string Group { get; set; }

        public string CharName { get; set; }

        public string Tag { get; set; }

        public string Icon { get; set; }

        public string Sound { get; set; }

        public string Text { get; set; }
    }
}
