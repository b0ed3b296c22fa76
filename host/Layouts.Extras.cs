// The engine's part for the extra gate objects (helper "extras") in Silent_Creek: plot zone, sky box, a chair and a bed
// with the NPCs that use them, and what the scene/assets would hold for them (trigger boxes, the scene's UI root, the
// skybox material, sitting/lying clips, the afterimage material).
using UnityEngine;

namespace Host
{
    public static partial class Layouts
    {
        /// <summary>
        /// Plot zone x 43..45 in Silent_Creek (PlotTrigger); the scene's "UI Root" that it looks up (root, anchor,
        /// camera) lives under it, so it exists only while the zone does.
        /// </summary>
        static void Gate_SC_PlotZone(GameObject go)
        {
            Gates.Trigger(go, new Vector3(44, 2, 0), new Vector3(2, 4, 2));
            GameObject root = new GameObject("UI Root");
            root.transform.SetParent(go.transform, false);
            GameObject anchor = new GameObject("Camera");
            anchor.transform.SetParent(root.transform, false);
            GameObject cam = new GameObject("UICamera");
            cam.transform.SetParent(anchor.transform, false);
            cam.AddComponent<Camera>();
            go.AddComponent<PlotTrigger>();
        }

        /// <summary>Sky box turner at x 48 in Silent_Creek; the scene's skybox material (lighting settings).</summary>
        static void Gate_SC_SkyBox(GameObject go)
        {
            go.transform.position = new Vector3(48, 0, 0);
            if (RenderSettings.skybox == null)
            {
                RenderSettings.skybox = new Material();
            }
            go.AddComponent<SkyBoxCtr>();
        }

        /// <summary>
        /// The chair-sitting NPC at x 52 in Silent_Creek; its template gets the sitting clips (begin, loop, end).
        /// </summary>
        static void Gate_SC_ChairSitter(GameObject go)
        {
            FurnitureUser(go, 52, "Chair_Sitter", "NPCSitDown");
        }

        /// <summary>A chair at x 55 in Silent_Creek (ChairObj), 3 units from the sitter.</summary>
        static void Gate_SC_Chair(GameObject go)
        {
            go.transform.position = new Vector3(55, 0, 0);
        }

        /// <summary>
        /// The bed-using NPC at x 76 in Silent_Creek; its template gets the lying clips (begin, loop, end).
        /// </summary>
        static void Gate_SC_BedSleeper(GameObject go)
        {
            FurnitureUser(go, 76, "Bed_Sleeper", "NPCLayDown");
        }

        /// <summary>An NPC placed at x whose template gets the state's clips: state + "Begin", the state (a loop), state + "End".</summary>
        static void FurnitureUser(GameObject go, float x, string template, string state)
        {
            go.transform.position = new Vector3(x, 0.05f, 0);
            GameObject character = go.transform.root.Find("CharResourcePool/" + template).gameObject;
            Characters.AddClip(character, state + "Begin", 0.5f);
            Characters.AddClip(character, state, 1f, true);
            Characters.AddClip(character, state + "End", 0.5f);
        }

        /// <summary>A bed at x 79 in Silent_Creek (BedObj), 3 units from the sleeper.</summary>
        static void Gate_SC_Bed(GameObject go)
        {
            go.transform.position = new Vector3(79, 0, 0);
        }

        /// <summary>The afterimage material DynamicArtRes/testmm (IllusionCtr): its transparency "_touming" starts at 0.8.</summary>
        public static Material IllusionMaterial()
        {
            Material material = new Material();
            material.name = "testmm";
            material.SetFloat("_touming", 0.8f);
            return material;
        }
    }
}
