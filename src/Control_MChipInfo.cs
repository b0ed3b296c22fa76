/*
 * Chip info panel that starts hidden; ShowInfo fills its four texts and fades it in, and Hide
 * deactivates it.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Control_MChipInfo : ObjectBase
{
    public Text TextName;
    public Text TextOverview;
    public Text TextPow;
    public Text TextIntroduction;

    // Use this for initialization
    void Start()
    {
        this.gameObject.SetActive(false);
    }

    public void ShowInfo(string name, string overview, string pow, string introduction)
    {
        this.gameObject.SetActive(true);

        TextName.text = name;
        TextOverview.text = overview;
        TextPow.text = pow;
        TextIntroduction.text = introduction;

        // Alpha is reset to zero before the 0.06 second fade, so each call fades in from
        // transparent; SetUpdate(true) lets the tween run while Time.timeScale is zero.
        GetComponent<Image>().color = new Color(1, 1, 1, 0);
        GetComponent<Image>().DOFade(1, 0.06f).SetUpdate(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
