// The engine's part: placeholder scenes and prefabs holding what the game's code looks up (objects by name, their
// components, the pages and windows under the app root). Art is absent: objects are blank.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        /// <summary>Scene name → builder of its root objects.</summary>
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>
        {
            { "Launch", () => Placeholders.MakeUI("LaunchScene", "LaunchScene") },
            { "Logo_fh", () => Logo("LogoScene") },
            { "Logo_ug", () => Logo("LogoUGScene") },
            { "AntiAddiction", () => Logo("AntiAddictionSence") },
            { "GateLoading", () => { Placeholders.Make("GateLoadingCtr", null, "GateLoadingCtr"); LemonApp(Weather()); } },
            { "main", () => new GameObject("main") },
            { "startop", () => Placeholders.Make("StartOPScene", null, "StartOPScene") },
        };

        /// <summary>Page GameObject names that differ from their class names (the code opens them by these).</summary>
        static readonly Dictionary<string, string> s_PageNames = new Dictionary<string, string>
        {
            { "Page_MChips", "Page_Mchip" },
            { "Page_MChipsChange", "Page_MchipChage" },
        };

        /// <summary>Sets the engine's scene and prefab hooks to these placeholders.</summary>
        public static void Install()
        {
            EngineHost.BuildScenes = s_Builders.Keys.ToList();
            EngineHost.ExecutionOrder = Characters.ExecutionOrder;
            EngineHost.SceneBuilder = name =>
            {
                Action build;
                if (!s_Builders.TryGetValue(name, out build))
                    return Gates.Build(name);
                build();
                return true;
            };
            EngineHost.AssetProvider = Gates.Asset;
            EngineHost.PrefabProvider = path => path == "LemonApp" ? EngineHost.BuildAsset(LemonApp)
                : Gates.IsPrefab(path) ? Gates.Prefab(path)
                : path.StartsWith("Prefabs/Props/") ? Layouts.PropModel(path)
                : path == "Prefabs/UI/3dText" ? Layouts.Text3D() : Layouts.Combat2Prefab(path) ?? Characters.CombatPrefab(path)
                ?? (path.StartsWith("Prefabs/Effects/") ? Layouts.EffectPrefab(path) : null);
        }

        /// <summary>A logo scene: its placeholder animation calls OnComplated when it ends.</summary>
        static void Logo(string sceneScript)
        {
            GameObject go = Placeholders.Make(sceneScript, null, sceneScript);
            go.AddComponent<PlaceholderAnimation>().Receiver = go;
        }

        /// <summary>The app root prefab: App, AppUI with the PagesWindow holding every page, every window, MultiObjectManager.</summary>
        public static GameObject LemonApp()
        {
            return LemonApp(null);
        }

        /// <summary>The weather object (a root that survives scene loads): sun, sun shafts, the gate camera and its listener.</summary>
        static GameObject Weather()
        {
            GameObject weather = Placeholders.Make("WeatherObj", null);
            Placeholders.Make("Sun", weather.transform, "UnityEngine.Light");
            Placeholders.Make("SunShafts", weather.transform);
            GameObject camera = Placeholders.Make("Main Camera", weather.transform, "UnityEngine.Camera", "UnityEngine.Animator", "GlobalFog", "ImageEffect_RadialBlur", "AmplifyOcclusionEffect", "GamePlayCameraCtr", "UnityStandardAssets.ImageEffects.ColorCorrectionCurves");
            Placeholders.Make("SoundListener", camera.transform, "UnityEngine.AudioListener", "UnityEngine.AudioSource");
            Placeholders.Make("Player", camera.transform);
            return weather;
        }

        static GameObject LemonApp(GameObject weather)
        {
            GameObject root = Placeholders.MakeUI("LemonApp");
            GameObject ui = Placeholders.Make("AppUI", root.transform);
            Type windowBase = Placeholders.GameType("WindowBase"), pageBase = Placeholders.GameType("PageBase"), pagesWindow = Placeholders.GameType("PagesWindow");
            GameObject pages = Placeholders.Make("PagesWindow", ui.transform, "PagesWindow");
            foreach (Type t in Placeholders.Game.GetTypes().Where(t => !t.IsAbstract && !t.IsGenericType).OrderBy(t => t.Name))
            {
                if (pageBase.IsAssignableFrom(t))
                {
                    string name;
                    Placeholders.Make(s_PageNames.TryGetValue(t.Name, out name) ? name : t.Name, pages.transform, t.Name).SetActive(false);
                }
                else if (windowBase.IsAssignableFrom(t) && t != pagesWindow && t.Name != "HintBoxWindow")
                {
                    Placeholders.Make(t.Name, ui.transform, t.Name).SetActive(false);
                    if (t.Name == "NotificationBoxWindow")
                    {
                        Placeholders.Make("TopNotificationBox", ui.transform, t.Name).SetActive(false);
                        Placeholders.Make("BottomNotificationBox", ui.transform, t.Name).SetActive(false);
                    }
                }
            }
            Placeholders.Make("MultiObjectManager", root.transform);
            Layouts.ApplyAll(ui);
            // Pages reach the hint box through UI.GetComponent, so it sits on the AppUI object itself.
            Placeholders.Fill(ui.AddComponent(Placeholders.GameType("HintBoxWindow")), 1);
            Component appUI = ui.AddComponent(Placeholders.GameType("AppUI"));
            appUI.GetType().GetField("FirstPageName").SetValue(appUI, "Page_Logo");
            Placeholders.Fill(appUI, 1);
            Component app = root.AddComponent(Placeholders.GameType("App"));
            app.GetType().GetField("UI").SetValue(app, appUI);
            app.GetType().GetField("WeatherObj").SetValue(app, weather ?? Weather());
            Placeholders.Fill(app, 1);
            return root;
        }
    }

    /// <summary>Stands in for a scene's animation: when it ends (after Length seconds) its event OnComplated is sent.</summary>
    public class PlaceholderAnimation : MonoBehaviour
    {
        public float Length = 2f;
        public GameObject Receiver;

        void Start()
        {
            Invoke("End", Length);
        }

        void End()
        {
            Receiver.SendMessage("OnComplated");
        }
    }
}
