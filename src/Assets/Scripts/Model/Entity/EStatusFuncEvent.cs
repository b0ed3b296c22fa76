/*
 * Holds one function event attached to a status, with its own Index, the owning OwnerID, a
 * StatusFuncType and twenty optional string parameters. GetAllParamet exposes the parameters as an
 * ordered list. Copy duplicates the event into a new instance.
 */
using Assets.Scripts.Model.Logic;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Model.Entity
{
    public class EStatusFuncEvent : EBase
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// Buff状态ID
        /// </summary>
        public int OwnerID { get; set; }
        /// <summary>
        /// Chooses which kind of function the event is; this class gives the twenty parameters no
        /// fixed meaning of their own.
        /// </summary>
        public StatusFuncType EventName { get; set; }
        public string Paramet1 { get; set; }
        public string Paramet2 { get; set; }
        public string Paramet3 { get; set; }
        public string Paramet4 { get; set; }
        public string Paramet5 { get; set; }
        public string Paramet6 { get; set; }
        public string Paramet7 { get; set; }
        public string Paramet8 { get; set; }
        public string Paramet9 { get; set; }
        public string Paramet10 { get; set; }
        public string Paramet11 { get; set; }
        public string Paramet12 { get; set; }
        public string Paramet13 { get; set; }
        public string Paramet14 { get; set; }
        public string Paramet15 { get; set; }
        public string Paramet16 { get; set; }
        public string Paramet17 { get; set; }
        public string Paramet18 { get; set; }
        public string Paramet19 { get; set; }
        public string Paramet20 { get; set; }

        /// <summary>
        /// Returns a new list of exactly twenty entries in order, so entry i holds Paramet(i+1):
        /// index 0 is Paramet1 and index 19 is Paramet20. Unset parameters stay in place as null
        /// rather than being dropped, which keeps positions stable for callers that index into the
        /// list.
        /// </summary>
        public List<string> GetAllParamet()
        {
            List<string> paramet = new List<string>();
            paramet.Add(Paramet1);
            paramet.Add(Paramet2);
            paramet.Add(Paramet3);
            paramet.Add(Paramet4);
            paramet.Add(Paramet5);
            paramet.Add(Paramet6);
            paramet.Add(Paramet7);
            paramet.Add(Paramet8);
            paramet.Add(Paramet9);
            paramet.Add(Paramet10);
            paramet.Add(Paramet11);
            paramet.Add(Paramet12);
            paramet.Add(Paramet13);
            paramet.Add(Paramet14);
            paramet.Add(Paramet15);
            paramet.Add(Paramet16);
            paramet.Add(Paramet17);
            paramet.Add(Paramet18);
            paramet.Add(Paramet19);
            paramet.Add(Paramet20);

            return paramet;
        }

        /// <summary>
        /// Copies Index, EventName and the twenty parameters into a new instance. OwnerID is not
        /// copied, so the copy reports 0 until it is set. Sharing the parameter strings is
        /// harmless, because strings cannot be changed in place.
        /// </summary>
        public EStatusFuncEvent Copy()
        {
            return new EStatusFuncEvent()
            {
                Index = Index,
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
                Paramet20 = Paramet20
            };
        }
    }
}
