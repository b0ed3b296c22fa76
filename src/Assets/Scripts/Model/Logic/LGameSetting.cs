/*
 * Manages control bindings and display settings. It rebinds keyboard keys in the saved key mapping
 * and turns stored key and gamepad input names into short labels. It then picks a colour, size and
 * sprite for each label. The label chain runs GetInputKeyLabel or GetHandleLabel into
 * GetHandleMark, whose result feeds GetHandleMarkColor, GetHandleMarkSize and GetHandleMarkSprite;
 * all of them read the shared HandlePlan value, so they agree only while the same plan is in
 * force. ReadSetting pushes the saved settings into Unity's screen, quality and audio state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.InstanceModel;
using Lemon;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
	public class LGameSetting
	{
		/// <summary>
		/// Stores a new key name on the first settable input of the mapping for inputCode, then
		/// saves. If there is no mapping or no settable input, nothing changes and nothing is
		/// saved.
		/// </summary>
		public static void SetKeyboardKey(InputCode inputCode, string newKeyCode)
		{
			string KeyCode = newKeyCode;
			// A name made only of digits gets a prefix, so "5" is stored as "Keypad5";
			// GetInputKeyboardKey strips the prefix again when reading it back.
			Regex regex = new Regex("^\\d+$");
			if (regex.IsMatch(KeyCode))
			{
				newKeyCode = "Keypad" + newKeyCode;
			}
			KeyMapping keyMapping = Lemon.SingletonBase<OtherStatusManager>.Instance.OtherStatus.KeyCodeList.FirstOrDefault((KeyMapping c) => c.Code == inputCode);
			if (keyMapping == null)
			{
				return;
			}
			InputItem inputItem = keyMapping.InputList.FirstOrDefault((InputItem c) => c.CanSet);
			if (inputItem != null)
			{
				inputItem.Name = newKeyCode;
				// The counter is bumped on every successful change, here and in SaveHandleKey,
				// before saving.
				Lemon.SingletonBase<OtherStatusManager>.Instance.OtherStatus.UIKeyUpdateSignal++;
				Lemon.SingletonBase<OtherStatusManager>.Instance.Save();
			}
		}

		/// <summary>
		/// Called after handle bindings were edited in place: it bumps the same counter as
		/// SetKeyboardKey and saves, without touching any input item.
		/// </summary>
		public static void SaveHandleKey()
		{
			Lemon.SingletonBase<OtherStatusManager>.Instance.OtherStatus.UIKeyUpdateSignal++;
			Lemon.SingletonBase<OtherStatusManager>.Instance.Save();
		}

		/// <summary>
		/// Returns the name of the first settable non-handle input, or null when there is none (the
		/// label methods return an empty string instead). "Keypad5" and "Alpha5" both give "5";
		/// only one prefix is stripped, and Keypad is checked first.
		/// </summary>
		public static string GetInputKeyboardKey(InputCode inputCode)
		{
			InputItem inputItem = InputManager.GetInputItemByInputCode(inputCode).FirstOrDefault((InputItem c) => c.CanSet && !c.IsHandle);
			if (inputItem == null)
			{
				return null;
			}
			if (inputItem.Name.Contains("Keypad"))
			{
				return inputItem.Name.Replace("Keypad", "");
			}
			if (inputItem.Name.Contains("Alpha"))
			{
				return inputItem.Name.Replace("Alpha", "");
			}
			return inputItem.Name;
		}

		/// <summary>
		/// HandlePlan 0 picks the first keyboard input and any other plan the first handle input.
		/// Other names get "-invert" appended when inverted and go through GetHandleMark, so an
		/// inverted "Axis3" under plan 1 becomes "R".
		/// </summary>
		public static string GetInputKeyLabel(InputCode inputCode)
		{
			List<InputItem> inputItemByInputCode = InputManager.GetInputItemByInputCode(inputCode);
			if (inputItemByInputCode == null)
			{
				return "";
			}
			InputItem inputItem = null;
			if (Lemon.SingletonBase<OtherStatusManager>.Instance.OtherStatus.HandlePlan == 0)
			{
				inputItem = inputItemByInputCode.FirstOrDefault((InputItem c) => !c.IsHandle);
			}
			else
			{
				inputItem = inputItemByInputCode.FirstOrDefault((InputItem c) => c.IsHandle);
			}
			if (inputItem == null)
			{
				return "";
			}
			if (inputItem.Name.Contains("Keypad"))
			{
				return inputItem.Name.Replace("Keypad", "");
			}
			if (inputItem.Name.Contains("Alpha"))
			{
				return inputItem.Name.Replace("Alpha", "");
			}
			string handleName = inputItem.Name;
			if (inputItem.Invert)
			{
				handleName += "-invert";
			}
			return GetHandleMark(handleName);
		}

		/// <summary>
		/// Works like the handle branch of GetInputKeyLabel, but always takes the first handle
		/// input whatever HandlePlan is.
		/// </summary>
		public static string GetHandleLabel(InputCode inputCode)
		{
			InputItem inputItem = InputManager.GetInputItemByInputCode(inputCode).FirstOrDefault((InputItem c) => c.IsHandle);
			if (inputItem == null)
			{
				return "";
			}
			string handleName = inputItem.Name;
			if (inputItem.Invert)
			{
				handleName += "-invert";
			}
			return GetHandleMark(handleName);
		}

		/// <summary>
		/// SetQualityLevel applies the whole preset of a level, so the vSync and anti-aliasing
		/// values set after it are the ones that stay in force.
		/// </summary>
		public static void ReadSetting()
		{
			Screen.SetResolution(Lemon.SingletonBase<GameSettingManager>.Instance.GameSetting.ResolutionRatioW, Lemon.SingletonBase<GameSettingManager>.Instance.GameSetting.ResolutionRatioH, Lemon.SingletonBase<GameSettingManager>.Instance.GameSetting.FullScreen);
			QualitySettings.SetQualityLevel((int)Lemon.SingletonBase<GameSettingManager>.Instance.GameSetting.GraphicsQuality);
			if (Lemon.SingletonBase<GameSettingManager>.Instance.GameSetting.isVBlank)
			{
				QualitySettings.vSyncCount = 1;
			}
			else
			{
				QualitySettings.vSyncCount = 0;
			}
			// Returning here when there is no sound listener also skips the radial blur and
			// anti-aliasing steps below.
			if (LWeather.GetSoundListener() == null)
			{
				return;
			}
			AudioSource component = LWeather.GetSoundListener().GetComponent<AudioSource>();
			if (component != null)
			{
				// The two stored volumes are multiplied, so the music level follows the main
				// volume.
				float volume = (float)Lemon.SingletonBase<GameSettingManager>.Instance.GameSetting.MainVolume * (float)Lemon.SingletonBase<GameSettingManager>.Instance.GameSetting.MusicVolume;
				component.volume = volume;
			}
			if (Lemon.SingletonBase<GameSettingManager>.Instance.GameSetting.DynamicFuzzy)
			{
				LWeather.GetGateCamera().GetComponent<ImageEffect_RadialBlur>().enabled = true;
			}
			else
			{
				LWeather.GetGateCamera().GetComponent<ImageEffect_RadialBlur>().enabled = false;
			}
			QualitySettings.antiAliasing = Lemon.SingletonBase<GameSettingManager>.Instance.GameSetting.AntiAliasing;
		}

		/// <summary>
		/// Acts only when the value differs from the stored platform language. The shown Language
		/// is overwritten once per newly detected value, and a repeated call keeps any later
		/// choice.
		/// </summary>
		public static void SetPlatformLanguage(string platformLanguage)
		{
			if (platformLanguage != Lemon.SingletonBase<GameSettingManager>.Instance.GameSetting.PlatformLanguage)
			{
				Lemon.SingletonBase<GameSettingManager>.Instance.GameSetting.PlatformLanguage = platformLanguage;
				Lemon.SingletonBase<GameSettingManager>.Instance.GameSetting.Language = platformLanguage;
				Lemon.SingletonBase<GameSettingManager>.Instance.Save();
			}
		}

		public static void InheritGamePassGate(IMRole imRole, CharInstanceModel charInstanceModel)
		{
			return;
		}

		/// <summary>
		/// Label table for HandlePlan 1; the second table serves every other plan. Keys are input
		/// names with an optional "-invert" suffix.
		/// </summary>
		private static Dictionary<string, string> handle1MarkCache = new Dictionary<string, string>();

		private static Dictionary<string, string> handle2MarkCache = new Dictionary<string, string>();

		/// <summary>
		/// Dictionary.Add throws on a repeated key, so each name may appear only once per table.
		/// Inverted axes share the mark of the plain axis, except in the second table, where Axis3
		/// is "RT" and Axis3-invert is "LT".
		/// </summary>
		static LGameSetting()
		{
			handle1MarkCache.Add("JoystickButton0", "□");
			handle1MarkCache.Add("JoystickButton1", "╳");
			handle1MarkCache.Add("JoystickButton2", "〇");
			handle1MarkCache.Add("JoystickButton3", "△");
			handle1MarkCache.Add("JoystickButton4", "L1");
			handle1MarkCache.Add("JoystickButton5", "R1");
			handle1MarkCache.Add("JoystickButton6", "L2");
			handle1MarkCache.Add("JoystickButton7", "R2");
			handle1MarkCache.Add("JoystickButton8", "SHARE");
			handle1MarkCache.Add("JoystickButton9", "OPTIONS");
			handle1MarkCache.Add("AxisX", "L");
			handle1MarkCache.Add("AxisY", "L");
			handle1MarkCache.Add("Axis7", "L");
			handle1MarkCache.Add("Axis8", "L");
			handle1MarkCache.Add("Axis3", "R");
			handle1MarkCache.Add("Axis6", "R");
			handle1MarkCache.Add("AxisX-invert", "L");
			handle1MarkCache.Add("AxisY-invert", "L");
			handle1MarkCache.Add("Axis7-invert", "L");
			handle1MarkCache.Add("Axis8-invert", "L");
			handle1MarkCache.Add("Axis3-invert", "R");
			handle1MarkCache.Add("Axis6-invert", "R");
			handle2MarkCache.Add("JoystickButton0", "A");
			handle2MarkCache.Add("JoystickButton1", "B");
			handle2MarkCache.Add("JoystickButton2", "X");
			handle2MarkCache.Add("JoystickButton3", "Y");
			handle2MarkCache.Add("JoystickButton4", "LB");
			handle2MarkCache.Add("JoystickButton5", "RB");
			handle2MarkCache.Add("JoystickButton6", "MinMap");
			handle2MarkCache.Add("JoystickButton7", "OpenUI");
			handle2MarkCache.Add("Axis3", "RT");
			handle2MarkCache.Add("Axis3-invert", "LT");
			handle2MarkCache.Add("AxisX", "L");
			handle2MarkCache.Add("AxisX-invert", "L");
			handle2MarkCache.Add("AxisY", "L");
			handle2MarkCache.Add("AxisY-invert", "L");
			handle2MarkCache.Add("Axis6", "L");
			handle2MarkCache.Add("Axis6-invert", "L");
			handle2MarkCache.Add("Axis7", "L");
			handle2MarkCache.Add("Axis7-invert", "L");
			handle2MarkCache.Add("Axis4", "R");
			handle2MarkCache.Add("Axis4-invert", "R");
			handle2MarkCache.Add("Axis5", "R");
			handle2MarkCache.Add("Axis5-invert", "R");
		}

		/// <summary>
		/// Looks the name up in the table for the current plan. On a miss it returns the name
		/// without "-invert", so "Axis9-invert" gives "Axis9".
		/// </summary>
		public static string GetHandleMark(string name)
		{
			if (Lemon.SingletonBase<OtherStatusManager>.Instance.OtherStatus.HandlePlan == 1)
			{
				if (handle1MarkCache.ContainsKey(name))
				{
					return handle1MarkCache[name];
				}
			}
			else if (handle2MarkCache.ContainsKey(name))
			{
				return handle2MarkCache[name];
			}
			return name.Replace("-invert", "");
		}

		/// <summary>
		/// Plan 0 always gets white. Otherwise the face-button marks of both tables get fixed
		/// colours with 0–255 channels divided by 255, e.g. "X" is (67, 187, 244); any other mark
		/// is white.
		/// </summary>
		public static Color GetHandleMarkColor(string mark)
		{
			if (Lemon.SingletonBase<OtherStatusManager>.Instance.OtherStatus.HandlePlan == 0)
			{
				return Color.white;
			}
			if (mark == "X")
			{
				return new Color(67f / 255f, 187f / 255f, 244f / 255f);
			}
			if (mark == "Y")
			{
				return new Color(217f / 255f, 215f / 255f, 29f / 255f);
			}
			if (mark == "A")
			{
				return new Color(80f / 255f, 207f / 255f, 76f / 255f);
			}
			if (mark == "B")
			{
				return new Color(250f / 255f, 4f / 255f, 32f / 255f);
			}
			if (mark == "╳")
			{
				return new Color(192f / 255f, 215f / 255f, 1f);
			}
			if (mark == "〇")
			{
				return new Color(218f / 255f, 130f / 255f, 133f / 255f);
			}
			if (mark == "□")
			{
				return new Color(198f / 255f, 137f / 255f, 188f / 255f);
			}
			if (mark == "△")
			{
				return new Color(41f / 255f, 185f / 255f, 185f / 255f);
			}
			return Color.white;
		}

		/// <summary>
		/// The stick marks "L" and "R" get a fixed size only outside plan 0. Otherwise the size
		/// follows the mark's length: empty gives 30×30, one or two characters give 39×26, and
		/// longer marks get 12 per character, so "SHARE" gives 60×26.
		/// </summary>
		public static Vector2 GetHandleMarkSize(string mark)
		{
			if (Lemon.SingletonBase<OtherStatusManager>.Instance.OtherStatus.HandlePlan != 0 && (mark == "L" || mark == "R"))
			{
				return new Vector2(41f, 37f);
			}
			if (mark.Length == 0)
			{
				return new Vector2(30f, 30f);
			}
			if (mark.Length < 3)
			{
				return new Vector2(39f, 26f);
			}
			return new Vector2(12 * mark.Length, 26f);
		}

		/// <summary>
		/// Plan 0 always uses guidbg. Otherwise sticks, "MinMap" and "OpenUI" get their own
		/// sprites, the eight face-button marks share guid2bg, and anything else falls back to
		/// guidbg.
		/// </summary>
		public static Sprite GetHandleMarkSprite(string mark)
		{
			if (Lemon.SingletonBase<OtherStatusManager>.Instance.OtherStatus.HandlePlan == 0)
			{
				return Resources.Load<Sprite>("OtherUI/guidbg");
			}
			if (mark == "L" || mark == "R")
			{
				return Resources.Load<Sprite>("OtherUI/yaogan");
			}
			if (mark == "MinMap")
			{
				return Resources.Load<Sprite>("OtherUI/shitu");
			}
			if (mark == "OpenUI")
			{
				return Resources.Load<Sprite>("OtherUI/shoubingkaishi");
			}
			if (mark == "X" || mark == "Y" || mark == "A" || mark == "B" || mark == "╳" || mark == "〇" || mark == "□" || mark == "△")
			{
				return Resources.Load<Sprite>("OtherUI/guid2bg");
			}
			return Resources.Load<Sprite>("OtherUI/guidbg");
		}
	}
}
