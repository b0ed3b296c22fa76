// The engine's part: layouts of the title pages (menu, archive slots, game mode, settings tables) as the prefabs hold them.
using Assets.Scripts.Model.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Layouts
    {
        /// <summary>Title page: the "press any key" line and the hidden menu start / option / credits / exit.</summary>
        static void Page_Main(GameObject go)
        {
            // Each part of the layout hangs off the page component's fields, so the prefab must
            // already hold Page_Main with ProcessAnyKeyObj and MenuObj set.
            Page_Main page = go.GetComponent<Page_Main>();
            TitleLabel(page.ProcessAnyKeyObj.transform, "Text", "ui_presskey");
            // Unlike the other title lists, the menu keeps its existing ContentObj, and the rows
            // are placed under that object rather than under the menu itself.
            GameObject content = page.MenuObj.ContentObj;
            string[] items = { "start", "option", "credits", "exit" };
            for (int i = 0; i < items.Length; i++)
            {
                // The rows stack downward in one column: start, option, credits and exit sit at y
                // 0, -60, -120 and -180, all at x 0.
                GameObject item = TitleRow(items[i], content.transform, 0, i);
                // The label child is named "text" in lowercase here, while the other pages use
                // "Text"; its tag is built from the item name, as in "ui_start".
                TitleLabel(item.transform, "text", "ui_" + items[i]);
                Placeholders.Fill(item.AddComponent<Control_StartMenuItem>(), 2);
            }
            // The menu is left hidden, so only the press-any-key line shows at first.
            page.MenuObj.gameObject.SetActive(false);
        }

        /// <summary>Archive page: three save slots, the children of the list itself.</summary>
        static void Page_Archive(GameObject go)
        {
            // TitleOwnContent makes the list its own content, so the three slots created below
            // become its direct children.
            Control_PressToMove list = TitleOwnContent(go.GetComponent<Page_Archive>().ArchiveList);
            // All three slots share the name "item_new" and sit at y 0, -60 and -120.
            for (int i = 0; i < 3; i++)
                Placeholders.Fill(TitleRow("item_new", list.transform, 0, i).AddComponent<Control_ArchiveItem>(), 2);
        }

        /// <summary>Game mode page: the story and roguelike items (children of the menu itself), each with its ItemSelected mark.</summary>
        static void Page_SelectModel(GameObject go)
        {
            // The game mode items are parented to the menu object itself, after TitleOwnContent
            // has removed any separate content object.
            Transform menu = TitleOwnContent(go.GetComponent<Page_SelectModel>().MenuObj).transform;
            string[] items = { "story", "roguelike" };
            for (int i = 0; i < items.Length; i++)
            {
                GameObject item = TitleRow(items[i], menu, 0, i);
                item.AddComponent<Control_ListViewItem>();
                // The selection mark is created hidden.
                Placeholders.Make("ItemSelected", item.transform).SetActive(false);
                // The tag's first letter is upper-cased, so "story" becomes "ui_Story" and
                // "roguelike" becomes "ui_Roguelike".
                TitleLabel(item.transform, "Text", "ui_" + char.ToUpper(items[i][0]) + items[i].Substring(1));
            }
        }

        /// <summary>Settings page: tabs (Q/E), the general, graphics, keyboard and controller tables.</summary>
        static void Page_System(GameObject go)
        {
            Page_System page = go.GetComponent<Page_System>();
            // The tab strip switches pages with the TabLeft and TabRight input codes.
            page.SystemTab.LeftKey = InputCode.TabLeft;
            page.SystemTab.RightKey = InputCode.TabRight;
            string[] tabs = { "set", "graphice", "handle", "keyboard" };
            for (int i = 0; i < tabs.Length; i++)
            {
                // The tabs lie in a row rather than a column: with x = i, they sit at x 0, 200,
                // 400 and 600, all on y 0.
                GameObject tab = TitleRow(tabs[i], page.SystemTab.ContentObj.transform, i, 0);
                tab.AddComponent<Control_ListViewItem>();
                TitleLabel(tab.transform, "Text", "ui_" + tabs[i]);
            }

            Transform set = TitleOwnContent(page.SetTable).transform;
            string[] rows = { "mainvolume", "musicvolume", "effectvolume", "handleshaking", "language", "languageSound" };
            for (int i = 0; i < rows.Length; i++)
            {
                GameObject row = TitleRow(rows[i], set, 0, i);
                TitleLabel(row.transform, "Name", "ui_" + rows[i]);
                // Only the first three rows are volumes and get a float row capped at MaxNum 1;
                // handleshaking, language and languageSound get an enum row.
                if (i < 3)
                {
                    Control_SetTableRowFloat volume = row.AddComponent<Control_SetTableRowFloat>();
                    volume.MaxNum = 1;
                    Placeholders.Fill(volume, 2);
                }
                else
                    Placeholders.Fill(row.AddComponent<Control_SetTableRowEnum>(), 2);
            }

            // The graphics table holds six rows, all of them enum rows.
            Transform graphics = TitleOwnContent(page.GraphicsTable).transform;
            rows = new[] { "resolution", "displaymode", "quality", "ssao", "sync", "antialiasing" };
            for (int i = 0; i < rows.Length; i++)
            {
                GameObject row = TitleRow(rows[i], graphics, 0, i);
                TitleLabel(row.transform, "Name", "ui_" + rows[i]);
                Placeholders.Fill(row.AddComponent<Control_SetTableRowEnum>(), 2);
            }

            Transform keyboard = TitleOwnContent(page.KeyboardTable).transform;
            // There are eighteen keys, so the rows run from y 0 down to -17 * 60 = -1020.
            InputCode[] keys =
            {
                InputCode.Up, InputCode.Down, InputCode.Left, InputCode.Right, InputCode.Jump, InputCode.Attack1, InputCode.Attack2,
                InputCode.Dodge, InputCode.Skill1, InputCode.Skill2, InputCode.ShortcutUsed, InputCode.GameInteraction,
                InputCode.MiniMap, InputCode.UIOpen, InputCode.CameraUp, InputCode.CameraDown, InputCode.CameraLeft, InputCode.CameraRight,
            };
            for (int i = 0; i < keys.Length; i++)
            {
                // Each row is named after the enum member, for example "Jump".
                GameObject row = TitleRow(keys[i].ToString(), keyboard, 0, i);
                // The SelectedBg image, with its hidden Text child, is created before the item
                // component, so that the Find on the next line locates it.
                Placeholders.Make("Text", Placeholders.Make("SelectedBg", row.transform, "UnityEngine.UI.Image").transform).SetActive(false);
                row.AddComponent<Control_KeyBoardItem>().SelectedBg = row.transform.Find("SelectedBg").GetComponent<Image>();
                // Each Key label records which input code it shows.
                Control_KeyboardKey label = Placeholders.Make("Key", row.transform, "Control_KeyboardKey").GetComponent<Control_KeyboardKey>();
                label.InputCode = keys[i];
            }

            Transform handle = TitleOwnContent(page.HandleTable).transform;
            // The controller table takes ten keys and leaves out the direction and camera keys
            // that the keyboard table has.
            keys = new[]
            {
                InputCode.Jump, InputCode.Attack1, InputCode.Attack2, InputCode.Dodge, InputCode.Skill1, InputCode.Skill2,
                InputCode.ShortcutUsed, InputCode.GameInteraction, InputCode.MiniMap, InputCode.UIOpen,
            };
            for (int i = 0; i < keys.Length; i++)
            {
                GameObject row = TitleRow(keys[i].ToString(), handle, 0, i);
                Placeholders.Make("Text", Placeholders.Make("SelectedBg", row.transform, "UnityEngine.UI.Image").transform).SetActive(false);
                row.AddComponent<Control_HandleItem>().SelectedBg = row.transform.Find("SelectedBg").GetComponent<Image>();
                // Here Make receives two component names, so the key label object carries both an
                // Image and a Control_HandleKey.
                Control_HandleKey label = Placeholders.Make("Key", row.transform, "UnityEngine.UI.Image", "Control_HandleKey").GetComponent<Control_HandleKey>();
                label.InputCode = keys[i];
            }

            // Of the four tables, only the general table stays active, which matches the first
            // tab, "set".
            page.GraphicsTable.gameObject.SetActive(false);
            page.KeyboardTable.gameObject.SetActive(false);
            page.HandleTable.gameObject.SetActive(false);
        }

        /// <summary>Rest point menu: strengthen, archive, readfile, transfer (children of the menu itself, with ItemSelected).</summary>
        static void Page_Rest(GameObject go)
        {
            // The rest menu's four items are children of the menu object itself.
            Transform menu = TitleOwnContent(go.GetComponent<Page_Rest>().MenuObj).transform;
            string[] items = { "strengthen", "archive", "readfile", "transfer" };
            for (int i = 0; i < items.Length; i++)
            {
                GameObject item = TitleRow(items[i], menu, 0, i);
                item.AddComponent<Control_ListViewItem>();
                // The selection mark starts hidden, as on the game mode page.
                Placeholders.Make("ItemSelected", item.transform).SetActive(false);
            }
        }

        /// <summary>Credits page: the ending animators (Chinese and English) of AboutMeCtr, hidden.</summary>
        static void Page_Producer(GameObject go)
        {
            // The credits hang from an AboutMeCtr placeholder, and both of its animators' objects
            // start inactive.
            AboutMeCtr about = Placeholders.Make("AboutMe", go.transform, "AboutMeCtr").GetComponent<AboutMeCtr>();
            about.AboutMeAnimatorCH.gameObject.SetActive(false);
            about.AboutMeAnimatorEN.gameObject.SetActive(false);
        }

        /// <summary>A list row at grid cell (x, y): rows go down, columns go right (the menus move by position).</summary>
        static GameObject TitleRow(string name, Transform parent, int x, int y)
        {
            // This uses the same grid arithmetic as PropsRow: cell (1, 2) lands at local position
            // (200, -120, 0).
            GameObject row = Placeholders.Make(name, parent);
            row.transform.localPosition = new Vector3(x * 200f, -y * 60f, 0f);
            return row;
        }

        /// <summary>A child Text showing a LanguageInfo tag in the current language.</summary>
        static void TitleLabel(Transform parent, string name, string tag)
        {
            // The Text is created first; Control_TextLanguage then carries the tag it displays.
            GameObject label = Placeholders.Make(name, parent, "UnityEngine.UI.Text");
            label.AddComponent<Control_TextLanguage>().Tag = tag;
        }

        /// <summary>A list whose items are its own children (the pages find them under the list object).</summary>
        static Control_PressToMove TitleOwnContent(Control_PressToMove list)
        {
            // A separate content object is destroyed at once, with assets allowed to be destroyed;
            // nothing is destroyed when the content is null or is already the list.
            if (list.ContentObj != null && list.ContentObj != list.gameObject)
                UnityEngine.Object.DestroyImmediate(list.ContentObj, true);
            // From here on, the pages find the items directly under the list object.
            list.ContentObj = list.gameObject;
            return list;
        }
    }
}
