/*
 * Game event whose Copy builds a new instance carrying the index, name, type and all twenty
 * parameter strings. Members not listed there keep their defaults on the copy. Strings are
 * immutable, so sharing them between original and copy means reassigning one never alters the
 * other.
 */
namespace Assets.Scripts.Model.Entity
{
    public class EStatusEvent : EGameEvent
    {
        public EStatusEvent Copy()
        {
            return new EStatusEvent()
            {
                IndexID = IndexID,
                EventName = EventName,
                Paramet1 = Paramet1,
                Paramet2 = Paramet2,
                Paramet3 = Paramet3,
                Paramet4 = Paramet4,
                Paramet5 = Paramet5,
                Paramet6 = Paramet6,
                Paramet7 = Paramet7,
                Paramet8 = Paramet8,
                Paramet9 = Paramet9,
                Paramet10 = Paramet10,
                Paramet11 = Paramet11,
                Paramet12 = Paramet12,
                Paramet13 = Paramet13,
                Paramet14 = Paramet14,
                Paramet15 = Paramet15,
                Paramet16 = Paramet16,
                Paramet17 = Paramet17,
                Paramet18 = Paramet18,
                Paramet19 = Paramet19,
                Paramet20 = Paramet20,
                Type = Type
            };
        }
    }
}
