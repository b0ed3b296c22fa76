/*
 * Draws a boss health bar whose width follows the boss's current HP and animates each loss of HP.
 * Show binds a character and records its HP, and Update then resizes the bar every frame and hides
 * the panel once the boss is gone, dying or inactive. When HP drops, OnHPChanged spawns a copy of
 * a template chunk at the bar's new right edge that drifts upward and fades out, and it flashes a
 * marker at that edge.
 */
using Assets.Scripts;
using Assets.Scripts.Model.Logic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Control_BossHP : ObjectBase
{
    public Image HPValueImage;
    public CharCtr BossCtr;
    public GameObject LostHPTemplate;
    public Image LightMark;
    private CharInstanceModel boosInstanceModel;
    /// <summary>
    /// HP seen on the previous frame, used to detect changes. Show seeds it so that binding a boss
    /// does not spawn a chunk.
    /// </summary>
    private float preHP = 0f;
    /// <summary>
    /// Bar width at full HP; the bar is always 31 tall.
    /// </summary>
    private  float totalLength = 1190;

    private void Update()
    {
        if (!BossCtr|| BossCtr.gameObject==null ||BossCtr.IsInDeading||!BossCtr.gameObject.activeInHierarchy)
        {
            Hide();
            return;
        }
        // Fraction of HP left, for example 700 of 1000 gives 0.7 and a bar width of 833.
        var currentBFB = (float)boosInstanceModel.RoleStatus.CurHP / (float)boosInstanceModel.RoleStatus.FightAttribute.LifeLimit;
        HPValueImage.GetComponent<RectTransform>().sizeDelta = new Vector2(totalLength * currentBFB, 31);
        if (preHP!= boosInstanceModel.RoleStatus.CurHP)
        {
            // Change is passed as a signed fraction of max HP, which is negative for damage.
            OnHPChanged((boosInstanceModel.RoleStatus.CurHP -preHP) / boosInstanceModel.RoleStatus.FightAttribute.LifeLimit, (float)boosInstanceModel.RoleStatus.CurHP / (float)boosInstanceModel.RoleStatus.FightAttribute.LifeLimit);
            preHP= boosInstanceModel.RoleStatus.CurHP;
        }
    }

    private void OnHPChanged(float changeBFB, float currentBFB)
    {
        // Healing produces no effect.
        if (changeBFB > 0)
            return;
        // Example: a drop from 800 to 700 of 1000 gives -0.1, so the chunk is 119 wide. Chunks
        // narrower than 1 are widened to 1 so they stay visible.
        float length = Mathf.Abs(changeBFB) * totalLength;
        if (length < 1)
            length = 1;
        var newLostHP = Instantiate(LostHPTemplate, LostHPTemplate.transform.parent);
        newLostHP.gameObject.SetActive(true);
        var rect = newLostHP.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(HPValueImage.GetComponent<RectTransform>().sizeDelta.x, 0);
        rect.sizeDelta = new Vector2(length, 31);
        // Rise height scales with chunk width up to a cap of 60, reached from 100 wide upward, so
        // the 119 chunk rises the full 60.
        var downLength = length / 100;
        if (downLength>1)
        {
            downLength = 1;
        }
        rect.DOLocalMoveY(60 * downLength, 0.35f, false);
        var sequence = DOTween.Sequence();
        sequence.AppendInterval(0.1f);
        sequence.Append(rect.GetComponent<Image>().DOFade(0, 0.25f));
        // Each spawned chunk destroys itself after its 0.35 s fade.
        sequence.AppendCallback(()=> { Utility.Destroy(newLostHP); });
        LightMark.GetComponent<RectTransform>().anchoredPosition = new Vector3(1190* currentBFB+5, -75, 0);
        var sequence2 = DOTween.Sequence();
        sequence2.Append(LightMark.DOFade(1, 0.03f)).SetUpdate(true);
        sequence2.Append(LightMark.DOFade(0, 0.1f)).SetUpdate(true);
    }

    /// <summary>
    /// Clearing both references makes later Update calls keep hiding the panel until Show binds a
    /// new boss.
    /// </summary>
    public void Hide()
    {
        BossCtr = null;
        boosInstanceModel = null;
        gameObject.SetActive(false);
    }

    public void Show(CharCtr bossCtr)
    {
        gameObject.SetActive(true);
        var instancemodel = bossCtr.GetComponent<CharInstanceModel>();
        // Without a CharInstanceModel the previous references are kept, so the panel is shown but
        // is left to Update to hide or draw.
        if (!instancemodel)
                return;
        BossCtr = bossCtr;
        boosInstanceModel = instancemodel;
        preHP = instancemodel.RoleStatus.CurHP;
    }
}
