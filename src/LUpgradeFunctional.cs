/*
 * Applies the effect of raising a functional enhancement to a new level on the current player's
 * status, and reads per-level values, localized descriptions and costs from an enhancement record.
 * Upgrade picks one handler by the record's ID. Most handlers read the value for the new level
 * through GetFuncationalLevelValue and write it into the shared player status. Init builds the
 * player's list of enhancement entries at level 0, raises IDs 1, 2, 3, 4 and 10 to level 1 and
 * applies their starting values. AttachNotInit later adds entries only for records missing from
 * that list, and the current-level lookups read that list.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;

public class LUpgradeFunctional
{
    #region  升级功能道具

    /// <summary>
    /// Routes by functional.ID. IDs other than 1, 2, 3, 4, 6, 7, 9, 10 and 11 fall through and
    /// leave the player unchanged, and afterLevel is passed on for the handler to use or ignore.
    /// </summary>
    public static void Upgrade(EFunctionalEnhancement functional, int afterLevel)
    {
        if (functional.ID == 1)
        {
            //回复药
            UpgradeFunctional1(functional, afterLevel);
            return;
        }
        //血量
        else if (functional.ID == 2)
        {
            UpgradeFunctional2(functional, afterLevel);
            return;
        }
        //体力
        else if (functional.ID == 3)
        {
            UpgradeFunctional3(functional, afterLevel);
            return;
        }
        //通过移动恢复体力
        else if (functional.ID == 4)
        {
            UpgradeFunctional4(functional, afterLevel);
            return;
        }
        //二段跳
        else if (functional.ID == 6)
        {
            UpgradeFunctional6(functional, afterLevel);
            return;
        }
        //三段跳
        else if (functional.ID == 7)
        {
            UpgradeFunctional7(functional, afterLevel);
            return;
        }
        //自动拾取道具
        else if (functional.ID == 9)
        {
            UpgradeFunctional9(functional, afterLevel);
            return;
        }
        //蓄力
        else if (functional.ID == 10)
        {
            UpgradeFunctional10(functional, afterLevel);
            return;
        }
        //吸金
        else if (functional.ID == 11)
        {
            UpgradeFunctional11(functional, afterLevel);
            return;
        }
    }
    static void UpgradeFunctional1(EFunctionalEnhancement functional, int afterLevel)
    {
        var currentPlayer = LPlayerStatus.GetCurrentPlayerStatus();
        // Only the first shortcut key is treated as the potion slot; with an empty shortcut list
        // the upgrade logs and stops before any value changes.
        var shortkey = currentPlayer.ShortcutKeyList.FirstOrDefault();
        if (shortkey == null)
        {
            UnityEngine.Debug.Log("没找到快捷道具");
            return;
        }
        var props = LBase.Get<EProps>(shortkey.PropsID);
        // Reaching level 4 or 5 swaps the slot to the next tier of the same item (same SignName,
        // Level + 1). A slot holding a level 1 item moves to level 2 on the upgrade to 4, then to
        // level 3 on the upgrade to 5.
        if (afterLevel == 4 || afterLevel == 5)
        {
            var nextprops = LBase.ListAll<EProps>().FirstOrDefault(c => c.SignName == props.SignName && c.Level == props.Level + 1);
            // When no next tier exists the method returns here, so the maximum potion count below
            // is not raised either.
            if (nextprops == null)
            {
                UnityEngine.Debug.Log("没找到下一级道具");
                return;
            }
            shortkey.PropsID = nextprops.ID;
        }
        // The potion cap comes from the value for afterLevel, and the slot count is set to that
        // cap, so an upgrade also refills the full stack.
        currentPlayer.MaxTreatmentPotionNum = Utility.ToInt(GetFuncationalLevelValue(functional, afterLevel));
        shortkey.Num = currentPlayer.MaxTreatmentPotionNum;
    }


    static void UpgradeFunctional2(EFunctionalEnhancement functional, int afterLevel)
    {

    }
    static void UpgradeFunctional3(EFunctionalEnhancement functional, int afterLevel)
    {
        LPlayerStatus.GetCurrentPlayerStatus().MaxPow = Utility.ToInt(GetFuncationalLevelValue(functional, afterLevel));
    }
    static void UpgradeFunctional4(EFunctionalEnhancement functional, int afterLevel)
    {

    }

    static void UpgradeFunctional6(EFunctionalEnhancement functional, int afterLevel)
    {
        LPlayerStatus.GetCurrentPlayerStatus().CanTwiceJump = true;
    }
    static void UpgradeFunctional7(EFunctionalEnhancement functional, int afterLevel)
    {
        LPlayerStatus.GetCurrentPlayerStatus().CanTripleJump = true;
    }
    static void UpgradeFunctional9(EFunctionalEnhancement functional, int afterLevel)
    {

    }
    static void UpgradeFunctional10(EFunctionalEnhancement functional, int afterLevel)
    {
        IMRole currentPlayer = LPlayerStatus.GetCurrentPlayerStatus();
        // This handler reads the value for the level stored in the player's list for ID 10, not
        // afterLevel. It then recomputes the fight attributes from the role with the updated
        // EntityLimitAdd.
        currentPlayer.EntityLimitAdd = Utility.ToInt(GetFuncationalCurLevelValueByID(10));
        currentPlayer.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(currentPlayer, LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>());
    }
    static void UpgradeFunctional11(EFunctionalEnhancement functional, int afterLevel)
    {
        LPlayerStatus.GetCurrentPlayerStatus().CanAbsorbGold = true;
    }


    /// <summary>
    /// Returns the stored level of the player's entry for id; the result of FirstOrDefault is
    /// dereferenced directly, so an entry for id must already be in the list.
    /// </summary>
    public static int GetFuncationalCurLevelByID(int id)
    {
        var tmp = LBase.Get<EFunctionalEnhancement>(id);
        return LPlayerStatus.GetCurrentPlayerStatus().FunctionaList.FirstOrDefault(c => c.EntityID == id).Level;
    }


    public static string GetFuncationalCurLevelValueByID(int id)
    {
        var entity = LBase.Get<EFunctionalEnhancement>(id);
        // Combines the static record with the player's stored level for id and reads that level's
        // value. Like the level lookup, this needs an entry for id in the list, and at level 0 the
        // result is an empty string.
        var funcation = LPlayerStatus.GetCurrentPlayerStatus().FunctionaList.FirstOrDefault(c => c.EntityID == id);
        return GetFuncationalLevelValue(entity, funcation.Level);
    }

    /// <summary>
    /// Maps levels 1 to 10 onto the record's matching LevelNValue field; any other level, including
    /// 0 or one above 10, yields an empty string.
    /// </summary>
    public static string GetFuncationalLevelValue(EFunctionalEnhancement functional, int level)
    {

        if (level == 1)
        {
            return functional.Level1Value;
        }
        else if (level == 2)
        {
            return functional.Level2Value;
        }
        else if (level == 3)
        {
            return functional.Level3Value;
        }
        else if (level == 4)
        {
            return functional.Level4Value;
        }
        else if (level == 5)
        {
            return functional.Level5Value;
        }
        else if (level == 6)
        {
            return functional.Level6Value;
        }
        else if (level == 7)
        {
            return functional.Level7Value;
        }
        else if (level == 8)
        {
            return functional.Level8Value;
        }
        else if (level == 9)
        {
            return functional.Level9Value;
        }
        else if (level == 10)
        {
            return functional.Level10Value;
        }
        return "";

    }

    /// <summary>
    /// MaxLevel is checked first, so a level above the record's maximum gives an empty string even
    /// when a LevelN key exists. Otherwise levels 1 to 10 return the localized text for that
    /// level's key, and other levels give an empty string.
    /// </summary>
    public static string GetFunctionalLevelDescription(int level, EFunctionalEnhancement entityData)
    {
        if (level > entityData.MaxLevel)
        {
            return "";
        }
        else if (level == 1)
        {
            return LLanguageInfo.GetValue(entityData.Level1);
        }
        else if (level == 2)
        {
            return LLanguageInfo.GetValue(entityData.Level2);
        }
        else if (level == 3)
        {
            return LLanguageInfo.GetValue(entityData.Level3);
        }
        else if (level == 4)
        {
            return LLanguageInfo.GetValue(entityData.Level4);
        }
        else if (level == 5)
        {
            return LLanguageInfo.GetValue(entityData.Level5);
        }
        else if (level == 6)
        {
            return LLanguageInfo.GetValue(entityData.Level6);
        }
        else if (level == 7)
        {
            return LLanguageInfo.GetValue(entityData.Level7);
        }
        else if (level == 8)
        {
            return LLanguageInfo.GetValue(entityData.Level8);
        }
        else if (level == 9)
        {
            return LLanguageInfo.GetValue(entityData.Level9);
        }
        else if (level == 10)
        {
            return LLanguageInfo.GetValue(entityData.Level10);
        }
        return "";
    }



    /// <summary>
    /// Returns the cost field for the level; a level above MaxLevel, or outside 1 to 10, yields
    /// 1000000000 instead of a stored cost.
    /// </summary>
    public static int GetFunctionalLevelUse(int level, EFunctionalEnhancement entityData)
    {
        if (level > entityData.MaxLevel)
        {
            return 1000000000;
        }
        else if (level == 1)
        {
            return entityData.Level1Use;
        }
        else if (level == 2)
        {
            return entityData.Level2Use;
        }
        else if (level == 3)
        {
            return entityData.Level3Use;
        }
        else if (level == 4)
        {
            return entityData.Level4Use;
        }
        else if (level == 5)
        {
            return entityData.Level5Use;
        }
        else if (level == 6)
        {
            return entityData.Level6Use;
        }
        else if (level == 7)
        {
            return entityData.Level7Use;
        }
        else if (level == 8)
        {
            return entityData.Level8Use;
        }
        else if (level == 9)
        {
            return entityData.Level9Use;
        }
        else if (level == 10)
        {
            return entityData.Level10Use;
        }
        return 1000000000;
    }
    #endregion

    /// <summary>
    /// Adds the current-level value of enhancement 4 to old: with old 5 and a value of "3" the
    /// result is 8. An empty value returns 0, not old.
    /// </summary>
    public static int GetCurUsePow(int old)
    {
        var pow = LUpgradeFunctional.GetFuncationalCurLevelValueByID(4);
        if (string.IsNullOrEmpty(pow))
            return 0;
        return old + Utility.ToInt(pow);
    }


    /// <summary>
    /// 初始化功能性信息
    /// </summary>
    public static void Init()
    {
        IMRole role = LPlayerStatus.GetCurrentPlayerStatus();
        foreach (var item in LBase.ListAll<EFunctionalEnhancement>())
        {
            // Entries are appended without checking for existing ones, so a second call would add
            // duplicates; AttachNotInit instead skips IDs already present.
            role.FunctionaList.Add(new IMRoleFunctional()
            {
                EntityID = item.ID,
                Level = 0
            });
        }
        foreach (var item in role.FunctionaList)
        {
            // These five IDs start at level 1 with CurrentUse 0. Only 1, 3 and 10 have starting
            // values applied here, each from its record's level 1 value.
            if (item.EntityID == 1 || item.EntityID == 2 || item.EntityID == 3 || item.EntityID == 4 || item.EntityID == 10)
            {
                item.Level = 1;
                item.CurrentUse = 0;
                if (item.EntityID == 1)
                {
                    var funData = LBase.Get<EFunctionalEnhancement>(item.EntityID);
                    role.MaxTreatmentPotionNum = Utility.ToInt(GetFuncationalLevelValue(funData, 1));

                    var itemdata = LPlayerPropsStatus.GetProps(6, role.MaxTreatmentPotionNum, false);

                    // After the potion item is placed in the shortcut slot, the first shortcut
                    // key's count is set to the cap, which needs SetShortcutKey to have left at
                    // least one key in the list.
                    LPlayerShortcutKeyStatus.SetShortcutKey("", itemdata.ID, 1);
                    role.ShortcutKeyList.FirstOrDefault().Num = role.MaxTreatmentPotionNum;

                }
                else if (item.EntityID == 3)
                {

                    var funData = LBase.Get<EFunctionalEnhancement>(item.EntityID);
                    role.MaxPow = Utility.ToInt(GetFuncationalLevelValue(funData, 1));
                }
                else if (item.EntityID == 10)
                {

                    var funData = LBase.Get<EFunctionalEnhancement>(item.EntityID);

                    role.EntityLimitAdd = Utility.ToInt(GetFuncationalLevelValue(funData, 1));

                    // Runs after EntityLimitAdd is set, so the recalculation receives the role
                    // with its starting limit bonus.
                    role.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(role, LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>());
                }
            }
        }

    }
    /// <summary>
    /// Adds a level 0 entry for each record whose ID has no entry yet, leaving existing entries and
    /// their levels untouched; unlike Init it applies no starting values.
    /// </summary>
    public static void AttachNotInit()
    {
        var role = LPlayerStatus.GetCurrentPlayerStatus();
        foreach (var item in LBase.ListAll<EFunctionalEnhancement>())
        {
            if (!role.FunctionaList.Any(c => c.EntityID == item.ID))
            {
                role.FunctionaList.Add(new IMRoleFunctional()
                {
                    EntityID = item.ID,
                    Level = 0
                });
            }
        }
    }

}
