// The engine's part: layouts of the prop, equipment, strengthen and in-game menu pages as their prefabs hold them
// (menu items named as the code chooses them, list templates in the MultiObjectManager, the prop info boxes), and
// the placeholder prop model the drops are made from.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Layouts
    {
        /// <summary>
        /// In-game menu: the chips, equipment, skills, license, system and exit entries of its list; the player's
        /// attribute panel and the grade panel (their texts).
        /// </summary>
        static void Page_PlayerInfo(GameObject go)
        {
            Placeholders.Make("PlayerAttr", go.transform, "Control_PlayerAttr");
            Placeholders.Make("GradePanel", go.transform, "Control_GradePanel");
            Page_PlayerInfo page = go.GetComponent<Page_PlayerInfo>();
            Control_PressToMove menu = PropsMover(page.Menu.gameObject, page.Menu.Content);
            string[] items = { "mchip", "equipment", "skills", "license", "system", "exit" };
            for (int i = 0; i < items.Length; i++)
                Placeholders.Fill(PropsRow(items[i], menu.ContentObj.transform, 0, i).AddComponent<Control_MenuItem>(), 2);
        }

        /// <summary>Strengthen menu: the general, skills, equipment and chip entries.</summary>
        static void Page_Strengthen(GameObject go)
        {
            Control_PressToMove menu = go.GetComponent<Page_Strengthen>().Menu;
            string[] items = { "general", "skills", "equipmen", "mchip" };
            for (int i = 0; i < items.Length; i++)
                PropsRow(items[i], menu.ContentObj.transform, 0, i).AddComponent<Control_ListViewItem>();
        }

        /// <summary>Strengthen detail: the mover walks the upgrade list's items, spawned from "UpgradeItem".</summary>
        static void Page_StrengthenDetail(GameObject go)
        {
            Page_StrengthenDetail page = go.GetComponent<Page_StrengthenDetail>();
            page.PressToMove.ContentObj = page.UpgradeList.Content;
            PropsLineTemplate(page.CurrentItemTemplate, "CurrentAttrs");
            PropsLineTemplate(page.NextItemTemplate, "NextAttrs");
            PropsTemplate(go, "UpgradeItem", typeof(Control_UpgradeItem));
        }

        /// <summary>Licence list: items spawned from "LicenseItem" under the list view the mover walks.</summary>
        static void Page_License(GameObject go)
        {
            Page_License page = go.GetComponent<Page_License>();
            page.LicenseList.ContentObj = page.LicenseListView.Content;
            PropsTemplate(go, "LicenseItem", typeof(Control_LicenseItem));
        }

        /// <summary>Skill list: items spawned from "SkillItem"; the description text sits in an info box image.</summary>
        static void Page_Skill(GameObject go)
        {
            Page_Skill page = go.GetComponent<Page_Skill>();
            PropsMover(page.SkillList.gameObject, page.SkillList.Content);
            GameObject box = Placeholders.Make("SkillInfoBox", go.transform, "UnityEngine.UI.Image");
            page.SkillInfo.transform.SetParent(box.transform, false);
            PropsTemplate(go, "SkillItem", typeof(Control_SkillItem));
        }

        /// <summary>Equipment view: four prop info boxes.</summary>
        static void Page_Equipment(GameObject go)
        {
            PropsInfoBoxes(go);
        }

        /// <summary>Chips: the installed chips' group is its own mover, items spawned from "InstallChipItem".</summary>
        static void Page_Mchip(GameObject go)
        {
            Page_MChips page = go.GetComponent<Page_MChips>();
            PropsMover(page.InstallChipsGroupObj.gameObject, page.InstallChipsGroupObj.gameObject);
            PropsTemplate(go, "InstallChipItem", typeof(Control_InstallChipItem));
            PropsInfoBoxes(go);
        }

        /// <summary>A menu or list item at a grid place (the movers walk by position).</summary>
        static GameObject PropsRow(string name, Transform parent, int x, int y)
        {
            GameObject row = Placeholders.Make(name, parent);
            row.transform.localPosition = new Vector3(x * 200f, -y * 60f, 0f);
            return row;
        }

        /// <summary>A Control_PressToMove on go walking the children of content.</summary>
        static Control_PressToMove PropsMover(GameObject go, GameObject content)
        {
            Control_PressToMove mover = go.GetComponent<Control_PressToMove>() ?? go.AddComponent<Control_PressToMove>();
            mover.ContentObj = content;
            Placeholders.Fill(mover, 1);
            return mover;
        }

        /// <summary>A list item template under the app's MultiObjectManager (the pool copies its children).</summary>
        static void PropsTemplate(GameObject page, string name, System.Type item)
        {
            Transform pool = page.transform.root.Find("MultiObjectManager");
            if (pool.Find(name) != null)
                return;
            GameObject template = Placeholders.Make(name, pool, item.FullName);
            template.SetActive(false);
            PropsInfoBoxes(template);
        }

        /// <summary>An attribute line template (a Text, hidden) alone in a block of its own, which the page clears.</summary>
        static void PropsLineTemplate(GameObject template, string block)
        {
            template.transform.SetParent(Placeholders.Make(block, template.transform.parent).transform, false);
            if (template.GetComponent<Text>() == null)
                template.AddComponent<Text>();
            template.SetActive(false);
        }

        /// <summary>Each prop info box under go: an image of its own, attribute lines under a list in a panel.</summary>
        static void PropsInfoBoxes(GameObject go)
        {
            foreach (Control_PropInfo info in go.GetComponentsInChildren<Control_PropInfo>(true))
            {
                if (info.GetComponent<Image>() == null)
                    info.gameObject.AddComponent<Image>();
                if (info.AttrObjTemplate.transform.parent != info.transform)
                    continue;
                PropsLineTemplate(info.AttrObjTemplate, "List");
                info.AttrObjTemplate.transform.parent.SetParent(Placeholders.Make("Attrs", info.transform).transform, false);
            }
        }

        /// <summary>Layer of the dropped prop models (no layer the code names).</summary>
        const int PropLayer = 30;

        /// <summary>
        /// The placeholder of a prop model ("Prefabs/Props/..."): a small falling body and the PropIcon
        /// sprite the drop code sets.
        /// </summary>
        public static GameObject PropModel(string path)
        {
            GameObject model = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            // The project's collision matrix: dropped props pass through characters (they fall beside the player).
            model.layer = PropLayer;
            Physics.IgnoreLayerCollision(PropLayer, (int)LayerType.Player);
            // Heavy enough that the drop code's push (7000 up) pops it about a unit and a half.
            model.AddComponent<Rigidbody>().mass = 20f;
            BoxCollider box = model.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 0.2f, 0f);
            box.size = new Vector3(0.4f, 0.4f, 0.4f);
            GameObject icon = new GameObject("PropIcon");
            icon.transform.SetParent(model.transform, false);
            icon.AddComponent<SpriteRenderer>();
            return model;
        }
    }
}
