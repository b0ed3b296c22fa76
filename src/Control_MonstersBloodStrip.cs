/*
 * Floating health bar for a monster. The static factory spawns a strip through MultiObjectManager,
 * sets its fill and attaches it to the monster. Each frame the strip follows the monster's head in
 * screen space and refreshes its fill. It is despawned after two seconds, or as soon as the
 * monster is destroyed, inactive or dying.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using UnityEngine.UI;

public class Control_MonstersBloodStrip : MonoBehaviour
{
    private float liveTime;
    private GameObject monster;

    public static void CreateBloodStripByMonster(GameObject _monster, float now, float max)
    {
        GameObject strip = MultiObjectManager.Spawn("MonstersBloodStrip", AppUI.Instance.transform).gameObject;
        // Initial fill from the given values, so 30 of 120 gives 0.25.
        strip.transform.Find("Line").GetComponent<Image>().fillAmount = now / max;

        //设置为第一个，这样会挡住怪物的头像血条，或者在头像血条前面
        strip.transform.SetAsFirstSibling();

        Control_MonstersBloodStrip ctr = strip.GetComponent<Control_MonstersBloodStrip>();
        // The component is added when the spawned object lacks one.
        if (!ctr)
        {
            ctr = strip.AddComponent<Control_MonstersBloodStrip>();
        }
        ctr.SetData(_monster);
    }

    public void SetData(GameObject _monster)
    {
        monster = _monster;
        // Every call resets the lifetime to two seconds; it counts down in scaled time, so it
        // stops while Time.timeScale is zero.
        liveTime = 2f;
        UpdatePosition();
    }

    // Update is called once per frame
    private void Update()
    {
        if (!monster)
        {
            DestorySelf();
            return;
        }
        CharCtr char_ctr = monster.GetComponent<CharCtr>();
        if (!monster || !monster.activeInHierarchy || (char_ctr != null && char_ctr.IsInDeading))
        {
            DestorySelf();
            return;
        }
        UpdatePosition();

        liveTime -= Time.deltaTime;
        if (liveTime <= 0)
        {
            DestorySelf();
        }
        else
        {
            CharInstanceModel character = monster.GetComponent<CharInstanceModel>();
            // Multiplying by 1f makes the division floating point even if both values are
            // integers.
            this.transform.Find("Line").GetComponent<Image>().fillAmount = character.RoleStatus.CurHP * 1f / character.RoleStatus.FightAttribute.LifeLimit;
        }
    }

    private void UpdatePosition()//更新显示位置
    {
        Vector3 pos = new Vector3(monster.transform.position.x, monster.transform.position.y + 0.2f, monster.transform.position.z);
        BoxCollider collider = monster.GetComponent<BoxCollider>();
        if (collider != null)
        {
            // The collider's local height is added above the 0.2 offset to reach over the top of
            // the monster.
            pos = new Vector3(pos.x, pos.y + collider.size.y, pos.z);
        }
        Vector3 ps = LWeather.GetGateCamera().GetComponent<Camera>().WorldToScreenPoint(pos);

        Canvas canvas = AppUI.Instance.GetComponent<Canvas>();
        Vector2 uiPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, ps, canvas.worldCamera, out uiPos);
        // The point is computed in the AppUI canvas's local space and then applied as
        // anchoredPosition under Page_BattleUI.
        transform.SetParent(AppUI.GetPage<Page_BattleUI>().transform);
        GetComponent<RectTransform>().anchoredPosition = uiPos;
    }

    private void DestorySelf()
    {
        MultiObjectManager.Despawn(this.gameObject.transform);
    }
}
