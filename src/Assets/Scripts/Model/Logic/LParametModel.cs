/*
 * Finds the first EParametModel whose Group and ModelName match the arguments ignoring case, or
 * null if none matches.
 */
using Assets.Scripts.Model.Entity;
using System.Linq;

namespace Assets.Scripts.Model.Logic
{
    public class LParametModel
    {
        public static EParametModel GetByModelName(string group,string modelName)
        {
            return LBase.ListAll<EParametModel>().FirstOrDefault(c=>c.Group.ToLower()==group.ToLower()&&c.ModelName.ToLower()==modelName.ToLower());  
        }
    }
}
