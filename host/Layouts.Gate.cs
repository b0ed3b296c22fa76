// The engine's part: what the gate scenes hold beyond the table rows (terrain, positions, trigger boxes, scripts
// placed in the editor). Hooks: Gate_<gate name>(the GateController object), Gate_<object name>(the row's object).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Layouts
    {
        /// <summary>
        /// Silent_Creek: ground from x -20 to 180 with its top at y 0, a wall at its end (x 180), a one-way platform at x 20 (top
        /// y 3; its layer-16 zone below it lets characters pass up through it, and down with Down+Jump), a ladder at
        /// x 30 up to a ledge (top y 8) right of it, steps at x 90, the map blocks and the gate area over all of it.
        /// </summary>
        static void Gate_Silent_Creek(GameObject gate)
        {
            Transform terrain = gate.transform.parent.Find("ActiveGameObjects");
            Gates.Solid("Ground", terrain, new Vector3(80, -1, 0), new Vector3(200, 2, 6));
            Gates.Solid("WallRight", terrain, new Vector3(180.5f, 5, 0), new Vector3(1, 10, 6));
            GameObject platform = Gates.Solid("Platform1", terrain, new Vector3(20, 2.9f, 0), new Vector3(6, 0.2f, 6));
            GameObject pass = Gates.Solid("Platform1_Pass", platform.transform, new Vector3(20, 1.4f, 0), new Vector3(6, 2.8f, 6), Gates.PlatformLayer);
            pass.GetComponent<BoxCollider>().isTrigger = true;
            GameObject ladder = Gates.Solid("Ladder1", terrain, new Vector3(30, 4, 0), new Vector3(1, 8, 2), Gates.LadderLayer);
            ladder.GetComponent<BoxCollider>().isTrigger = true;
            ladder.tag = "RockLadder";
            Gates.Solid("Ledge1", terrain, new Vector3(33, 7.5f, 0), new Vector3(5, 1, 6));
            Gates.Solid("Step1", terrain, new Vector3(90, 0.5f, 0), new Vector3(4, 1, 6));
            Gates.Solid("Step2", terrain, new Vector3(94, 1.5f, 0), new Vector3(4, 3, 6));
            Area(gate, new Vector3(85, 10, 0), new Vector3(210, 40, 10));
            Block(gate, "SC_Block1", "1", new Vector2(-20, -10), new Vector2(85, 30));
            Block(gate, "SC_Block2", "2", new Vector2(85, -10), new Vector2(180, 30));
            Placeholders.Make("area2_start_signal", gate.transform).transform.position = new Vector3(86, 0.05f, 0);
        }

        /// <summary>
        /// StarRiver town, left of Silent_Creek (both fit when one is loaded as the other's neighbour): ground from x -150
        /// to -20 with its top at y -0.5 (the game's restart spot, -45.2, stands on it; Silent_Creek's ground, 0.5 higher,
        /// begins at the seam), start at x -60 (its objects lie left of it, see Town), gate area up to x -20
        /// (Silent_Creek's begins there).
        /// </summary>
        static void Gate_StarRiver_town(GameObject gate)
        {
            Transform terrain = gate.transform.parent.Find("ActiveGameObjects");
            Gates.Solid("Ground", terrain, new Vector3(-85, -1.5f, 0), new Vector3(130, 2, 6));
            Area(gate, new Vector3(-85, 10, 0), new Vector3(130, 40, 10));
            Block(gate, "ST_Block1", "1", new Vector2(-150, -10), new Vector2(-20, 30));
        }

        /// <summary>The gate's area (GateAreaTrigger box): entering it makes the gate current.</summary>
        static void Area(GameObject gate, Vector3 center, Vector3 size)
        {
            Gates.Trigger(gate.transform.Find("GateAreaTrigger").gameObject, center, size);
        }

        /// <summary>A map block (MapBlockCtr: minimap area, GetPlayerInArea) from leftBottom to rightTop.</summary>
        static void Block(GameObject gate, string name, string blockName, Vector2 leftBottom, Vector2 rightTop)
        {
            MapBlockCtr block = Placeholders.Make(name, gate.transform).AddComponent<MapBlockCtr>();
            block.BlockName = blockName;
            block.LeftBottom = leftBottom;
            block.RightTop = rightTop;
        }

        static void Gate_SC_PlayerBorn(GameObject go)
        {
            go.transform.position = new Vector3(0, 0.05f, 0);
        }

        /// <summary>Monster spawn point at x 60 (beyond the 20 units of activation from the start).</summary>
        static void Gate_SC_MonsterBorn1(GameObject go)
        {
            go.transform.position = new Vector3(60, 0.05f, 0);
        }

        /// <summary>The rest door and save point at x 170: an animated door (Animator), its box a trigger.</summary>
        static void Gate_SC_Door1(GameObject go)
        {
            Door(go, new Vector3(170, 0, 0));
        }

        static void Gate_SC_RestPoint(GameObject go)
        {
            RestPoint(go, new Vector3(166, 0, 0));
        }

        /// <summary>A breakable box standing on the ground at x 12 (layer 13, Bump: ground for landing, solid).</summary>
        static void Gate_SC_BreakBox(GameObject go)
        {
            go.transform.position = new Vector3(12, 0.5f, 0);
            go.layer = (int)LayerType.Bump;
            Gates.Box(go, Vector3.zero, Vector3.one);
        }

        /// <summary>The area to walk to: a trigger at the start of map block 2 (x 86 to 88).</summary>
        static void Gate_SC_Area2(GameObject go)
        {
            Gates.Trigger(go, new Vector3(87, 1, 0), new Vector3(2, 2, 2));
        }

        /// <summary>Weather zone x 99..101: night and fog (WeatherTrigger; the player's EnvironmentAware child enters it).</summary>
        static void Gate_SC_WeatherZone(GameObject go)
        {
            Gates.Trigger(go, new Vector3(100, 2, 0), new Vector3(2, 4, 2));
            WeatherTrigger weather = go.AddComponent<WeatherTrigger>();
            weather.AmbientIntensity = 0.3f;
            weather.SunIntensity = 0.2f;
            weather.AmbientLightColor = new Color(0.2f, 0.2f, 0.4f, 1f);
            weather.SunLightColor = new Color(0.5f, 0.5f, 0.8f, 1f);
            weather.FogSetting = new FogSetting { FogMode = FogMode.Linear, FogDensity = 0.05f, FogStartDistance = 5, FogEndDistance = 40, ShowStartDistance = 3, FogColor = Color.gray };
            weather.CameraClearFlags = CameraClearFlags.SolidColor;
        }

        /// <summary>Music zone x 103..105: plays "SC_Cave" while the player is inside (the zone is its own life object).</summary>
        static void Gate_SC_MusicZone(GameObject go)
        {
            Gates.Trigger(go, new Vector3(104, 2, 0), new Vector3(2, 4, 2));
            MusicTrigger music = go.AddComponent<MusicTrigger>();
            music.MusicName = "SC_Cave";
            music.LifeObjName = go.name;
        }

        /// <summary>Camera zone x 107..109: the camera's middle offset becomes (1, 2, 0).</summary>
        static void Gate_SC_CameraZone(GameObject go)
        {
            Gates.Trigger(go, new Vector3(108, 2, 0), new Vector3(2, 4, 2));
            go.AddComponent<CameraTrigger>().MiddleOffset = new Vector3(1, 2, 0);
        }

        /// <summary>Spikes x 111..113: on the player (tag Player, layer 8) every second, up to 3 times, other game events 2001 (HP -10).</summary>
        static void Gate_SC_Trap(GameObject go)
        {
            Spikes(go, new Vector3(112, 0.5f, 0), 1, 3, 2001);
        }

        /// <summary>Spikes 2 wide at center: on the player (tag Player, layer 8) every interval seconds, up to times times, other game events group.</summary>
        static void Spikes(GameObject go, Vector3 center, float interval, int times, int group)
        {
            Gates.Trigger(go, center, new Vector3(2, 1, 2));
            TrapTrigger trap = go.AddComponent<TrapTrigger>();
            trap.Tag = "Player";
            trap.Layer = (int)LayerType.Player;
            trap.StartTime = 0;
            trap.IntervalTime = interval;
            trap.CanTrigerTimes = times;
            trap.EnvetGroupID = group;
        }

        /// <summary>Water x 116..120, up to y 1.</summary>
        static void Gate_SC_Water(GameObject go)
        {
            Gates.Trigger(go, new Vector3(118, 0, 0), new Vector3(4, 2, 2));
            go.AddComponent<WaterObj>();
        }

        /// <summary>Bridge x 122..126.</summary>
        static void Gate_SC_Bridge(GameObject go)
        {
            Gates.Trigger(go, new Vector3(124, 1, 0), new Vector3(4, 2, 2));
            go.AddComponent<BridgeTrigger>();
        }

        /// <summary>A moving floor block x 130..132, y 0..2 (solid, layer 0, MovePlatform: not a wall).</summary>
        static void Gate_SC_MovingFloor(GameObject go)
        {
            go.transform.position = new Vector3(131, 1, 0);
            go.transform.localScale = new Vector3(2, 2, 6);
            Gates.Box(go, Vector3.zero, Vector3.one);
            go.AddComponent<MovePlatform>();
        }

        /// <summary>A movable box (1x1) placed in the air at x 136, y 3: it falls to the ground.</summary>
        static void Gate_SC_MoveBox(GameObject go)
        {
            go.transform.position = new Vector3(136, 3.5f, 0);
            Gates.Box(go, Vector3.zero, Vector3.one);
        }

        /// <summary>
        /// Arena x 142..158 (ObstacleTrigger): entering its middle (x 149..151) closes the walls (children Left at 142,
        /// Right at 158); it lasts while a foe (a child with AIContorller, here the inactive "Foe") remains.
        /// </summary>
        static void Gate_SC_Arena(GameObject go)
        {
            Gates.Trigger(go, new Vector3(150, 2, 0), new Vector3(2, 4, 2));
            foreach (float x in new[] { 142f, 158f })
            {
                GameObject wall = Placeholders.Make(x < 150 ? "Left" : "Right", go.transform);
                wall.transform.position = new Vector3(x, 3, 0);
                Gates.Box(wall, Vector3.zero, new Vector3(1, 6, 6), true).enabled = false;
            }
            GameObject foe = Placeholders.Make("Foe", go.transform);
            foe.SetActive(false);
            foe.AddComponent<AIContorller>();
        }

        static void Gate_ST_PlayerBorn(GameObject go)
        {
            go.transform.position = new Vector3(-60, -0.45f, 0);
        }

        static void Gate_ST_Door1(GameObject go)
        {
            Door(go, Town(go, 40));
        }

        static void Gate_ST_RestPoint(GameObject go)
        {
            RestPoint(go, Town(go, 36));
        }

        static void Door(GameObject go, Vector3 position)
        {
            Gates.Trigger(go, position, new Vector3(1, 3, 2)).transform.position = position;
            go.GetComponent<BoxCollider>().center = new Vector3(0, 1.5f, 0);
            go.AddComponent<Animator>();
        }

        static void RestPoint(GameObject go, Vector3 position)
        {
            Gates.Trigger(go, position, new Vector3(3, 3, 2));
            go.GetComponent<BoxCollider>().center = new Vector3(0, 1.5f, 0);
            go.AddComponent<RestPointTrigger>();
        }

        /// <summary>
        /// Battle UI: the player's head bar (Control_BattleHeader: HP, SP), the consumable and weapon slots with the
        /// children the page finds, and the boss bar without a boss (its CharCtr is set when a boss fight starts).
        /// </summary>
        static void Page_BattleUI(GameObject go)
        {
            Page_BattleUI page = go.GetComponent<Page_BattleUI>();
            Placeholders.Make("BattleHeader", go.transform, "Control_BattleHeader");
            page.ImageMagic.rectTransform.localPosition = new Vector3(-560, 300, 0);
            page.TextMagic.rectTransform.localPosition = new Vector3(-520, 300, 0);
            UIChild(page.ShortcutBarObj.transform, "Image (4)");
            Placeholders.Make("Text", UIChild(page.ShortcutBarObj.transform, "Image"), "UnityEngine.UI.Text");
            UIChild(page.MainWeapon.transform, "Image (2)");
            foreach (GameObject weapon in new[] { page.OtherWeapon1, page.OtherWeapon2 })
            {
                Placeholders.Make("Text (1)", weapon.transform, "UnityEngine.UI.Text");
                UIChild(weapon.transform, "Image (2)");
                UIChild(weapon.transform, "Image (3)");
                Placeholders.Make("Text", UIChild(weapon.transform, "Image"), "UnityEngine.UI.Text");
            }
            foreach (Text magic in new[] { page.RedMagicText, page.GreenMagicText, page.PuperMagicText })
            {
                Transform holder = UIChild(go.transform, magic.name + "Holder");
                magic.transform.SetParent(holder, false);
            }
            if (page.BossHP.BossCtr != null)
                Object.DestroyImmediate(page.BossHP.BossCtr.gameObject);
            page.BossHP.BossCtr = null;
        }

        /// <summary>A UI child holding an Image.</summary>
        static Transform UIChild(Transform parent, string name)
        {
            return Placeholders.Make(name, parent, "UnityEngine.UI.Image").transform;
        }
    }
}
