/*
 * Plain data holders for skill input. The first pairs an input code with a match flag. The second
 * holds a command number with its list of codes and its start and time-out frames. The third holds
 * a command with its start frame and whether it has run.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Model.Logic
{
    public class SkillInputCodeItem
    {
        public SkillInputCode SkillInputCode;
        public bool IsOK;
    }

    public class SkillInputCommandItem
    {
        public int Command;
        public List<SkillInputCodeItem> InputCodes = new List<SkillInputCodeItem>();
        public int StartFrame;
        public int TimeOutFrame;
    }

    public class SkillCommandItem
    {
        public int Command;
        public int StartFrame;
        public bool IsExcuted;
    }
}
