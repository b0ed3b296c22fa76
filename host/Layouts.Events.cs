// The engine's part: the town's event objects as the scene holds them (positions, trigger boxes, the animated
// switch and doors, the scripts placed in the editor: rest points, transmission points, transport triggers), the gate
// EV_Outpost beside the town, Silent_Creek's rest spot, and the map pages' layouts (rest point list, minimap).
using UnityEngine;

namespace Host
{
    public static partial class Layouts
    {
        /// <summary>
        /// A town object's place: x units left of the town's start (ST_PlayerBorn), on the ground, so a walk from
        /// Silent_Creek (right of the town) meets the start first and the far end (ST_Trap) last.
        /// </summary>
        static Vector3 Town(GameObject go, float x)
        {
            Transform start = go.transform.parent.Find("ST_PlayerBorn");
            return new Vector3(start.position.x - x, start.position.y - 0.05f, 0);
        }

        /// <summary>An animated step object (door, switch): its Animator plays "Step_N" when the code sets StepNum to N.</summary>
        static void Stepped(GameObject go, Vector3 position)
        {
            Gates.Trigger(go, position, new Vector3(1, 3, 2)).GetComponent<BoxCollider>().center = new Vector3(0, 1.5f, 0);
            Animator animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
            animator.Transitions = a =>
            {
                AnimatorStateInfo state = a.GetCurrentAnimatorStateInfo(0);
                string step = "Step_" + a.GetInteger("StepNum");
                if (state.shortNameHash != 0 && !state.IsName(step))
                    a.Play(step, 0, 0f);
            };
        }

        static void Gate_EV_TaskGiver(GameObject go)
        {
            go.transform.position = Town(go, 3);
        }

        static void Gate_EV_Lever(GameObject go)
        {
            go.transform.position = Town(go, 7);
        }

        static void Gate_EV_Switch1(GameObject go)
        {
            Stepped(go, Town(go, 7));
        }

        static void Gate_EV_Door1(GameObject go)
        {
            Stepped(go, Town(go, 11));
        }

        static void Gate_EV_Dummy(GameObject go)
        {
            go.transform.position = Town(go, 15) + new Vector3(0, 0.05f, 0);
        }

        /// <summary>The interaction spot of the town's rest door ST_Door1, between it and its rest point.</summary>
        static void Gate_EV_RestTips(GameObject go)
        {
            go.transform.position = Town(go, 38);
        }

        static void Gate_EV_RestDoor2(GameObject go)
        {
            Stepped(go, Town(go, 70));
        }

        static void Gate_EV_RestTips2(GameObject go)
        {
            go.transform.position = Town(go, 68);
        }

        static void Gate_EV_RestPoint2(GameObject go)
        {
            Gates.Trigger(go, Town(go, 67), new Vector3(3, 3, 2)).GetComponent<BoxCollider>().center = new Vector3(0, 1.5f, 0);
            go.AddComponent<RestPointTrigger>();
        }

        /// <summary>The interaction spot of Silent_Creek's rest door SC_Door1, beside its rest point.</summary>
        static void Gate_SC_RestTips(GameObject go)
        {
            go.transform.position = go.transform.parent.Find("SC_Door1").position + new Vector3(-2, 0, 0);
        }

        /// <summary>The town's archive spot, between the transport to Silent_Creek and the rest point.</summary>
        static void Gate_EV_SaveTips(GameObject go)
        {
            go.transform.position = Town(go, 30);
        }

        /// <summary>The town's map spot (teleport between the rest doors), past the rest door ST_Door1.</summary>
        static void Gate_EV_MapTips(GameObject go)
        {
            go.transform.position = Town(go, 42);
        }

        /// <summary>The rest doors' transmission points (children of the doors, in map block "1"), for the map's teleport.</summary>
        static void Gate_EV_Warp1(GameObject go)
        {
            TransmissionPoint(go, "ST_Door1");
        }

        static void Gate_EV_Warp2(GameObject go)
        {
            TransmissionPoint(go, "EV_RestDoor2");
        }

        static void TransmissionPoint(GameObject go, string door)
        {
            Transform parent = go.transform.parent.Find(door);
            go.transform.SetParent(parent, false);
            go.transform.position = parent.position + new Vector3(0, 0.05f, 0);
            go.AddComponent<TransmissionPointObj>().BlockName = "1";
        }

        /// <summary>The town's rest point that the rest-point list offers by this name (the spot of the rest door ST_Door1).</summary>
        static void Gate_rest__43000021(GameObject go)
        {
            go.transform.position = go.transform.parent.Find("ST_Door1").position;
        }

        /// <summary>An object whose saved death removes it when the town loads again (ObjStatus).</summary>
        static void Gate_EV_Totem(GameObject go)
        {
            go.transform.position = Town(go, -3);
        }

        /// <summary>A transport within the town: from 20 left of its start to its child Target 50 left of it.</summary>
        static void Gate_EV_Transport(GameObject go)
        {
            Gates.Trigger(go, Town(go, 20), new Vector3(1, 3, 2)).GetComponent<BoxCollider>().center = new Vector3(0, 1.5f, 0);
            GameObject target = Placeholders.Make("Target", go.transform);
            target.transform.position = Town(go, 50) + new Vector3(0, 0.05f, 0);
            go.AddComponent<TransportTrigger>().m_SameStage = true;
        }

        /// <summary>A transport 24 left of the town's start to Silent_Creek (5, 0.05).</summary>
        static void Gate_EV_ToCreek(GameObject go)
        {
            Gates.Trigger(go, Town(go, 24), new Vector3(1, 3, 2)).GetComponent<BoxCollider>().center = new Vector3(0, 1.5f, 0);
            TransportTrigger transport = go.AddComponent<TransportTrigger>();
            transport.m_SameStage = false;
            transport.m_TargetMap = "Silent_Creek:Silent_Creek";
            transport.m_TargetPos = new Vector3(5, 0.05f, 0);
        }

        /// <summary>
        /// EV_Outpost, left of StarRiver town (its only neighbour): ground from x -255 to -150 at the town's level, gate
        /// area up to x -152, start at x -156, so a few steps right lead into the town's area.
        /// </summary>
        static void Gate_EV_Outpost(GameObject gate)
        {
            Transform terrain = gate.transform.parent.Find("ActiveGameObjects");
            Gates.Solid("Ground", terrain, new Vector3(-202.5f, -1.5f, 0), new Vector3(105, 2, 6));
            Area(gate, new Vector3(-201, 10, 0), new Vector3(98, 40, 10));
            Block(gate, "EV_Block1", "1", new Vector2(-255, -10), new Vector2(-150, 30));
        }

        static void Gate_EV_PlayerBorn(GameObject go)
        {
            go.transform.position = new Vector3(-156, -0.45f, 0);
        }

        /// <summary>
        /// Rest point list: the menu's ListViewControl fills the menu itself (its items are its children) from the template
        /// SelectRestItem (in the app's MultiObjectManager: Bg with ItemSelected and Text).
        /// </summary>
        static void Page_SelectRest(GameObject go)
        {
            Control_PressToMove menu = TitleOwnContent(go.GetComponent<Page_SelectRest>().MenuObj);
            ListViewControl list = menu.GetComponent<ListViewControl>() ?? menu.gameObject.AddComponent<ListViewControl>();
            list.Content = menu.gameObject;
            Transform pool = go.transform.root.Find("MultiObjectManager");
            if (pool.Find("SelectRestItem") != null)
                return;
            GameObject item = Placeholders.Make("SelectRestItem", pool, "Control_ListViewItem");
            GameObject bg = Placeholders.Make("Bg", item.transform);
            Placeholders.Make("ItemSelected", bg.transform).SetActive(false);
            Placeholders.Make("Text", bg.transform, "UnityEngine.UI.Text");
            item.SetActive(false);
        }

        /// <summary>The map: the battle UI's minimap (Control_MiniMap: the gate's name and the player's block).</summary>
        static void Page_MaxMap(GameObject go)
        {
            Transform battle = go.transform.parent.Find("Page_BattleUI");
            if (battle.Find("MiniMap") == null)
                Placeholders.Make("MiniMap", battle, "Control_MiniMap");
        }
    }
}
