/*
 * Shows a pooled floating damage number. Init starts it at zero scale, grows it to maxScale and
 * moves it up by upHeight over 0.8 s using DOTween tweens. SetUpdate(true) makes those tweens run
 * apart from Time.timeScale. Update counts lifeTime down with Time.deltaTime and hands the object
 * back through MultiObjectManager.Despawn. ShowNum picks the text, colour and font size from the
 * type code.
 */
using UnityEngine;
using DG.Tweening;
using Assets.Scripts.Model.Logic;
public class DamageNumberCtr : MonoBehaviour {
    public TextMesh damageObjText;
    float anitimeTime = 0.8f;
    float upHeight = 1.8f;
    float maxScale = 0.03f;
    float lifeTime;
    /// <summary>
    /// Inits the number.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="position">Position.</param>
    /// <param name="hpNumber">Hp number.</param>
    public void Init(int type, Vector3 position,  int hpNumber, bool isPlayer)
    {
        lifeTime = anitimeTime;
        transform.localScale = Vector3.zero;
        ShowNum(type, hpNumber, isPlayer);
        transform.DOScale(maxScale, anitimeTime).SetUpdate(true);
        // The target Y is taken from the world position plus 1.8 but applied as a local Y.
        transform.DOLocalMoveY(transform.position.y + upHeight, anitimeTime).SetEase(Ease.OutCubic).SetUpdate(true);
    }

    void Update()
    {
        lifeTime -= Time.deltaTime;
        if (lifeTime <= 0)
        {
            MultiObjectManager.Despawn(transform);
        }
    }

    /// <summary>
    /// Shows the number.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="hpNumber">Hp number.</param>
    private void ShowNum(int type,  int hpNumber,bool isPlayer)
    {
        // Abs drops the sign, so the value shows the same either way. Type 2 gets an "@" prefix
        // and the larger font size of 140.
        if(type == 2)
        {
            damageObjText.text = "@" + Mathf.Abs(hpNumber).ToString();
        }
        else
        {
            damageObjText.text = Mathf.Abs(hpNumber).ToString();
        }

        // Types 1 and 2 are red for the player and yellow or orange-red for others. Type 3 is
        // green, 4 magenta and 5 orange, and any other value is red. Colour channels are written
        // as 0–255 values divided by 255.
        if (type == 1)
        {

            if (isPlayer)
            {
                damageObjText.color = Color.red;
            }
            else
            {
                damageObjText.color = new Color(255/255f,255/255f,131/255f);
            }
           
              
            damageObjText.fontSize = 100;
        }
        else if (type == 2)
        {


            if (isPlayer)
            {
                damageObjText.color = Color.red;
            }
            else
            {
                damageObjText.color = new Color(255/255f, 73/255f, 0/255f);
            }



            damageObjText.fontSize = 140;
        }
        else if (type == 3)
        {
            damageObjText.color = new Color(0/255f, 255/255f, 8/255f);
            damageObjText.fontSize = 100;
        }
        else if (type == 4)
        {
            damageObjText.color =new Color(255/255f, 0/255f, 236/255f);
            damageObjText.fontSize = 100;
        }
        else if (type == 5)
        {
            damageObjText.color = new Color(255/255f, 108/255f, 0/255f);
            damageObjText.fontSize = 100;
        }
        else
        {
            damageObjText.color = Color.red;
            damageObjText.fontSize = 100;
        }

    }
}
