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

        /// <summary>The placeholder of a UI effect ("Prefabs/Effects/UI_..."): an effect that ends after its second.</summary>
        public static GameObject UIEffect(string path)
        {
            GameObject effect = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            effect.AddComponent<EffectCtr>();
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
