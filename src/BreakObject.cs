/*
 * One-hit destructible object. Start puts it on layer 13 and destroys it at once if its saved map
 * status is dead. The first ExplodeBreak plays its sound and effects, spawns drops, and saves
 * IsDead. It then plays the "Broken" animation if an Animator exists, otherwise it destroys the
 * object.
 */
using Assets.Scripts.Model;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;

///可摧毁物体的逻辑
public class BreakObject : MonoBehaviour
{
    public string BreakEffectName = "";
    public string BreakSound = "";
    public string DropModelName = "";
    public bool SaveStatus = true;

    private string BreakAnimationName = "Broken";
    private bool HasBeenBreak = false;

    // Use this for initialization
    void Start()
    {
        this.gameObject.layer = 13;
        if (LMapStatus.IsHaveObjectStatus(this.gameObject.name, SaveStatus) &&
            LMapStatus.FindObjectStatus<IMObjectBase>(this.gameObject.name, "").IsDead)
        {
            Destroy(this.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        //处理游戏暂停情况
        var isStop = LGame.IsStop;
    }

    public void ExplodeBreak(GameObject launcher, GameObject shootArea)
    {
        // Later hits do nothing, including while the break animation is still playing.
        if (this.HasBeenBreak)
        {
            return;
        }

        if (!string.IsNullOrEmpty(this.BreakSound))
        {
            Sound.PlaySoundEffect(this.BreakSound, this.transform.position);
        }
        if (!string.IsNullOrEmpty(this.BreakEffectName))
        {
            Effect.PlayEffectByWorldPos(this.BreakEffectName, this.transform.position, this.gameObject);
        }
        var hitPos = SkillEventsAct.GetHitPoint(launcher, this.gameObject, 4352, shootArea);
        Effect.PlayEffectByWorldPos("HitBladeToShield", hitPos, this.gameObject);

        if (!string.IsNullOrEmpty(this.DropModelName))
        {
            var props = LPlayerStatus.OneModelDropProps(DropModelName);
            // Drops are rolled from DropModelName and spawned at this object.
            LPlayerStatus.CreatDropProps(this.gameObject, props);
        }

        //设置其不可见
        this.HasBeenBreak = true;
        LMapStatus.ChangeObjectStatus(new IMObjectBase()
        {
            Name = this.gameObject.name,
            IsDead = true
        }, SaveStatus);

        // The animation name is fixed, so in practice this only checks for an Animator; with one,
        // the object is not destroyed here.
        if (!string.IsNullOrEmpty(BreakAnimationName) && this.GetComponent<Animator>() != null)
        {
            this.GetComponent<Animator>().Play(this.BreakAnimationName, 0);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
}
