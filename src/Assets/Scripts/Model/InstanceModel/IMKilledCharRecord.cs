/*
 * Tracks, per gate, how many characters have been killed against how many the gate holds.
 * BuildTotalNum must run for a gate before kills there count, because AddKilledNum ignores gates
 * with no entry; it derives the total from the gate's configured objects that exist in the current
 * gate controller. The getters return 0 for unknown gates, and Clear drops every entry so totals
 * are rebuilt on the next BuildTotalNum.
 */
namespace Assets.Scripts.Model.InstanceModel { 

using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using System;
[Serializable]
public class IMKilledCharRecord: IMObjectBase
{
		    
        /// <summary>
        /// 记录的门
        /// </summary>
	    public List<IMKilledCharGate> GateList { get; set; } 
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Assets.Scripts.Model.InstanceModel.IMKilledCharRecord"/> class.
        /// </summary>
	    public IMKilledCharRecord()
	    {
	        GateList=new List<IMKilledCharGate>();
	    }

	    public void AddKilledNum(int gateid)
	    {
	        var killChar = GateList.FirstOrDefault(c => c.GateID == gateid);
	        if(killChar==null) return;
	        killChar.CurKilledNum++;
	    }

	    public int GetCurKilledNum(int gateid)
	    {
	        var killChar = GateList.FirstOrDefault(c => c.GateID == gateid);
	        if (killChar == null) return 0;
	        return killChar.CurKilledNum;
	    }

	    public int GetGateTotalNum(int gateid)
	    {
            var killChar = GateList.FirstOrDefault(c => c.GateID == gateid);
	        if (killChar == null) return 0;
	        return killChar.TotalNum;
	    }

	    /// <summary>
	    /// Sums current kills over every recorded gate, not just one.
	    /// </summary>
	    public int GetTotalNum()
	    {
	        if (GateList == null) return 0;
	        return GateList.Sum(c => c.CurKilledNum);
	    }

	    /// <summary>
	    /// Checks every recorded gate rather than the one passed: false if any gate has fewer kills
	    /// than its total, true otherwise, including when no gate is recorded.
	    /// </summary>
	    public bool IsAllClear(int gateid)
	    {
	        if (GateList.Any(c => c.CurKilledNum < c.TotalNum))
	        {
	            return false;
	        }
	        return true; 
	    }

	    public void Clear()
	    {
	        GateList.Clear();
	    }

	    public void BuildTotalNum(int gateid)
	    {
	        // Runs only once per gate; a gate already in the list keeps its existing total and
	        // kill count.
	        var isExist = GateList.FirstOrDefault(c => c.GateID == gateid);
	        if (isExist == null)
	        {
	            var nameList = new List<string>();
	            var list = LBase.ListAll<EGateObject>().Where(c => c.GateID == gateid && (c.Type == GateObjectType.NPC || c.Type == GateObjectType.NPCBorn || c.Type == GateObjectType.MonsterLairObj)).ToList();
	            foreach (var eGateObject in list)
	            {
	                // Objects configured for the gate but absent from the current gate
	                // controller's allObjList are not counted.
	                if (LMapStatus.GetCurrentGateController().allObjList.ContainsKey(eGateObject.Name) == false) continue;
	                if (eGateObject.Type == GateObjectType.NPC)
	                {
	                    var chars = eGateObject.Paramet1;
	                    nameList.Add(chars);
	                }
	                else if (eGateObject.Type == GateObjectType.NPCBorn)
	                {
	                    // Each '|'-separated group contributes the name before its ':', so
	                    // "a:1|b:2" adds two names.
	                    var groups = eGateObject.Paramet2.Split('|');
                        foreach (var str in groups)
	                    {
	                        if(string.IsNullOrEmpty(str)) continue;
	                        var chars = str.Split(':')[0];
	                        if(string.IsNullOrEmpty(chars)) continue;
                            nameList.Add(chars);
	                    }
	                }
                    else if (eGateObject.Type == GateObjectType.MonsterLairObj)
                    {
                        var groups = eGateObject.Paramet1.Split('|');
                        foreach (var str in groups) 
                        {
                            if (string.IsNullOrEmpty(str)) continue;
                            // Each non-empty '|' group contributes its fifth '*'-separated field
                            // as a name.
                            var chars = str.Split('*')[4];
                            if (string.IsNullOrEmpty(chars)) continue;
                            nameList.Add(chars);
                        }
                    }
                }

                // TotalNum counts names with duplicates, so two spawn groups of the same character
                // count as two.
                GateList.Add(new IMKilledCharGate()
                {
                    GateID = gateid,
                    CurKilledNum = 0,
                    TotalNum = nameList.Count()
                });
	        }
	    }
}
}
