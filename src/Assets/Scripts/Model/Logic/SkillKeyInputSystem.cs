/*
 * Turns each frame's key state into numbered skill commands by matching it against fixed input
 * sequences. Init fills a list of templates, each an ordered list of input codes with a frame
 * timeout, and Update must then run once per frame. Each Update drops commands from earlier frames
 * and resets templates whose timeout has passed. It then reduces this frame's keys to one
 * SkillInputCode and feeds that code to the templates, longest first. The first template whose
 * last code matches adds its command, and callers read it through GetCurrentCommandItems during
 * the same frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// 技能按键系统
    /// </summary>
    public class SkillKeyInputSystem
    {
        /// <summary>
        /// Templates keep their own progress, the IsOK flags on their codes and StartFrame, so the
        /// same objects are matched and reset every frame.
        /// </summary>
        private List<SkillInputCommandItem> inputTemplateItems = new List<SkillInputCommandItem>();
        /// <summary>
        /// Commands raised this frame, either by a finished template or by AddCommandItem.
        /// </summary>
        private List<SkillCommandItem> currentCommandItems = new List<SkillCommandItem>();
        /// <summary>
        /// Frame on which the resolved input was last Down, or 0 after a Left or Right press has
        /// used it; GetCurrentInput reads it to turn a side press soon after Down into RDOrLD.
        /// </summary>
        private int prePressKeyDownFrame = 0;

        /// <summary>
        /// Appends templates without clearing the list, so calling it twice makes each template
        /// appear twice.
        /// </summary>
        public void Init()
        {
            SkillInputCommandItem commandItem1 = new SkillInputCommandItem();
            commandItem1.Command = 1;
            // A timeout of 0 is enough for one-code templates: their only code is also their last,
            // so they finish on the frame it matches and never hold progress.
            commandItem1.TimeOutFrame = 0;
            commandItem1.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Attack1 });
            this.inputTemplateItems.Add(commandItem1);

            SkillInputCommandItem commandItem1_s2 = new SkillInputCommandItem();
            commandItem1_s2.Command = 2;
            commandItem1_s2.TimeOutFrame = 0;
            commandItem1_s2.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Attack2 });
            this.inputTemplateItems.Add(commandItem1_s2);

            SkillInputCommandItem commandItem2 = new SkillInputCommandItem();
            commandItem2.Command = 105;
            commandItem2.TimeOutFrame = 30;
            commandItem2.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Down });
            commandItem2.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Attack1 });
            this.inputTemplateItems.Add(commandItem2);

            SkillInputCommandItem commandItem3 = new SkillInputCommandItem();
            // Four-code templates are checked before shorter ones, so when this motion ends on
            // Attack1 it wins over 105, which also ends on Attack1.
            commandItem3.Command = 201;
            commandItem3.TimeOutFrame = 30;
            commandItem3.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Down });
            commandItem3.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.RDOrLD });
            commandItem3.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.LeftOrRight });
            commandItem3.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Attack1 });
            this.inputTemplateItems.Add(commandItem3);

            SkillInputCommandItem commandItem4 = new SkillInputCommandItem();
            commandItem4.Command = 106;
            commandItem4.TimeOutFrame = 30;
            commandItem4.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Down });
            commandItem4.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Attack2 });
            this.inputTemplateItems.Add(commandItem4);

            SkillInputCommandItem commandItem5 = new SkillInputCommandItem();
            commandItem5.Command = 102;
            commandItem5.TimeOutFrame = 30;
            commandItem5.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Up });
            commandItem5.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Attack2 });
            this.inputTemplateItems.Add(commandItem5);

            SkillInputCommandItem commandItem6 = new SkillInputCommandItem();
            commandItem6.Command = 202;
            commandItem6.TimeOutFrame = 30;
            commandItem6.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Down });
            commandItem6.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.RDOrLD });
            commandItem6.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.LeftOrRight });
            commandItem6.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Attack2 });
            this.inputTemplateItems.Add(commandItem6);

            SkillInputCommandItem commandItem7 = new SkillInputCommandItem();
            commandItem7.Command = 203;
            commandItem7.TimeOutFrame = 30;
            commandItem7.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Down });
            commandItem7.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Up });
            commandItem7.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Attack2 });
            this.inputTemplateItems.Add(commandItem7);

            SkillInputCommandItem commandItem8 = new SkillInputCommandItem();
            commandItem8.Command = 204;
            commandItem8.TimeOutFrame = 30;
            commandItem8.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Up });
            commandItem8.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Down });
            commandItem8.InputCodes.Add(new SkillInputCodeItem() { SkillInputCode = SkillInputCode.Attack2 });
            this.inputTemplateItems.Add(commandItem8);
        }

        /// <summary>
        /// The order matters: old commands are removed and expired templates reset before the new
        /// input is matched, so a command raised here stays visible to callers for the rest of this
        /// frame.
        /// </summary>
        public void Update()
        {
            this.ClearCommandItems();
            this.ClearInputTemplateItems();
            this.CheckInput();
        }


        /// <summary>
        /// Returns the live list rather than a copy, so a caller sees each entry only until the
        /// first Update on a later frame.
        /// </summary>
        public List<SkillCommandItem> GetCurrentCommandItems()
        {
            return this.currentCommandItems;
        }

        /// <summary>
        /// Stamps the injected command with the current frame, so the first Update on a later frame
        /// drops it like a matched command.
        /// </summary>
        public void AddCommandItem(int command)
        {
            this.currentCommandItems.Add(new SkillCommandItem() { Command = command, IsExcuted = false, StartFrame = Time.frameCount });
        }

        private void ClearCommandItems()
        {
            // Keeps only items stamped with the current frame, so a second Update within the same
            // frame does not remove them.
            this.currentCommandItems.RemoveAll(c => Time.frameCount - c.StartFrame > 0);
        }

        /// <summary>
        /// CheckOne also advances partial progress, so one input can move several templates forward
        /// before the first completed template stops the loop. Templates after that one are not
        /// tested this frame.
        /// </summary>
        private void CheckInput()
        {
            SkillInputCode inputCode = this.GetCurrentInput();

            //逐个模板检查是否符合
            foreach (SkillInputCommandItem skillCodeInputCheck in this.inputTemplateItems.OrderByDescending(c => c.InputCodes.Count))
            {
                if (this.CheckOne(inputCode, skillCodeInputCheck))
                {
                    this.currentCommandItems.Add(new SkillCommandItem() { Command = skillCodeInputCheck.Command, IsExcuted = false, StartFrame = Time.frameCount });
                    break;
                }
            }
        }

        /// <summary>
        /// Reduces all keys to a single code, and each later check overwrites earlier ones: attack
        /// presses beat every direction, Attack2 beats Attack1, Down held beats Up and Left held,
        /// and a held Right, checked later, overrides Down.
        /// </summary>
        private SkillInputCode GetCurrentInput()
        {
            SkillInputCode skillInputCode = SkillInputCode.None;

            //上
            if (InputManager.HaveInput(InputCode.Up, KeyPressType.Press, true))
            {
                skillInputCode = SkillInputCode.Up;
            }

            //前 继续向前(key_down)*（不是key_down）=》+   从别的方向到前=》+
            if (InputManager.HaveInput(InputCode.Left, KeyPressType.Down, true) && !InputManager.HaveInput(InputCode.Down, KeyPressType.Press, true))
            {
                skillInputCode = SkillInputCode.LeftOrRight;
            }
            if (InputManager.HaveInput(InputCode.Left, KeyPressType.Press, true) && InputManager.HaveInput(InputCode.Down, KeyPressType.Up, true))
            {
                skillInputCode = SkillInputCode.LeftOrRight;
            }
            if (InputManager.HaveInput(InputCode.Left, KeyPressType.Press, true))
            {
                skillInputCode = SkillInputCode.LeftOrRight;
            }

            //下
            if (InputManager.HaveInput(InputCode.Down, KeyPressType.Press, true))
            {
                skillInputCode = SkillInputCode.Down;
            }

            //右斜下 下+
            if ((InputManager.HaveInput(InputCode.Down, KeyPressType.Press, true) && InputManager.HaveInput(InputCode.Right, KeyPressType.Down, true) || InputManager.IsAxisRD()))
            {
                skillInputCode = SkillInputCode.RDOrLD;
            };
            //后 继续向前(key_down)*（不是key_down）=》-
            if (InputManager.HaveInput(InputCode.Right, KeyPressType.Down, true) && !InputManager.HaveInput(InputCode.Down, KeyPressType.Press, true))
            {
                skillInputCode = SkillInputCode.LeftOrRight;
            }
            if (InputManager.HaveInput(InputCode.Right, KeyPressType.Press, true) && InputManager.HaveInput(InputCode.Down, KeyPressType.Up, true))
            {
                skillInputCode = SkillInputCode.LeftOrRight;
            }
            if (InputManager.HaveInput(InputCode.Right, KeyPressType.Press, true))
            {
                skillInputCode = SkillInputCode.LeftOrRight;
            }

            //左斜下 下-
            if ((InputManager.HaveInput(InputCode.Down, KeyPressType.Press, true) && InputManager.HaveInput(InputCode.Left, KeyPressType.Down, true) || InputManager.IsAxisLD()))
            {
                skillInputCode = SkillInputCode.RDOrLD;
            };


            // A Left or Right press within 30 frames of a frame that resolved to Down counts as
            // the diagonal. For example, Down on frame 200 and a Right press on frame 220 give
            // RDOrLD, and zeroing the stored frame makes a later press need a fresh Down.
            if (InputManager.HaveInput(InputCode.Left, KeyPressType.Down, true) && Time.frameCount - this.prePressKeyDownFrame < 30)
            {
                skillInputCode = SkillInputCode.RDOrLD;
                this.prePressKeyDownFrame = 0;
            }
            if (InputManager.HaveInput(InputCode.Right, KeyPressType.Down, true) && Time.frameCount - this.prePressKeyDownFrame < 30)
            {
                skillInputCode = SkillInputCode.RDOrLD;
                this.prePressKeyDownFrame = 0;
            }


            // Attack checks come last, so an attack pressed on the same frame as any direction is
            // what the templates see.
            if (InputManager.HaveInput(InputCode.Attack1, KeyPressType.Down, true))
            {
                skillInputCode = SkillInputCode.Attack1;
            }
            if (InputManager.HaveInput(InputCode.Attack2, KeyPressType.Down, true))
            {
                skillInputCode = SkillInputCode.Attack2;
            }

            // Stored only when Down is the final result, so a frame where Down was overridden, for
            // example by an attack, does not refresh the window used above.
            if (skillInputCode == SkillInputCode.Down)
            {
                this.prePressKeyDownFrame = Time.frameCount;
            }

            return skillInputCode;
        }

        /// <summary>
        /// Idle templates have StartFrame 0, so they are also reset here each frame once frameCount
        /// passes their timeout, which leaves them unchanged.
        /// </summary>
        private void ClearInputTemplateItems()
        {
            //如果有超时，清除
            foreach (SkillInputCommandItem commantItem in this.inputTemplateItems)
            {
                // For example, a template started on frame 100 with timeout 30 survives frame 130
                // (30 is not > 30) but is reset on frame 131, before that frame's input is
                // checked.
                if (Time.frameCount - commantItem.StartFrame > commantItem.TimeOutFrame)
                {
                    this.ClearOneTemplateItem(commantItem);
                }
            }
        }

        /// <summary>
        /// Returns a template to idle: no codes matched and StartFrame 0, which
        /// ClearInputTemplateItems treats as long expired.
        /// </summary>
        private void ClearOneTemplateItem(SkillInputCommandItem skillCodeInputCheck)
        {
            foreach (SkillInputCodeItem c in skillCodeInputCheck.InputCodes)
            {
                c.IsOK = false;
            }
            skillCodeInputCheck.StartFrame = 0;
        }

        /// <summary>
        /// Advances one template by at most one step and returns true only when the input matches
        /// its last code. A wrong input does not reset progress, so stray keys between steps are
        /// ignored until the timeout clears the template.
        /// </summary>
        private bool CheckOne(SkillInputCode skillInputCode, SkillInputCommandItem skillCodeInputCheck)
        {
            if (skillInputCode == SkillInputCode.None)
                return false;

            //找到当前还没OK的模板
            SkillInputCodeItem skillInputCodeItem = skillCodeInputCheck.InputCodes.FirstOrDefault(c => c.IsOK == false);

            // The input is compared only with the first unmatched code, so codes must arrive in
            // the template's order.
            if (skillInputCodeItem.SkillInputCode != skillInputCode)
                return false;

            // The position of the matched code decides the outcome: the last one finishes the
            // sequence, the first one starts the timeout clock, and any other only marks progress.
            int index = skillCodeInputCheck.InputCodes.IndexOf(skillInputCodeItem);
            //检测是否是最后一个
            if (index == skillCodeInputCheck.InputCodes.Count - 1)
            {
                // Resetting before returning lets the same template match again from its first
                // code on a later frame.
                this.ClearOneTemplateItem(skillCodeInputCheck);
                return true;
            }

            //如果是第一个正确的，记录开始的第一个指令检测帧数
            if (index == 0)
            {
                // The timeout counts from this first match, not from the latest step; with Down on
                // frame 100, a 30-frame motion must end by frame 130.
                skillCodeInputCheck.StartFrame = Time.frameCount;
            };

            //如果最后一个不是，代表还在过程中
            skillInputCodeItem.IsOK = true;

            return false;
        }
    }
}
