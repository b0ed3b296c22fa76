// The engine's part for combat: the battle UI's combat templates, and the combat gates' terrain and positions.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Layouts
    {
        /// <summary>
        /// The battle UI's boss bar (its lost-HP chunk template is a hidden image), and the combat templates of the
        /// app's MultiObjectManager: the floating damage number (DamageNumber3D) and a monster's HP strip
        /// (MonstersBloodStrip with its "Line" image); the strips place themselves through the app UI's Canvas.
        /// </summary>
        static void BossHP(GameObject go)
        {
            Control_BossHP bar = go.GetComponent<Control_BossHP>();
            if (bar.LostHPTemplate.GetComponent<Image>() == null)
                bar.LostHPTemplate.AddComponent<Image>();
            bar.LostHPTemplate.SetActive(false);
            Transform ui = go.transform.root.Find("AppUI");
            if (ui.GetComponent<Canvas>() == null)
                ui.gameObject.AddComponent<Canvas>();
            Transform pool = go.transform.root.Find("MultiObjectManager");
            if (pool.Find("DamageNumber3D") == null)
                Placeholders.Make("DamageNumber3D", pool, "DamageNumberCtr").SetActive(false);
            if (pool.Find("MonstersBloodStrip") == null)
            {
                GameObject strip = Placeholders.MakeUI("MonstersBloodStrip", "Control_MonstersBloodStrip");
                strip.transform.SetParent(pool, false);
                Placeholders.Make("Line", strip.transform, "UnityEngine.UI.Image");
                strip.SetActive(false);
            }
        }

        /// <summary>A monster's status icon strip (prefab UI/MonstersBufferStrip): the hidden icon template inside.</summary>
        public static GameObject MonstersBufferStrip()
        {
            return EngineHost.BuildAsset(() =>
            {
                GameObject strip = Placeholders.MakeUI("MonstersBufferStrip", "Control_MonstersBufferStrip");
                strip.GetComponent<Control_MonstersBufferStrip>().Templated.gameObject.SetActive(false);
                return strip;
            });
        }

        /// <summary>Combat_Field: ground from x -20 to 60 with its top at y 0, walls at x -10 and x 40.</summary>
        static void Gate_Combat_Field(GameObject gate)
        {
            Transform terrain = gate.transform.parent.Find("ActiveGameObjects");
            Gates.Solid("Ground", terrain, new Vector3(20, -1, 0), new Vector3(80, 2, 6));
            Gates.Solid("WallLeft", terrain, new Vector3(-10.5f, 5, 0), new Vector3(1, 10, 6));
            Gates.Solid("WallRight", terrain, new Vector3(40.5f, 5, 0), new Vector3(1, 10, 6));
            Area(gate, new Vector3(15, 10, 0), new Vector3(60, 40, 10));
            Block(gate, "CF_Block1", "1", new Vector2(-20, -10), new Vector2(60, 30));
        }

        /// <summary>Boss_Field: the same ground and walls as Combat_Field.</summary>
        static void Gate_Boss_Field(GameObject gate)
        {
            Gate_Combat_Field(gate);
        }

        static void Gate_BF_PlayerBorn(GameObject go)
        {
            go.transform.position = new Vector3(0, 0.05f, 0);
        }

        /// <summary>The boss stands 6 units in front of the player's start.</summary>
        static void Gate_BF_Boss(GameObject go)
        {
            go.transform.position = new Vector3(6, 0.05f, 0);
        }

        /// <summary>Trap_Field: the same ground and walls as Combat_Field.</summary>
        static void Gate_Trap_Field(GameObject gate)
        {
            Gate_Combat_Field(gate);
        }

        static void Gate_TF_PlayerBorn(GameObject go)
        {
            go.transform.position = new Vector3(0, 0.05f, 0);
        }

        /// <summary>The rocks come from 6 units above the player's start.</summary>
        static void Gate_TF_RockBorn(GameObject go)
        {
            go.transform.position = new Vector3(0, 6, 0);
        }

        /// <summary>A trigger 10 units right of the start; its spawn point (TF_TriggeredBorn, its child) is at x 14.</summary>
        static void Gate_TF_BornTrigger(GameObject go)
        {
            Gates.Trigger(go, new Vector3(10, 1, 0), new Vector3(1, 2, 2));
        }

        static void Gate_TF_TriggeredBorn(GameObject go)
        {
            go.transform.SetParent(go.transform.parent.Find("TF_BornTrigger"), false);
            go.transform.position = new Vector3(14, 0.05f, 0);
        }

        static void Gate_CF_PlayerBorn(GameObject go)
        {
            go.transform.position = new Vector3(0, 0.05f, 0);
        }

        /// <summary>The lair's trigger, 5 units behind the player's start (its monsters come out at x -8).</summary>
        static void Gate_CF_MonsterLair(GameObject go)
        {
            Gates.Trigger(go, new Vector3(-5, 1, 0), new Vector3(1, 2, 2));
        }

        /// <summary>The monster appears 6 units in front of the player's start.</summary>
        static void Gate_CF_MonsterBorn(GameObject go)
        {
            go.transform.position = new Vector3(6, 0.05f, 0);
        }
    }
}
