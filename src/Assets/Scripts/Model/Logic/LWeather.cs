/*
 * Controls a stage's weather rig. LoadWeather caches the sun, sun shafts, camera and listener
 * children of a weather object that persists across scenes. It then applies the stage's saved
 * IMStageWeather, first building one from the scene's current render settings if none is saved.
 * The Change methods record the requested value in that shared saved state and then apply it,
 * instantly when duration is 0 or through a DOTween tween otherwise; several skip both steps when
 * the scene already has that value. The sun, shaft and camera methods use the cached objects, so
 * LoadWeather must first run with a non-null object.
 */
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using DG.Tweening;
using Lemon;
using Newtonsoft.Json;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
	/// <summary>
	/// 关卡内的天气系统的控制逻辑
	/// </summary>
	public class LWeather
	{
		public static string GateWeatherName = "Gate_UniStormPrefab_C_Basic";
		/// <summary>
		/// These static references are shared by all callers. LoadWeather sets them, and they are
		/// kept after UnLoadGateWeatherObj.
		/// </summary>
		static GameObject GateWeatherObj = null;//天气系统物体
		static GameObject SunObj = null;//光照物体
		static GameObject SunShaftsObj = null;//阳光射线物体
		static GameObject GateCameraObj = null;//相机物体
		static GameObject SoundListener = null;//摄像头监听
		/// <summary>
		/// The sound object from a lamp toggle. A new toggle sound plays only while this is null.
		/// </summary>
		static GameObject LightSoundObj;
		public static GameObject GetGateWeatherObj()
		{
			return GateWeatherObj;
		}

		public static GameObject GetGateCamera()
		{
			return GateCameraObj;
		}

		public static GameObject GetSoundListener()
		{
			return SoundListener;
		}

		public static GameObject GetSunObj()
		{
			return SunObj;
		}

		/// <summary>
		/// 退出关卡,卸载天气信息
		/// </summary>
		public static void UnLoadGateWeatherObj()
		{
			// Only deactivates the object; it and the cached children stay referenced, and
			// DontDestroyOnLoad keeps them alive across scene loads.
			if (GateWeatherObj != null)
			{
				GateWeatherObj.SetActive(false);
			}
		}
		/// <summary>
		/// 加载天气系统
		/// </summary>
		public static void LoadWeather(GameObject gateWeatherObj)
		{
			GateWeatherObj = gateWeatherObj;
			// A null argument clears only GateWeatherObj and leaves the children cached by any
			// earlier load.
			if (GateWeatherObj == null)
			{
				return;
			}
			Object.DontDestroyOnLoad(GateWeatherObj);
			// Children are found by exact name. If one is missing, Find returns null and reading
			// .gameObject throws.
			SunObj = GateWeatherObj.transform.Find("Sun").gameObject;//光照物体
			SunShaftsObj = GateWeatherObj.transform.Find("SunShafts").gameObject;//阳光射线物体
			GateCameraObj = GateWeatherObj.transform.Find("Main Camera").gameObject;//相机物体
			SoundListener = GateCameraObj.transform.Find("SoundListener").gameObject;//摄像头监听
			OpenOrCloseSoundListener(false);
			IMStageWeather stageWeatherStatus = GetWeatherState();
			// On the first load for a stage, the current lighting, fog and fog start distance are
			// captured so the existing look is kept. Weather type, shadows, lamp and camera fields
			// keep their defaults. Colours are stored as "#RRGGBBAA".
			if (stageWeatherStatus == null)//没有找到该关卡的天气，初始化一套天气信息
			{
				stageWeatherStatus = new IMStageWeather();
				stageWeatherStatus.AmbientLightIntensity = RenderSettings.ambientIntensity;//环境光强度
				stageWeatherStatus.AmbientLightColor = "#" + ColorUtility.ToHtmlStringRGBA(RenderSettings.ambientLight);
				stageWeatherStatus.SunLightIntensity = SunObj.GetComponent<Light>().intensity;
				stageWeatherStatus.SunLightColor = "#" + ColorUtility.ToHtmlStringRGBA(SunObj.GetComponent<Light>().color);
				stageWeatherStatus.FogMode = RenderSettings.fogMode;
				stageWeatherStatus.FogDensity = RenderSettings.fogDensity;
				stageWeatherStatus.FogStartDistance = RenderSettings.fogStartDistance;
				stageWeatherStatus.FogEndDistance = RenderSettings.fogEndDistance;
				stageWeatherStatus.FogColor = "#" + ColorUtility.ToHtmlStringRGBA(RenderSettings.fogColor);
				stageWeatherStatus.ShowStartDistance = GetGateCamera().GetComponent<GlobalFog>().startDistance;
				StatusManager.Instance.GStatus.WeatherStatus = stageWeatherStatus;
			}

			// Every value is replayed with duration 0, so it is applied at once. For freshly
			// captured state most values already match the scene, and the equality checks return
			// without doing anything.
			ChangeAmbientLightIntensity((float)stageWeatherStatus.AmbientLightIntensity, 0f);//环境光强度
			ChangeSunLightIntensity((float)stageWeatherStatus.SunLightIntensity, 0f);//日光强度
			ChangeSunLightShadow(stageWeatherStatus.SunShadowType);//阳光阴影
			OpenOrCloseRobotLamp(stageWeatherStatus.RobotLampIsOpen);//机器人的照明灯
			ColorUtility.TryParseHtmlString(stageWeatherStatus.SunLightColor, out Color sunColor);
			ChangeSunLightColor(sunColor, 0f);//日光颜色
			ColorUtility.TryParseHtmlString(stageWeatherStatus.AmbientLightColor, out Color ambientColor);
			ChangeAmbientLightColor(ambientColor, 0f);//环境光颜色
			ChangeWeatherType(stageWeatherStatus.WeatherType);//天气类型
															  //设置天气系统的transform信息
			Vector3 sunPosition = (Vector3)OneParamet.GetParametValue(stageWeatherStatus.SunPosition, "vector3", Vector3.zero);
			Vector3 sunLocalEulerAngles = (Vector3)OneParamet.GetParametValue(stageWeatherStatus.SunRotation, "vector3", Vector3.zero);
			ChangeSunTransform(sunPosition, sunLocalEulerAngles);
			Vector3 sunShaftsPosition = (Vector3)OneParamet.GetParametValue(stageWeatherStatus.SunShaftsPosition, "vector3", Vector3.zero);
			// ChangeSunShaftsPosition ignores a zero position, so the default leaves the shafts
			// where they are.
			ChangeSunShaftsPosition(sunShaftsPosition);//阳光射线

			//雾
			ColorUtility.TryParseHtmlString(stageWeatherStatus.FogColor, out Color fogColor);
			ChangeFog(stageWeatherStatus.FogMode, (float)stageWeatherStatus.FogDensity, (float)stageWeatherStatus.FogStartDistance,
				(float)stageWeatherStatus.FogEndDistance, fogColor, (float)stageWeatherStatus.ShowStartDistance, 0f);

			//设置相机背景
			ColorUtility.TryParseHtmlString(stageWeatherStatus.CameraBackground, out Color cameraBackground);
			ChangeCamera(stageWeatherStatus.CameraClearFlags, cameraBackground);
			Vector3 cameraOffset = (Vector3)OneParamet.GetParametValue(stageWeatherStatus.CameraOffset, "vector3", Vector3.zero);
			ChangeCameraOffset(cameraOffset);
		}

		/// <summary>
		/// 改变天气系统中的 环境光强度
		/// </summary>
		public static void ChangeAmbientLightIntensity(float intensity, float duration)
		{
			// When the scene value already matches, the method returns before the saved state is
			// written. Ambient mode is switched to Flat before any change.
			if (UnityEngine.RenderSettings.ambientIntensity == intensity)
			{
				return;
			}
			GetWeatherState().AmbientLightIntensity = intensity;
			UnityEngine.RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
			// The check is an exact float comparison. Any other duration starts a tween from the
			// current value to the target; the call returns at once and the value changes over the
			// following frames.
			if (duration == 0f)
			{
				UnityEngine.RenderSettings.ambientIntensity = intensity;
				return;
			}
			DG.Tweening.Core.DOGetter<float> Getter = () => UnityEngine.RenderSettings.ambientIntensity;
			DG.Tweening.Core.DOSetter<float> Setter = (float x) => UnityEngine.RenderSettings.ambientIntensity = x;
			DOTween.To(Getter, Setter, intensity, duration);

		}

		/// <summary>
		/// 改变天气系统中的 环境光的颜色
		/// </summary>
		/// <param name="color"></param>
		public static void ChangeAmbientLightColor(Color color, float duration)
		{
			// Colours are compared exactly. The saved form of Color(1,0,0,1) is "#FF0000FF".
			if (RenderSettings.ambientLight == color)
			{
				return;
			}
			GetWeatherState().AmbientLightColor = "#" + ColorUtility.ToHtmlStringRGBA(color);
			if (duration == 0f)
			{
				RenderSettings.ambientLight = color;
				return;
			}
			DG.Tweening.Core.DOGetter<Color> Getter = () => UnityEngine.RenderSettings.ambientLight;
			DG.Tweening.Core.DOSetter<Color> Setter = (Color x) => UnityEngine.RenderSettings.ambientLight = x;
			DOTween.To(Getter, Setter, color, duration);
		}

		public static void OpenOrCloseRobotLamp(bool isopen)
		{
			//角色灯光
			IMStageWeather stageWeatherStatus = GetWeatherState();
			// Unlike most other methods here, this one returns with no effect when no saved state
			// exists.
			if (stageWeatherStatus == null)
			{
				return;
			}
			stageWeatherStatus.RobotLampIsOpen = isopen;
			if (isopen)
			{
				// The sound plays only when the lamp actually changes: opening while passive 30 is
				// absent, or closing while it is present, and only if no lamp sound object is
				// held.
				if (LPlayerStatus.GetCurrentPlayerStatus() != null && !LPlayerStatus.GetCurrentPlayerStatus().PassiveSkillsList.Contains(30) && LightSoundObj == null)
				{
					LightSoundObj = Sound.PlayUISoundClip("AlphaOpenLight", 0f, "SoundClips/", false);
				}
				// Removing before adding keeps exactly one passive 30 entry, whatever the prior
				// state was.
				LPlayerStatus.RemovePassiveSkills(30);
				LPlayerStatus.AddPassiveSkills(30, 0, false);
			}
			else
			{
				if (LPlayerStatus.GetCurrentPlayerStatus() != null && LPlayerStatus.GetCurrentPlayerStatus().PassiveSkillsList.Contains(30) && LightSoundObj == null)
				{
					LightSoundObj = Sound.PlayUISoundClip("AlphaCloseLight", 0f, "SoundClips/", false);

				}
				LPlayerStatus.RemovePassiveSkills(30);
			}
		}

		/// <summary>
		/// 改变天气系统中的日光强度
		/// </summary>
		public static void ChangeSunLightIntensity(float intensity, float duration)
		{
			// The Light is read from the cached SunObj on every call.
			Light sunLight = SunObj.GetComponent<Light>();
			if (sunLight.intensity == intensity)
			{
				return;
			}
			GetWeatherState().SunLightIntensity = intensity;
			if (duration == 0f)
			{
				sunLight.intensity = intensity;
				return;
			}
			DG.Tweening.Core.DOGetter<float> Getter = () => sunLight.intensity;
			DG.Tweening.Core.DOSetter<float> Setter = (float x) => sunLight.intensity = x;
			DOTween.To(Getter, Setter, intensity, duration);

		}

		/// <summary>
		/// 改变天气系统中的 阳光阴影类型
		/// </summary>
		/// <param name="sunShadowType">阳光阴影类型</param>
		public static void ChangeSunLightShadow(LightShadows sunShadowType)
		{
			Light sunLight = SunObj.GetComponent<Light>();
			if (sunLight.shadows == sunShadowType)
			{
				return;
			}
			GetWeatherState().SunShadowType = sunShadowType;
			sunLight.shadows = sunShadowType;
		}

		/// <summary>
		/// 改变天气系统中的日光的颜色
		/// </summary>
		/// <param name="color"></param>
		public static void ChangeSunLightColor(Color color, float duration)
		{
			Light sunLight = SunObj.GetComponent<Light>();
			if (sunLight.color == color)
			{
				return;
			}
			GetWeatherState().SunLightColor = "#" + ColorUtility.ToHtmlStringRGBA(color);
			if (duration == 0f)
			{
				sunLight.color = color;
				return;
			}
			DG.Tweening.Core.DOGetter<Color> Getter = () => sunLight.color;
			DG.Tweening.Core.DOSetter<Color> Setter = (Color x) => sunLight.color = x;
			DOTween.To(Getter, Setter, color, duration);


		}

		/// <summary>
		/// 改变天气系统中的太阳transform信息
		/// </summary>
		/// <param name="position">坐标数组</param>
		/// <param name="rotation">旋转信息</param>
		public static void ChangeSunTransform(Vector3 position, Vector3 rotation)
		{
			// Position and rotation are saved as "x*y*z", so (1, 2.5, 0) becomes "1*2.5*0", the
			// form LoadWeather reads back. The sun is placed in local space, while the shafts use
			// world space.
			GetWeatherState().SunPosition = position.x + "*" + position.y + "*" + position.z;
			GetWeatherState().SunRotation = rotation.x + "*" + rotation.y + "*" + rotation.z;
			SunObj.transform.localPosition = position;
			SunObj.transform.localEulerAngles = rotation;
		}

		/// <summary>
		/// 改变天气系统中的阳光射线位置
		/// </summary>
		/// <param name="position">坐标数组</param>
		public static void ChangeSunShaftsPosition(Vector3 position)
		{
			// A zero vector counts as no position: nothing is stored or moved, so the shafts
			// cannot be placed at the world origin.
			if (position == Vector3.zero)
			{
				return;
			}
			GetWeatherState().SunShaftsPosition = position.x + "*" + position.y + "*" + position.z;
			SunShaftsObj.transform.position = position;
		}

		/// <summary>
		/// 改变天气系统中的 天气类型
		/// </summary>
		/// <param name="weatherType"></param>
		public static void ChangeWeatherType(WeatherType weatherType)
		{
			// When the camera, its "Player" child or the saved state is missing, the method
			// returns silently without recording anything.
			if (GetGateCamera() == null)
			{
				return;
			}
			Transform weatherParent = GetGateCamera().transform.Find("Player");
			if (weatherParent == null)
			{
				return;
			}
			if (GetWeatherState() == null)
			{
				return;
			}
			GetWeatherState().WeatherType = weatherType;
			// Each child under "Player" is matched against weatherType.ToString(). Only the
			// matching child is enabled, and if none matches, every child is disabled.
			for (int i = 0; i < weatherParent.childCount; i++)
			{
				Transform weatherChildTransform = weatherParent.GetChild(i);
				if (weatherChildTransform.name == weatherType.ToString())
				{
					weatherChildTransform.gameObject.SetActive(true);
				}
				else
				{
					weatherChildTransform.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// 改变天气系统中 雾效
		/// </summary>
		/// <param name="fogMode">雾类型</param>
		/// <param name="fogStartDistance">雾效开始变化距离</param>
		/// <param name="fogEndDistance">雾效全部变化距离</param>
		/// <param name="fogColor">雾颜色</param>
		public static void ChangeFog(FogMode fogMode, float fogDensity, float fogStartDistance, float fogEndDistance, Color fogColor, float showStartDistance, float duration)
		{
			// There is no equality check, so all six values are always recorded. Only the fog
			// colour and the camera's GlobalFog start distance are applied to the scene here.
			GetWeatherState().FogMode = fogMode;
			GetWeatherState().FogDensity = fogDensity;
			GetWeatherState().FogStartDistance = fogStartDistance;
			GetWeatherState().FogEndDistance = fogEndDistance;
			GetWeatherState().FogColor = "#" + ColorUtility.ToHtmlStringRGBA(fogColor);
			GetWeatherState().ShowStartDistance = showStartDistance;
			if (duration == 0f)
			{
				RenderSettings.fogColor = fogColor;
				GetGateCamera().GetComponent<GlobalFog>().startDistance = showStartDistance;
			}
			else
			{
				// The two tweens run independently, each from its current value.
				DG.Tweening.Core.DOGetter<Color> fogColorGetter = () => UnityEngine.RenderSettings.fogColor;
				DG.Tweening.Core.DOSetter<Color> fogColorSetter = (Color x) => UnityEngine.RenderSettings.fogColor = x;
				DOTween.To(fogColorGetter, fogColorSetter, fogColor, duration);
				GlobalFog gFog = GetGateCamera().GetComponent<GlobalFog>();
				DG.Tweening.Core.DOGetter<float> startDistanceGetter = () => gFog.startDistance;
				DG.Tweening.Core.DOSetter<float> startDistanceSetter = (float x) => gFog.startDistance = x;
				DOTween.To(startDistanceGetter, startDistanceSetter, showStartDistance, duration);

			}
		}

		/// <summary>
		/// 改变天气系统中 相机背景相关
		/// </summary>
		/// <param name="cameraClearFlags"></param>
		/// <param name="cameraBackground"></param>
		public static void ChangeCamera(CameraClearFlags cameraClearFlags, Color cameraBackground)
		{
			// There is no equality check and no tween; both settings go straight onto the Camera
			// of the cached camera object.
			GetWeatherState().CameraClearFlags = cameraClearFlags;
			GetWeatherState().CameraBackground = "#" + ColorUtility.ToHtmlStringRGBA(cameraBackground);
			GetGateCamera().GetComponent<Camera>().clearFlags = cameraClearFlags;
			GetGateCamera().GetComponent<Camera>().backgroundColor = cameraBackground;
		}
		/// <summary>
		/// 相机偏移 关卡中有两个地方有保存，  StatusManager.Instance.GStatus.WeatherStatus.CameraOffset
		/// 另外一个是  GetGateCamera().GetComponent<GamePlayCameraCtr>().middleOffset  存的偏移量
		/// </summary>
		/// <param name="offset"></param>
		public static void ChangeCameraOffset(Vector3 offset)
		{
			// A null state returns before the camera is touched. The offset is then kept in two
			// places: the saved "x*y*z" string and GamePlayCameraCtr.
			IMStageWeather stageWeatherStatus = GetWeatherState();
			if (stageWeatherStatus == null)
			{
				return;
			}
			stageWeatherStatus.CameraOffset = offset.x + "*" + offset.y + "*" + offset.z;
			GetGateCamera().GetComponent<GamePlayCameraCtr>().SetMiddleOffset(offset);
		}

		public static IMStageWeather GetWeatherState()
		{
			// Returns the live shared object, so the Change methods write straight into the saved
			// status. It may be null until LoadWeather creates one.
			return StatusManager.Instance.GStatus.WeatherStatus;
		}

		/// <summary>
		/// 开启或者禁用监听
		/// </summary>
		/// <param name="isOpen"></param>
		public static void OpenOrCloseSoundListener(bool isOpen)
		{

		}
	}
}
