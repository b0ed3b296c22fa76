/*
 * Holds a static list of table fields, each written as table name, key column and text column
 * joined by underscores, such as "Props_ID_Name". Some entries add a condition after '|', for
 * example EventName=StorySay. The static constructor fills the list before first use.
 * IsLanguageTable answers whether a table name appears as the part before the first underscore of
 * any entry. Only that prefix is matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Model.DAL
{
    public class LanguageTable
    {
        /// <summary>
        /// Public and mutable, so entries added or removed at runtime change what IsLanguageTable
        /// reports.
        /// </summary>
        public static List<string> TableFields = new List<string>();

        /// <summary>
        /// Several entries can share one table; IsLanguageTable only needs one of them to match.
        /// </summary>
        static LanguageTable()
        {
            TableFields.Add("FormulaStoreName_ID_FormulaStoreName");
            TableFields.Add("Gate_ID_Description");
            TableFields.Add("PassiveSkills_ID_Name");
            TableFields.Add("PassiveSkills_ID_Description");
            TableFields.Add("Props_ID_Name");
            TableFields.Add("Props_ID_Description");
            TableFields.Add("Props_ID_Notes");
            TableFields.Add("PropsFormula_ID_Name");
            TableFields.Add("PropsFormula_ID_Description");
            TableFields.Add("Role_ID_NickName");
            TableFields.Add("Skills_ID_Name");
            TableFields.Add("Skills_ID_Description");
            TableFields.Add("Store_ID_StoreName");
            TableFields.Add("StoreProps_ID_Description");
            TableFields.Add("Greeting_ID_Context");
            TableFields.Add("SkillMastery_ID_Name");
            TableFields.Add("SkillMastery_ID_Description");
            TableFields.Add("SkillMastery_ID_SkillKinds");
            TableFields.Add("SkillMastery_ID_SkillInstruct");
            TableFields.Add("SkillMastery_ID_OtherName");
            TableFields.Add("SkillMastery_ID_OtherType");
            TableFields.Add("SkillMastery_ID_OtherDescription");
            TableFields.Add("Drama_ID_Content");
            TableFields.Add("DramaItem_ID_Content");
            TableFields.Add("Task_ID_Name");
            TableFields.Add("Task_ID_Description");
            TableFields.Add("TaskExcute_ID_Description");
            TableFields.Add("TelnetDialog_ID_Text");
            TableFields.Add("Tips_ID_Content");
            TableFields.Add("Achievement_ID_Name");
            TableFields.Add("Achievement_ID_Description");
            TableFields.Add("Illustrated_ID_Name");
            TableFields.Add("Illustrated_ID_Description");
            TableFields.Add("NPCSayContent_ID_Context");
            TableFields.Add("Prompt_ID_Content");
            TableFields.Add("AttributeDefind_ID_AttrDefind");
            TableFields.Add("FunctionalEnhancement_ID_Name");
            TableFields.Add("FunctionalEnhancement_ID_Description");
            TableFields.Add("FunctionalEnhancement_ID_Level1");
            TableFields.Add("FunctionalEnhancement_ID_Level2");
            TableFields.Add("FunctionalEnhancement_ID_Level3");
            TableFields.Add("FunctionalEnhancement_ID_Level4");
            TableFields.Add("FunctionalEnhancement_ID_Level5");
            TableFields.Add("License_ID_Name");
            TableFields.Add("License_ID_Introduction");
            TableFields.Add("License_ID_Description");
            TableFields.Add("License_ID_CopperDescription");
            TableFields.Add("License_ID_SilverDescription");
            TableFields.Add("License_ID_GoldDescription");
            TableFields.Add("WeaponUpgrade_ID_Description");

            // Entries with a '|' part still split to the same table prefix, so CharPartEvent
            // counts as listed whatever follows the '|'.
            TableFields.Add("CharPartEvent_ID_Paramet1|EventName=StorySay");
            TableFields.Add("CharPartEvent_ID_Paramet3|EventName=StorySay");

            TableFields.Add("StoryEvent_ID_Paramet1|EventName=StorySay");
            TableFields.Add("StoryEvent_ID_Paramet3|EventName=StorySay");

            TableFields.Add("GameEvent_ID_Paramet1|EventName=StorySay");
            TableFields.Add("GameEvent_ID_Paramet3|EventName=StorySay");

            TableFields.Add("GateGameEvent_ID_Paramet1|EventName=StorySay");
            TableFields.Add("GateGameEvent_ID_Paramet3|EventName=StorySay");

            TableFields.Add("ActionEvent_ID_Paramet1|EventName=StorySay");
            TableFields.Add("ActionEvent_ID_Paramet3|EventName=StorySay");

            TableFields.Add("PromptKeyEvent_ID_Paramet1|EventName=StorySay");
            TableFields.Add("PromptKeyEvent_ID_Paramet3|EventName=StorySay");
        }

        /// <summary>
        /// Splits every entry on each call and compares the prefix exactly and case-sensitively.
        /// For example, "Props" gives true, while "props" and "Props_ID" give false. A table name
        /// that contains an underscore can never match, since the prefix stops at the first
        /// underscore.
        /// </summary>
        public static bool IsLanguageTable(string tableName)
        {
            return TableFields.Select(c => c.Split('_').FirstOrDefault()).Contains(tableName);
        }
    }
}
