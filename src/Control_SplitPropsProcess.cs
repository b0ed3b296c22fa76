/*
 * Shows a countdown bar that floats above the current player for a given number of seconds. Show
 * starts it, Update drains the fill each frame and hides the object when time runs out, and Hide
 * stops it early.
 */
using Assets.Scripts;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using UnityEngine.UI;

public class Control_SplitPropsProcess : ObjectBase
{
    public Image ProssImage;

    private float lastTime;

    private float maxTime;

    public void Show(float time)
    {
        // A second Show while the bar is visible is ignored, so a running countdown is never
        // restarted.
        if (gameObject.activeInHierarchy)
        {
            return;
        }
        lastTime = time;
        maxTime = time;
        ProssImage.fillAmount = 0;

        gameObject.SetActive(true);
        UpdatePosition();
    }

    public void Hide()
    {
        lastTime = 0;
        maxTime = 0;
        ProssImage.fillAmount = 0;
       
        gameObject.SetActive(false);
    }

    void Update()
    {
        lastTime -= Time.deltaTime;
        // The fill runs from about 1 down to 0, so with 2 seconds left of 4 it is 0.5. The 0 set
        // in Show lasts only until the first Update.
        ProssImage.fillAmount = lastTime / maxTime;
        if (lastTime <= 0)
        {
            gameObject.SetActive(false);
        }
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        GameObject player = LPlayerStatus.GetCurrentPlayer();
        if (player == null)
        {
            return;
        }
        Vector3 position = player.transform.position + new Vector3(0, 2.5f, 0);
        Vector3 positionPixel = LWeather.GetGateCamera().GetComponent<Camera>().WorldToScreenPoint(position);
        // Screen coordinates are rescaled to a 1920 by 1080 layout, so a player at screen x 960 on
        // a 1280-wide screen lands at anchored x 1440.
        float a = 1920;
        float b = 1080;
        base.GetComponent<RectTransform>().anchoredPosition = ( new Vector2(positionPixel.x / Screen.width *a, positionPixel.y / Screen.height *b));
    }
}
