// The engine's part: the dialogue windows' layouts (children the code finds by name).
using UnityEngine;

namespace Host
{
    public static partial class Layouts
    {
        /// <summary>The debug console's name label (Prefabs/UI/3dText): a TextMesh.</summary>
        public static GameObject Text3D()
        {
            return Placeholders.Make("3dText", null, "UnityEngine.TextMesh");
        }

        /// <summary>
        /// Story_Hall: ground from x -20 to 110 with its top at y 0, a wall at x -10; the player starts at x 0; drama at
        /// x 8, tip at 16, story box at 24, greeting at 32, dialog box at 40, the drama whose condition fails at 48, the
        /// character group at 56, the trap at 64, the tips whose events open and close the teach popup at 72 and 76,
        /// end the game at 84, play the ending at 92, begin story 6001's events at 100; the guide NPC at x -4 and the
        /// tip that sends him walking at -2.5.
        /// </summary>
        static void Gate_Story_Hall(GameObject gate)
        {
            Transform terrain = gate.transform.parent.Find("ActiveGameObjects");
            Gates.Solid("Ground", terrain, new Vector3(45, -1, 0), new Vector3(130, 2, 6));
            Gates.Solid("WallLeft", terrain, new Vector3(-10.5f, 5, 0), new Vector3(1, 10, 6));
            Area(gate, new Vector3(45, 10, 0), new Vector3(130, 40, 10));
            StoryPlace(gate, "SH_PlayerBorn", 0);
            StoryPlace(gate, "SH_Drama", 8);
            StoryPlace(gate, "SH_Tips", 16);
            Gates.Trigger(gate.transform.Find("SH_Story").gameObject, new Vector3(24, 1.5f, 0), new Vector3(2, 3, 4));
            StoryPlace(gate, "SH_Greeting", 32);
            Gates.Trigger(gate.transform.Find("SH_Dialog").gameObject, new Vector3(40, 1.5f, 0), new Vector3(2, 3, 4));
            StoryPlace(gate, "SH_LockedDrama", 48);
            StoryPlace(gate, "SH_Guide", -4);
            StoryPlace(gate, "SH_Group", 56);
            StoryPlace(gate, "SH_TeachOpen", 72);
            StoryPlace(gate, "SH_TeachClose", 76);
            StoryPlace(gate, "SH_GameOver", 84);
            StoryPlace(gate, "SH_GameEnd", 92);
            StoryPlace(gate, "SH_Events", 100);
            StoryPlace(gate, "SH_GuideWalk", -2.5f);
        }

        /// <summary>Spikes x 63..65 in Story_Hall that kill the player: once, other game events 9200 (HP -1000).</summary>
        static void Gate_SH_Trap(GameObject go)
        {
            Spikes(go, new Vector3(64, 0.5f, 0), 0, 1, 9200);
        }

        /// <summary>Spikes in StarRiver town, 73 left of its start (past its other objects), that kill the player.</summary>
        static void Gate_ST_Trap(GameObject go)
        {
            Spikes(go, Town(go, 73) + new Vector3(0, 0.5f, 0), 0, 1, 9200);
        }

        /// <summary>Teach01 (the teach gate): ground from x -20 to 40, the player starts at x 0 inside the box that begins the teaching, the task's tip at x 8.</summary>
        static void Gate_Teach01(GameObject gate)
        {
            Transform terrain = gate.transform.parent.Find("ActiveGameObjects");
            Gates.Solid("Ground", terrain, new Vector3(10, -1, 0), new Vector3(60, 2, 6));
            Area(gate, new Vector3(10, 10, 0), new Vector3(60, 40, 10));
            StoryPlace(gate, "TC_PlayerBorn", 0);
            Gates.Trigger(gate.transform.Find("TC_Begin").gameObject, new Vector3(0, 1.5f, 0), new Vector3(4, 3, 4));
            StoryPlace(gate, "TC_Tips", 8);
        }

        static void StoryPlace(GameObject gate, string name, float x)
        {
            gate.transform.Find(name).position = new Vector3(x, 0.05f, 0);
        }

        /// <summary>SpeakBoxWindow: three choice rows under SelectItems, each with its focus frame Bg, a Text and an Image.</summary>
        static void SpeakBoxWindow(GameObject go)
        {
            Transform items = go.transform.Find("SelectItems");
            for (int i = 0; i < 3; i++)
            {
                GameObject item = Placeholders.Make("Item" + i, items);
                Placeholders.Make("Bg", item.transform);
                Placeholders.Make("Text", item.transform, "UnityEngine.UI.Text");
                Placeholders.Make("Image", item.transform, "UnityEngine.UI.Image");
            }
        }

        /// <summary>
        /// StoryBoxWindow's sibling under AppUI: the tutorial popup TeachUI (a plain MonoBehaviour, found through
        /// TeachUI.Instance once awake) with its Title and the content pictures by name under ContentGroup.
        /// </summary>
        static void StoryBoxWindow(GameObject go)
        {
            GameObject teach = Placeholders.Make("TeachUI", go.transform.parent, "TeachUI");
            Transform content = teach.transform.Find("ContentGroup");
            foreach (string name in new[] { "Teach_Move", "Teach_Jump", "Teach_Attack" })
                Placeholders.Make(name, content);
            teach.transform.localScale = new Vector3(0, 0, 1);
        }
    }
}
