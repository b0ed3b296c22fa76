/*
 * Keeps global game state in static fields and provides the operations that switch it. Pause and
 * Resume freeze and restore character controllers, SetDrama hands control between the player and
 * drama controllers, and Stop and Run change the battle time scale and effects. Pause records the
 * characters it froze in private lists that Resume reads back, and only the sender that paused, or
 * a forced call, can resume. IsPaused and IsStop are independent flags, each set by its own pair
 * of methods.
 */
using Assets.Scripts.Model.DAL;
using Lemon;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    public class LGame
    {
        /// <summary>
        /// Reads the language from the shared game settings and writes LConfig.Language back into
        /// them when the stored value is null or empty, so reading this getter can change the
        /// stored setting.
        /// </summary>
        public static string CurrentLanguage
        {
            get
            {
                if (string.IsNullOrEmpty(SingletonBase<GameSettingManager>.Instance.GameSetting.Language))
                {
                    SingletonBase<GameSettingManager>.Instance.GameSetting.Language = LConfig.Language;
                }
                return SingletonBase<GameSettingManager>.Instance.GameSetting.Language;
            }
        }

        public static bool CurrentLanguageIsChinese
        {
            get
            {
                // True only when the language is exactly "zh_CN".
                if (CurrentLanguage == "zh_CN")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Set by Stop and cleared by Run, separately from IsPaused.
        /// </summary>
        public static bool IsStop = false;
        /// <summary>
        /// Set by Pause and cleared by Resume; while it is true, further Pause calls do nothing.
        /// </summary>
        public static bool IsPaused = false;
        public static bool InDrama = false;
        public static bool InStory = false;    //是否处于剧情模式
        public static bool IsUIOpen = false;
        public static int StoryID = 0;		//当前状态停止之前 剧情的ID 便于恢复
        public static GameObject CurrentTipsObj = null;
        public static GameObject CurrentTargetObj = null;

        // IsPaused状态由谁(某人, 某状况 等)引起
        public static GameObject PauseSender = null;
        /// <summary>
        /// Pause fills this with each character it disabled and Resume reads it to re-enable them;
        /// it is cleared at the start of the next Pause, not on Resume.
        /// </summary>
        private static List<UnityEngine.Object> charList = new List<UnityEngine.Object>();   // 记录本次Pause时关闭的角色脚本
        private static List<AIContorller> staticNPC = new List<AIContorller>();   // 记录本次Pause时未关闭的静态NPC脚本

        // -----------------------------挑战密室相关字段
        /// <summary>
        /// 是否处于挑战模式
        /// </summary>
        public static bool InChallengeGate = false;
        /// <summary>
        /// 进入挑战密室前所在关卡
        /// </summary>
        public static int EnterChallengeGateBeforeGateID = 0;
        /// <summary>
        /// 进入挑战密室前玩家的位置
        /// </summary>
        public static Vector3 EnterChallengeGateBeforePlayerPosition = Vector3.zero;
        /// <summary>
        /// 进入挑战密室前所有该关卡完成过的任务ID 【逗号分隔】
        /// </summary>
        public static string EnterChallengeGateTasks = "";

        public static int LastHpChangeShowDialogTime = -18000;	//上次显示血量回复的tips的时间


        /// <summary>
        /// Freezes gameplay on behalf of sender. It disables AI and player controllers, zeroes
        /// their velocities, ends skills and forced moves, and marks their state as disabled and
        /// timed out. effectFightUI toggles the fight UI camera; when needStopStoryNPC is false,
        /// static NPCs keep running unless stopObjs lists them.
        /// </summary>
        public static void Pause(GameObject sender, bool effectFightUI = true, bool needStopStoryNPC = true, List<GameObject> stopObjs = null)
        {
            // Pauses do not nest: a second call is ignored, and the first sender remains the
            // owner.
            if (IsPaused)
            {
                return;
            }

            PauseSender = sender;
            IsPaused = true;

            UnityEngine.Object[] aicontorler;
            UnityEngine.Object[] pcontorler;

            // The camera is reached by position, as the first child of the first child of "UI
            // Root", so this depends on that hierarchy.
            if (effectFightUI)
            {
                GameObject fightUIRoot = GameObject.Find("UI Root");
                if (fightUIRoot != null)
                {
                    fightUIRoot.transform.GetChild(0).gameObject.transform.GetChild(0).GetComponent<Camera>().enabled = false;
                }
            }

            aicontorler = UnityEngine.Object.FindObjectsOfType(typeof(AIContorller));
            pcontorler = UnityEngine.Object.FindObjectsOfType(typeof(PlayerController));

            charList.Clear();
            staticNPC.Clear();
            foreach (AIContorller ai in aicontorler)
            {
                // Characters in a dead skill and those with DisableAI set are skipped entirely:
                // they keep running and are not recorded, so Resume leaves them alone.
                if (ai.GetComponent<CharCtr>().GetCharStateParams().m_IsInDeadSkill)
                {// NPC濒死时不能关闭
                    continue;
                }

                if (ai.DisableAI)
                {// 不禁用AI的角色不必关闭
                    continue;
                }

                // A static NPC that is left running goes into staticNPC, unless stopObjs names it,
                // in which case it is frozen like any other AI.
                if (!needStopStoryNPC && ai.GetComponent<CharCtr>().IsStatic)
                {
                    if (stopObjs == null || (stopObjs != null && !stopObjs.Contains(ai.gameObject)))
                    {
                        staticNPC.Add(ai);
                        continue;
                    }
                }

                ai.enabled = false;
                ai.GetComponent<Rigidbody>().velocity = Vector3.zero;
                ai.GetComponent<CharSkillCtr>().OnSkillEnds(null, false, false, true);
                ai.GetComponent<CharCtr>().CancelForceMove(true, true);
                ai.GetComponent<CharCtr>().GetCharStateParams().m_IsMoving = false;   // 恢复移动状态为未移动
                ai.GetComponent<CharCtr>().GetCharStateParams().TimeOut = true;
                ai.GetComponent<CharCtr>().GetCharStateParams().m_IsDisable = true;
                ai.Stop();
                charList.Add(ai.gameObject);
            }

            // Every player controller is frozen with no exceptions; the Moving and JumpTimes
            // animator parameters, the jump count and the disable time are all reset to 0.
            foreach (PlayerController pc in pcontorler)
            {
                pc.enabled = false;
                Animator myAnimator = pc.GetComponent<CharCtr>().GetComponent<Animator>();
                myAnimator.SetInteger("Moving", 0);
                pc.GetComponent<CharCtr>().GetCharStateParams().SetMoving(MoveType.None);
                pc.GetComponent<CharCtr>().CancelForceMove(true, true);
                pc.GetComponent<CharCtr>().GetCharStateParams().TimeOut = true;
                pc.GetComponent<Rigidbody>().velocity = Vector3.zero;
                pc.GetComponent<CharSkillCtr>().OnSkillEnds(null, false, false, true);
                pc.GetComponent<CharCtr>().GetCharStateParams().m_IsDisable = true;
                pc.GetComponent<CharCtr>().GetCharStateParams().m_DisableLastTime = 0f;
                pc.GetComponent<CharCtr>().GetCharStateParams().m_JumpTimes = 0;
                myAnimator.SetInteger("JumpTimes", 0);
                charList.Add(pc.gameObject);
            }
        }

        /// <summary>
        /// Returns early unless the game is paused and unless sender matches PauseSender or
        /// forceResume is true; the default null sender therefore only resumes a pause that was
        /// started with a null sender.
        /// </summary>
        public static void Resume(GameObject sender = null, bool effectFightUI = true, bool forceResume = false)
        {
            if (!IsPaused)
            {
                return;
            }

            if (PauseSender != sender && !forceResume)
            {
                return;
            }

            PauseSender = null;
            IsPaused = false;

            if (effectFightUI)
            {
                GameObject fightUIRoot = GameObject.Find("UI Root");
                if (fightUIRoot != null)
                {
                    fightUIRoot.transform.GetChild(0).gameObject.transform.GetChild(0).GetComponent<Camera>().enabled = true;
                }
            }

            // These entries were never disabled, so this only reasserts enabled; destroyed ones
            // fail Unity's bool check and are skipped.
            foreach (AIContorller ai in staticNPC)
            {
                if (ai)
                {
                    ai.enabled = true;
                }
            }

            // Each recorded object gets back whichever controllers it has, a zero velocity,
            // cleared TimeOut and disable flags, and its initial move power; objects destroyed
            // during the pause compare equal to null and are skipped.
            foreach (var item in charList)
            {
                var pCtrl = item as GameObject;
                if (pCtrl == null)
                {
                    continue;
                }
                if (pCtrl.GetComponent<AIContorller>() != null)
                {
                    pCtrl.GetComponent<AIContorller>().enabled = true;
                }
                if (pCtrl.GetComponent<PlayerController>() != null)
                {
                    pCtrl.GetComponent<PlayerController>().enabled = true;
                }
                if (pCtrl.GetComponent<Rigidbody>() != null)
                {
                    pCtrl.GetComponent<Rigidbody>().velocity = Vector3.zero;
                }
                if (pCtrl.GetComponent<CharCtr>() != null)
                {
                    pCtrl.GetComponent<CharCtr>().GetCharStateParams().TimeOut = false;
                    pCtrl.GetComponent<CharCtr>().GetCharStateParams().m_IsDisable = false;
                    pCtrl.GetComponent<CharCtr>().RecoverInitMovePower();
                }
            }
        }

        /// <summary>
        /// Entering makes the player static and switches CurrentTargetObj to its drama controller,
        /// so CurrentTargetObj must be set beforehand; leaving releases the player and restores its
        /// own controller.
        /// </summary>
        public static void SetDrama(bool isDrama)
        {
            InDrama = isDrama;
            if (InDrama)
            {
                LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().IsStatic = true;
                CurrentTargetObj.GetComponent<CharCtr>().ChangeToDramaController(true);
            }
            else
            {
                LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().IsStatic = false;
                LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().ChangeToSelfController(true);
            }

            // When a tips object is set, entering makes it face CurrentTargetObj, and the target
            // faces it back if it has a CharCtr. Leaving hands objects tagged "Player" back to
            // their own controller and cancels the player's look-at.
            if (CurrentTipsObj != null)
            {
                if (InDrama)
                {
                    if (CurrentTipsObj.GetComponent<CharCtr>() != null)
                    {
                        CurrentTipsObj.GetComponent<CharCtr>().LookAtSomeOneTalk(CurrentTargetObj, true);
                        if (CurrentTargetObj.GetComponent<CharCtr>() != null)
                        {
                            CurrentTargetObj.GetComponent<CharCtr>().LookAtSomeOneTalk(CurrentTipsObj, false);
                        }
                    }
                }
                //剧情结束时 将登录器对象的控制器改回玩家控制器
                else
                {
                    if (CurrentTargetObj.gameObject.tag == "Player")
                    {
                        CurrentTargetObj.GetComponent<CharCtr>().ChangeToSelfController(true);
                    }
                    if (CurrentTipsObj.gameObject.tag == "Player")
                    {
                        CurrentTipsObj.GetComponent<CharCtr>().ChangeToSelfController(true);
                    }
                    LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().CancelLookAtSomeOne();
                }
            }
        }

        /// <summary>
        /// Freezes the battle clock with a time scale of 0 for a duration of float.MaxValue and
        /// pauses effects; each step runs only if its shared object exists.
        /// </summary>
        public static void Stop()
        {
            IsStop = true;
            if (SharedBattleCtr.GetSharedBattleCtr() != null)
            {
                SharedBattleCtr.GetSharedBattleCtr().TimeScaleChange(0f, float.MaxValue, false, false);
            }
            if (SharedBattleCtr.GetSharedEffectMgr() != null)
            {
                SharedBattleCtr.GetSharedEffectMgr().GamePauseWithPause();
            }
        }

        /// <summary>
        /// Reverses Stop with a time scale of 1 and resumes effects; it does not touch IsPaused or
        /// the controllers frozen by Pause.
        /// </summary>
        public static void Run()
        {
            IsStop = false;
            if (SharedBattleCtr.GetSharedBattleCtr() != null)
            {
                SharedBattleCtr.GetSharedBattleCtr().TimeScaleChange(1f, float.MaxValue, false, false);
            }
            if (SharedBattleCtr.GetSharedEffectMgr() != null)
            {
                SharedBattleCtr.GetSharedEffectMgr().GameResumeWithPlay();
            }
        }

        public static bool InheritEquipment = false;   // 转盘界面为false 换装界面为true

        // 锁定音量被修改
        public static double OldVolume = 0;

        public static bool EnableAutoSave = true;  // 是否开启自动保存
    }
}
