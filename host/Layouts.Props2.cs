// The engine's part: layouts of the chip change, reward pick, weapon change, clothes and prop info box prefabs (list
// templates in the MultiObjectManager, the layout groups placing list items, the clothes grid as the prefab holds
// it), and the outfit parts of the player's model that dressing up turns on.
using System.Linq;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Layouts
    {
        /// <summary>
        /// Chip change: the installed chips' group is its own mover, items spawned from "InstallChipChangeItem"; also
        /// the battle UI's installed chip icons' template "InstallChipShrinkItem".
        /// </summary>
        static void Page_MchipChage(GameObject go)
        {
            Page_MChipsChange page = go.GetComponent<Page_MChipsChange>();
            PropsMover(page.InstallChipsGroupObj.gameObject, page.InstallChipsGroupObj.gameObject);
            PropsTemplate(go, "InstallChipChangeItem", typeof(Control_InstallChipItemChange));
            PropsTemplate(go, "InstallChipShrinkItem", typeof(Control_InstallChipShrinkItem));
            PropsInfoBoxes(go);
        }

        /// <summary>Reward pick: the list view walks its own items, spawned from "PropInfoItem".</summary>
        static void Page_MchipSelectOne(GameObject go)
        {
            Page_MchipSelectOne page = go.GetComponent<Page_MchipSelectOne>();
            page.MchipPressToMove = PropsListMover(page.MchipPressToMove, page.MchipListView);
            PropItemTemplate(go);
        }

        /// <summary>Side weapon change: the weapon slots' list, the dropped weapon's info box.</summary>
        static void Page_WeaponChage(GameObject go)
        {
            Page_WeaponChage page = go.GetComponent<Page_WeaponChage>();
            page.WeaponListPressObj = PropsListMover(page.WeaponListPressObj, page.WeaponListViewObj);
            PropItemTemplate(go);
            PropsInfoBoxes(go);
        }

        /// <summary>Main weapon change: as the side weapon change.</summary>
        static void Page_MainWeaponChage(GameObject go)
        {
            Page_MainWeaponChage page = go.GetComponent<Page_MainWeaponChage>();
            page.WeaponListPressObj = PropsListMover(page.WeaponListPressObj, page.WeaponListViewObj);
            PropItemTemplate(go);
            PropsInfoBoxes(go);
        }

        /// <summary>
        /// Clothes: a grid the list walks, row 0 ten hair slots, row 1 the six hair colours ("HairColorItem_&lt;colour&gt;"),
        /// row 2 ten outfit slots; each slot has its selection mark and an icon with the worn and lock marks.
        /// </summary>
        static void Page_ClothesChange(GameObject go)
        {
            Control_PressToMove list = go.GetComponent<Page_ClothesChange>().ClothesList;
            if (list.ContentObj != null && list.ContentObj != list.gameObject)
                Object.DestroyImmediate(list.ContentObj);
            list.ContentObj = list.gameObject;
            string[] colours = System.Enum.GetNames(typeof(HairColor)).Where(n => n != "Default").ToArray();
            for (int i = 0; i < 26; i++)
            {
                int row = i < 10 ? 0 : i < 16 ? 1 : 2;
                int column = row == 0 ? i : row == 1 ? i - 10 : i - 16;
                string name = row == 1 ? "HairColorItem_" + colours[column] : "item" + i;
                GameObject slot = PropsRow(name, list.transform, column, row * 2);
                slot.AddComponent<Control_ListViewItem>();
                Placeholders.Make("SelectedImg", slot.transform, "UnityEngine.UI.Image").SetActive(false);
                GameObject icon = Placeholders.Make("clothesitem", slot.transform, "UnityEngine.UI.Image");
                Placeholders.Make("eicon", icon.transform, "UnityEngine.UI.Image");
                Placeholders.Make("suo", icon.transform, "UnityEngine.UI.Image");
            }
        }

        /// <summary>Prop info box: the info panel is ContentObj's "PropInfo" (the faded image), the arrow an image.</summary>
        static void PropInfoBoxWindow(GameObject go)
        {
            PropInfoBoxWindow box = go.GetComponent<PropInfoBoxWindow>();
            box.CtrPropInfo.transform.SetParent(box.ContentObj, false);
            box.CtrPropInfo.name = "PropInfo";
            if (box.JtObj.GetComponent<Image>() == null)
                box.JtObj.gameObject.AddComponent<Image>();
            PropsInfoBoxes(go);
        }

        /// <summary>
        /// Props_Yard: ground from x -20 to 40 with its top at y 0, walls at x -10 and x 30; the reward door at x -6, its
        /// chest's tip at x -3, a rest point's tip at x -5.5, a wardrobe's tip at x -8; in a slash's reach of the start a
        /// crate (BreakItem_1, x 1.4) and a barrel (x 2.3).
        /// </summary>
        static void Gate_Props_Yard(GameObject gate)
        {
            Transform terrain = gate.transform.parent.Find("ActiveGameObjects");
            Gates.Solid("Ground", terrain, new Vector3(10, -1, 0), new Vector3(60, 2, 6));
            Gates.Solid("WallLeft", terrain, new Vector3(-10.5f, 5, 0), new Vector3(1, 10, 6));
            Gates.Solid("WallRight", terrain, new Vector3(30.5f, 5, 0), new Vector3(1, 10, 6));
            Area(gate, new Vector3(10, 10, 0), new Vector3(60, 40, 10));
            Block(gate, "PY_Block1", "1", new Vector2(-20, -10), new Vector2(40, 30));
        }

        static void Gate_PY_PlayerBorn(GameObject go)
        {
            go.transform.position = new Vector3(0, 0.05f, 0);
        }

        static void Gate_PY_Door(GameObject go)
        {
            Door(go, new Vector3(-6, 0, 0));
        }

        /// <summary>The reward chest's tip, halfway from the start to the door it opens.</summary>
        static void Gate_PY_Reward(GameObject go)
        {
            go.transform.position = new Vector3(-3, 0, 0);
        }

        /// <summary>A rest point's tip, before the reward door.</summary>
        static void Gate_PY_RestTips(GameObject go)
        {
            go.transform.position = new Vector3(-5.5f, 0, 0);
        }

        /// <summary>The wardrobe's tip, behind the reward door.</summary>
        static void Gate_PY_Wardrobe(GameObject go)
        {
            go.transform.position = new Vector3(-8, 0, 0);
        }

        /// <summary>A crate on the ground (layer 13, solid) that breaks into pieces (FracturedObject).</summary>
        static void Gate_BreakItem_1(GameObject go)
        {
            go.transform.position = new Vector3(1.4f, 0.5f, 0);
            go.layer = 13;
            Gates.Box(go, Vector3.zero, Vector3.one);
            go.AddComponent<FracturedObject>();
        }

        /// <summary>A barrel on the ground that breaks at once and drops from "PY_Barrel_Drop".</summary>
        static void Gate_PY_Barrel(GameObject go)
        {
            go.transform.position = new Vector3(2.3f, 0.3f, 0);
            Gates.Box(go, Vector3.zero, new Vector3(0.6f, 0.6f, 1f));
            go.AddComponent<BreakObject>().DropModelName = "PY_Barrel_Drop";
        }

        /// <summary>
        /// The player model's outfit parts: one "&lt;Role&gt;_Hair_&lt;name&gt;" / "&lt;Role&gt;_Fashion_&lt;name&gt;" child per hair
        /// and outfit prop (the names ChangeEquipment shows and hides by prefix), hair with a tintable material.
        /// </summary>
        public static void PlayerOutfits(GameObject player, string roleName)
        {
            foreach (EProps props in LBase.ListAll<EProps>().Where(p => p.EquippedPart == EquipmentType.Hair || p.EquippedPart == EquipmentType.Fashion))
            {
                GameObject part = Placeholders.Make(roleName + "_" + props.EquippedPart + "_" + props.EquipmentName, player.transform);
                part.SetActive(false);
                if (props.EquippedPart == EquipmentType.Hair)
                    part.AddComponent<SkinnedMeshRenderer>().material = new Material(Shader.Find("Standard"));
            }
        }

        /// <summary>
        /// The placeholder of an effect ("Prefabs/Effects/..."): an effect that ends after its second. The licence's
        /// (license_get) holds the card the code fills: ls_lv1 (a mesh) with its cup sprite and four texts.
        /// </summary>
        public static GameObject EffectPrefab(string path)
        {
            GameObject effect = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            effect.AddComponent<EffectCtr>();
            if (effect.name == "license_get")
            {
                GameObject card = Placeholders.Make("ls_lv1", effect.transform, "UnityEngine.MeshRenderer");
                card.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
                Placeholders.Make("New Sprite", card.transform, "UnityEngine.SpriteRenderer");
                foreach (string text in new[] { "New Text", "New Text (1)", "New Text (2)", "New Text (3)" })
                    Placeholders.Make(text, card.transform, "UnityEngine.TextMesh");
            }
            return effect;
        }

        /// <summary>The list view's own object walks its content, which a column layout places.</summary>
        static Control_PressToMove PropsListMover(Control_PressToMove placeholder, Control_ListView list)
        {
            if (placeholder != null && placeholder.gameObject != list.gameObject)
                Object.DestroyImmediate(placeholder.gameObject);
            Control_PressToMove mover = PropsMover(list.gameObject, list.Content);
            if (list.Content.GetComponent<ColumnLayout>() == null)
                list.Content.AddComponent<ColumnLayout>();
            return mover;
        }

        /// <summary>The "PropInfoItem" list template: attribute lines under a list in a panel, as the info boxes.</summary>
        static void PropItemTemplate(GameObject page)
        {
            Transform pool = page.transform.root.Find("MultiObjectManager");
            if (pool.Find("PropInfoItem") != null)
                return;
            GameObject template = Placeholders.Make("PropInfoItem", pool, "Control_PropInfoItem");
            template.SetActive(false);
            Control_PropInfoItem item = template.GetComponent<Control_PropInfoItem>();
            item.SelectedImage.gameObject.SetActive(false);
            PropsLineTemplate(item.AttrObjTemplate, "List");
            item.AttrObjTemplate.transform.parent.SetParent(Placeholders.Make("Attrs", template.transform).transform, false);
        }
    }

    /// <summary>Stands in for a layout group: places the active children of its object in a column, 60 apart.</summary>
    public class ColumnLayout : MonoBehaviour
    {
        void LateUpdate()
        {
            int row = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (child.gameObject.activeSelf)
                    child.localPosition = new Vector3(0f, -60f * row++, 0f);
            }
        }
    }
}
