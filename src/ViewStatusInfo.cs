/*
 * Each frame looks up the character named CharName and calls ShowStatusInfo while it is active
 * with a CharInstanceModel. Otherwise, including when the name is empty, it hides lab when lab is
 * set.
 */
using UnityEngine;
using Assets.Scripts.Model;

public class ViewStatusInfo : MonoBehaviour
{
    public string CharName;
    private GameObject lab;
    // Use this for initialization
    void Start()
    { }

    // Update is called once per frame
    void Update()
    {
        //角色信息
        if (!string.IsNullOrEmpty(CharName))
        {
            // GameObject.Find searches by name every frame and only returns active objects.
            var charObj = GameObject.Find(CharName);
            if (charObj != null && charObj.activeInHierarchy && charObj.GetComponent<CharInstanceModel>() != null)
            {
                ShowStatusInfo(charObj);
            }
            else
            {
                if (lab != null)
                {
                    lab.SetActive(false);
                }
            }
        }
        else
        {
            if (lab != null)
            {
                lab.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 显示角色信息
    /// </summary>
    public void ShowStatusInfo(GameObject charObj)
    {
    }
}
