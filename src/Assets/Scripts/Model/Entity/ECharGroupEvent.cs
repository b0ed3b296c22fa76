/*
 * Frame-positioned event within a character group; Copy produces a separate instance that can be
 * edited without touching the source.
 */
namespace Assets.Scripts.Model.Entity
{
    public class ECharGroupEvent : EGameEvent
    {
        /// <summary>
        /// 所在帧
        /// </summary>
        public int Frame { get; set; }

        /// <summary>
        /// Builds a field-by-field shallow copy of the identity fields, Type, OwnerID, Frame,
        /// EventName and all twenty parameter strings. IsChange is not listed, so the copy starts
        /// with it false. Any new property added to EGameEvent must be added here or it will be
        /// dropped from copies.
        /// </summary>
        public ECharGroupEvent Copy()
        {
            return new ECharGroupEvent
            {
                ID = this.ID,
                IndexID = this.IndexID,
                Type = this.Type,
                OwnerID = this.OwnerID,
                Frame = this.Frame,
                EventName = this.EventName,
                Paramet1 = this.Paramet1,
                Paramet2 = this.Paramet2,
                Paramet3 = this.Paramet3,
                Paramet4 = this.Paramet4,
                Paramet5 = this.Paramet5,
                Paramet6 = this.Paramet6,
                Paramet7 = this.Paramet7,
                Paramet8 = this.Paramet8,
                Paramet9 = this.Paramet9,
                Paramet10 = this.Paramet10,
                Paramet11 = this.Paramet11,
                Paramet12 = this.Paramet12,
                Paramet13 = this.Paramet13,
                Paramet14 = this.Paramet14,
                Paramet15 = this.Paramet15,
                Paramet16 = this.Paramet16,
                Paramet17 = this.Paramet17,
                Paramet18 = this.Paramet18,
                Paramet19 = this.Paramet19,
                Paramet20 = this.Paramet20,
            };
        }
    }
}
