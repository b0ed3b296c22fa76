/*
 * Row of status-effect icons floating above a monster. A static list keeps one strip per monster,
 * so repeated creation calls for the same monster reuse it. Each frame the strip follows the
 * monster and destroys itself when the monster is gone, inactive or dying. It also matches its
 * icons to the monster's m_CharStatusResList, using each icon's GameObject name as the effect ID.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Control_MonstersBufferStrip : MonoBehaviour
{
    /// <summary>
    /// Registry of live strips. Entries are added on creation and removed only in OnDestroy, which
    /// lets a new strip be made after the old one is destroyed.
    /// </summary>
    public static List<Control_MonstersBufferStrip> BufferStripManage = new List<Control_MonstersBufferStrip>();

    private GameObject monster;
    /// <summary>
    /// Hidden template icon that is cloned for each new effect and is never deleted by the removal
    /// pass.
    /// </summary>
    public Image Templated;

    public static void CreateBufferStripByMonster(GameObject _monster)
    {
        Control_MonstersBufferStrip ctrl = BufferStripManage.FirstOrDefault(c => c.monster == _monster);
        if (ctrl == null)
        {
            GameObject prefab = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/MonstersBufferStrip"), AppUI.Instance.transform);
            ctrl = prefab.GetComponent<Control_MonstersBufferStrip>();

            prefab.transform.SetAsFirstSibling();

            BufferStripManage.Add(ctrl);

            ctrl.SetData(_monster);
        }
    }

    private void SetData(GameObject _monster)
    {
        monster = _monster;
        // Running Update at once places the strip and builds its icons before the first frame.
        Update();
    }

    // Update is called once per frame
    private void Update()
    {
        if (!monster)
        {
            Assets.Scripts.Utility.Destroy(this.gameObject);

            return;
        }

        CharCtr char_ctr = monster.GetComponent<CharCtr>();
        if (!monster || !monster.activeInHierarchy || (char_ctr != null && char_ctr.IsInDeading))
        {
            Assets.Scripts.Utility.Destroy(this.gameObject);

            return;
        }

        UpdatePosition();
        CharInstanceModel character = monster.GetComponent<CharInstanceModel>();

        #region 清除已经不存在的Buffer
        //第一步，清除已经不存在的Buffer
        List<string> bufferNames = new List<string>();
        List<Transform> deleteImages = new List<Transform>();
        // Children to delete are gathered first and destroyed after the loop, so removal does not
        // disturb the index walk. Only direct children are scanned, so clones are seen only when
        // the template sits directly under this object.
        for (int j = 0; j < this.transform.childCount; j++)
        {
            Transform child = this.transform.GetChild(j);

            // 一定要判断这个图片不是模板Image
            if (child == this.Templated.transform)
            {
                continue;
            }

            // An icon stays when some status has a resModel whose ID, as a string, equals its
            // name. With icons "5" and "9" and statuses 9 and 12, "5" is removed and "9" kept.
            if (!character.m_CharStatusResList.Any(c => c.resModel != null && c.resModel.ID.ToString() == child.name))
            {
                deleteImages.Add(child);
            }
            else
            {
                bufferNames.Add(child.name);
            }
        }

        foreach (Transform image in deleteImages)
        {
            Assets.Scripts.Utility.Destroy(image.gameObject);
        }
        #endregion


        #region 添加新Buffer
        //第二步，添加新的Buffer
        foreach (CharStatusRes buff in character.m_CharStatusResList)
        {
            if (buff.resModel == null)
            {
                continue;
            }

            int effectID = buff.resModel.ID;

            // Effects without an icon are skipped; continuing the example, 12 gets a new icon if
            // its Icon is set.
            if (!string.IsNullOrEmpty(buff.resModel.Icon) && !bufferNames.Contains(effectID.ToString()))
            {
                Image prefab = UnityEngine.Object.Instantiate(Templated, Templated.transform.parent);
                prefab.sprite = Resources.Load<Sprite>("BufferIcon/" + buff.resModel.Icon);
                prefab.name = buff.resModel.ID.ToString();
                prefab.gameObject.SetActive(true);
            }
        }
        #endregion
    }

    private void UpdatePosition()//更新显示位置
    {
        // The offset is 0.35 above the pivot, against 0.2 for the health strip, so for the same
        // monster the icons sit higher.
        Vector3 pos = new Vector3(monster.transform.position.x, monster.transform.position.y + 0.35f, monster.transform.position.z);
        BoxCollider collider = monster.GetComponent<BoxCollider>();
        if (collider != null)
        {
            pos = new Vector3(pos.x, pos.y + collider.size.y, pos.z);
        }
        Vector3 ps = LWeather.GetGateCamera().GetComponent<Camera>().WorldToScreenPoint(pos);

        Canvas canvas = AppUI.Instance.GetComponent<Canvas>();
        Vector2 uiPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, ps, canvas.worldCamera, out uiPos);
        transform.SetParent(AppUI.GetPage<Page_BattleUI>().transform);
        GetComponent<RectTransform>().anchoredPosition = uiPos;
    }

    private void OnDestroy()
    {
        BufferStripManage.Remove(this);
    }
}
