/*
 * Moves a selection among the children of ContentObj with directional input, picking the nearest
 * child on the pressed side by world position and telling children through
 * SendMessage("SetSelected") whether they are selected. While the instance is focused and the
 * shared static CanPressMove is true, each Update reads single presses and held-key repeats,
 * updates the selection, tweens ContentObj vertically on up and down moves, handles the enter
 * input and reports a changed selection through OnSelectedChanged. SetFocus(true) must be called
 * before any input is handled. CurrentHScrollNum counts how many item heights the content is
 * currently shifted.
 */
using Assets.Scripts.Model.Logic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Control_PressToMove : ObjectBase
{
    /// <summary>
    /// Left and right keys can be remapped per instance; up and down always use InputCode.Up and
    /// InputCode.Down.
    /// </summary>
    public InputCode LeftKey = InputCode.Left, RightKey = InputCode.Right;
    public GameObject ContentObj;
    /// <summary>
    /// Enables scrolling on down moves only; scrolling back on up moves runs whenever
    /// CurrentHScrollNum is above zero.
    /// </summary>
    public bool HaveHScroll = false;
    public bool PlayKeyMoveDownSound = true;
    public bool PlayEnterDownSound = true;
    public bool ContinuedPress = true;

    bool IsFocus = false;

    /// <summary>
    /// The selection last reported through OnSelectedChanged, compared with CurrentSelectedItem at
    /// the end of each Update.
    /// </summary>
    Transform OldSelectedItem;
    Transform CurrentSelectedItem;
    int CurrentHScrollNum = 0;

    /// <summary>
    /// Seconds each direction key has been held, used by ContinuedPressCheck for key repeat.
    /// </summary>
    float ContinuedPressLeftTime = 0;
    float ContinuedPressRightTime = 0;
    float ContinuedPressUpTime = 0;
    float ContinuedPressDownTime = 0;

    /// <summary>
    /// Called with this object and the newly selected item.
    /// </summary>
    public System.Action<GameObject, GameObject> OnSelectedChanged;
    public System.Action<GameObject> OnItemClicked;

    /// <summary>
    /// Shared by every instance, so setting it false freezes all of them at once.
    /// </summary>
    public static bool CanPressMove = true;

    // Update is called once per frame
    void Update()
    {
        if(CanPressMove == false)
        {
            return;
        }
        if (IsFocus == false)
        {
            return;
        }
        // All four repeat checks run every frame before any branch, so each timer keeps
        // accumulating or resets even when another direction is handled.
        bool continuedPressLeftCheck = this.ContinuedPressCheck(LeftKey, ref ContinuedPressLeftTime);
        bool continuedPressartRightCheck = this.ContinuedPressCheck(RightKey, ref ContinuedPressRightTime);
        bool continuedPressUpCheck = this.ContinuedPressCheck(InputCode.Up, ref ContinuedPressUpTime);
        bool continuedPressDownCheck = this.ContinuedPressCheck(InputCode.Down, ref ContinuedPressDownTime);
        //Left
        if (InputManager.HaveInput(LeftKey, KeyPressType.Down, PlayKeyMoveDownSound) || continuedPressLeftCheck == true)
        {
            Transform target = this.GetObj(AttachmentType.Left);
            this.SetSelectedItem(target);
        }
        //Right
        if (InputManager.HaveInput(RightKey, KeyPressType.Down, PlayKeyMoveDownSound) || continuedPressartRightCheck == true)
        {
            Transform target = this.GetObj(AttachmentType.Right);
            this.SetSelectedItem(target);
        }
        //Up
        if (InputManager.HaveInput(InputCode.Up, KeyPressType.Down, PlayKeyMoveDownSound) || continuedPressUpCheck == true)
        {
            Transform target = this.GetObj(AttachmentType.Up);
            this.SetSelectedItem(target);
            //处理横向滚动
            if (this.CurrentHScrollNum > 0)
            {
                // The row height is the item's LayoutElement preferred height plus the layout
                // spacing. For example, with a height of 80 and spacing of 10 the row is 90, and
                // going from CurrentHScrollNum 2 to 1 moves the content to a local y of 90.
                // SetUpdate(true) makes the DOTween tween ignore timeScale, so it still runs while
                // the game is paused.
                if (this.CurrentSelectedItem != null && this.CurrentSelectedItem.GetComponent<LayoutElement>() != null)
                {
                    float targetHeight = this.CurrentSelectedItem.GetComponent<LayoutElement>().preferredHeight;
                    if (ContentObj.GetComponent<VerticalLayoutGroup>() != null)
                    {
                        targetHeight += ContentObj.GetComponent<VerticalLayoutGroup>().spacing;
                    }
                    if (ContentObj.GetComponent<GridLayoutGroup>() != null)
                    {
                        targetHeight += ContentObj.GetComponent<GridLayoutGroup>().spacing.y;
                    }
                    this.CurrentHScrollNum--;
                    ContentObj.GetComponent<RectTransform>().DOLocalMoveY(this.CurrentHScrollNum * targetHeight, 0.35f).SetUpdate(true);
                }
            }
        }
        //Down
        if (InputManager.HaveInput(InputCode.Down, KeyPressType.Down, PlayKeyMoveDownSound) || continuedPressDownCheck == true)
        {
            // The previous item is kept so the content scrolls only when the selection really
            // moved.
            Transform oldItem = this.CurrentSelectedItem;
            Transform target = this.GetObj(AttachmentType.Down);
            this.SetSelectedItem(target);
            //处理横向滚动
            if (this.HaveHScroll == true)
            {
                if (oldItem != this.CurrentSelectedItem && this.CurrentSelectedItem != null && this.CurrentSelectedItem.GetComponent<LayoutElement>() != null)
                {
                    float targetHeight = this.CurrentSelectedItem.GetComponent<LayoutElement>().preferredHeight;
                    if (ContentObj.GetComponent<VerticalLayoutGroup>() != null)
                    {
                        targetHeight += ContentObj.GetComponent<VerticalLayoutGroup>().spacing;
                    }
                    if (ContentObj.GetComponent<GridLayoutGroup>() != null)
                    {
                        targetHeight += ContentObj.GetComponent<GridLayoutGroup>().spacing.y;
                    }
                    // Scrolls one more row when the bottom of the selected row reaches the
                    // viewport height, taken from this object's RectTransform. For example, with
                    // rows of 90 and a viewport of 300, index 2 gives 270 and causes no scroll,
                    // while index 3 gives 360 and raises the count by one.
                    if ((this.GetSelectedItemIndex() + 1) * targetHeight >= this.GetComponent<RectTransform>().sizeDelta.y)
                    {
                        this.CurrentHScrollNum++;
                    }
                    ContentObj.GetComponent<RectTransform>().DOLocalMoveY(this.CurrentHScrollNum * targetHeight, 0.2f).SetUpdate(true);
                }
            }
        }
        //Enter
        if (InputManager.HaveInput(InputCode.UIEnter, KeyPressType.Down, this.CurrentSelectedItem != null && PlayEnterDownSound))
        {
            if (this.CurrentSelectedItem != null)
            {
                this.CurrentSelectedItem.SendMessage("OnClicked");
                if (this.OnItemClicked != null)
                {
                    this.OnItemClicked(this.CurrentSelectedItem.gameObject);
                }
            }
        }
        //SelectedChanged
        if (this.OldSelectedItem != this.CurrentSelectedItem)
        {
            this.OldSelectedItem = this.CurrentSelectedItem;
            if (this.OnSelectedChanged != null)
            {
                this.OnSelectedChanged(this.gameObject, this.CurrentSelectedItem.gameObject);
            }
        }
    }

    /// <summary>
    /// With no current selection it returns the first child, or null when ContentObj is empty.
    /// Otherwise it keeps only children strictly on the pressed side, comparing world x for left
    /// and right and world y for up and down, and takes the one at the smallest straight-line
    /// distance. Null means nothing lies that way, and SetSelectedItem then leaves the selection as
    /// it is.
    /// </summary>
    Transform GetObj(AttachmentType attachmentType)
    {
        if (this.CurrentSelectedItem == null)
        {
            if (ContentObj.transform.childCount > 0)
            {
                return ContentObj.transform.GetChild(0);
            }
            return null;
        }
        // Example: with the selection at (0,0) and Right pressed, a child at (-1,0) is skipped and
        // a child at (1,0) beats one at (2,0).
        float _x = this.CurrentSelectedItem.position.x;
        float _y = this.CurrentSelectedItem.position.y;
        float minDistance = float.MaxValue;
        float xDistance = float.MaxValue;
        float yDistance = float.MaxValue;
        Transform target = null;
        for (int i = 0; i < ContentObj.transform.childCount; i++)
        {
            Transform obj = ContentObj.transform.GetChild(i);
            if (obj == this.CurrentSelectedItem)
            {
                continue;
            }
            if (attachmentType == AttachmentType.Left && (obj.position.x >= _x))
            {
                continue;
            }
            else if (attachmentType == AttachmentType.Right && (obj.position.x <= _x))
            {
                continue;
            }
            else if (attachmentType == AttachmentType.Up && (obj.position.y <= _y))
            {
                continue;
            }
            else if (attachmentType == AttachmentType.Down && (obj.position.y >= _y))
            {
                continue;
            }
            float nowDistance = Vector3.Distance(obj.position, this.CurrentSelectedItem.position);
            if (nowDistance < minDistance)
            {
                minDistance = nowDistance;
                target = obj;
            }
            else if (nowDistance == minDistance)
            {
                // On an exact distance tie, the candidate replaces the target unless its offset
                // across the pressed direction is larger than the offset last recorded in a tie.
                if (attachmentType == AttachmentType.Left || attachmentType == AttachmentType.Right)
                {
                    float yDis = Mathf.Abs(obj.position.y - this.CurrentSelectedItem.position.y);
                    if (yDis > yDistance)
                    {
                        continue;
                    }
                    else
                    {
                        yDistance = yDis;
                    }
                }
                else if (attachmentType == AttachmentType.Up || attachmentType == AttachmentType.Down)
                {
                    float xDis = Mathf.Abs(obj.position.x - this.CurrentSelectedItem.position.x);
                    if (xDis > xDistance)
                    {
                        continue;
                    }
                    else
                    {
                        xDistance = xDis;
                    }
                }
                minDistance = nowDistance;
                target = obj;
            }
        }
        return target;
    }

    /// <summary>
    /// 设置选项
    /// </summary>
    /// <param name="selectedItem"></param>
    public void SetSelectedItem(Transform selectedItem)
    {
        // A null target is ignored, which keeps the selection when GetObj finds nothing.
        if (selectedItem == null)
        {
            return;
        }
        for (int i = 0; i < ContentObj.transform.childCount; i++)
        {
            Transform obj = ContentObj.transform.GetChild(i);
            if (selectedItem == obj)
            {
                this.CurrentSelectedItem = obj;
                // Inactive children get no message, but a matching inactive child still becomes
                // the current item.
                if (obj.gameObject.activeInHierarchy == true)
                    obj.SendMessage("SetSelected", true);
                continue;
            }
            else
            {
                if (obj.gameObject.activeInHierarchy == true)
                    obj.SendMessage("SetSelected", false);
            }
        }
    }

    /// <summary>
    /// An index with no matching child, such as the -1 used by SetFocus(false), sends false to
    /// every active child but leaves CurrentSelectedItem unchanged.
    /// </summary>
    public void SetSelectedItemIndex(int selectedIndex)
    {
        for (int i = 0; i < ContentObj.transform.childCount; i++)
        {
            Transform obj = ContentObj.transform.GetChild(i);
            if (selectedIndex == i)
            {
                this.CurrentSelectedItem = obj;
                if (obj.gameObject.activeInHierarchy == true)
                    obj.SendMessage("SetSelected", true);
                continue;
            }
            else
            {
                if (obj.gameObject.activeInHierarchy == true)
                    obj.SendMessage("SetSelected", false);
            }
        }
    }

    /// <summary>
    /// If several children share the name, each of them gets true and the last one becomes current;
    /// if none match, every active child is deselected and the current item stays.
    /// </summary>
    public void SetSelectedItemByName(string name)
    {
        for (int i = 0; i < ContentObj.transform.childCount; i++)
        {
            Transform obj = ContentObj.transform.GetChild(i);
            if (obj.name == name)
            {
                this.CurrentSelectedItem = obj;
                if (obj.gameObject.activeInHierarchy == true)
                    obj.SendMessage("SetSelected", true);
                continue;
            }
            else
            {
                if (obj.gameObject.activeInHierarchy == true)
                    obj.SendMessage("SetSelected", false);
            }
        }
    }

    /// <summary>
    /// 获取当前选项下标
    /// </summary>
    /// <returns></returns>
    public int GetSelectedItemIndex()
    {
        // Returns -1 when nothing is selected or when the current item is no longer a child of
        // ContentObj.
        if (this.CurrentSelectedItem == null)
        {
            return -1;
        }
        for (int i = 0; i < ContentObj.transform.childCount; i++)
        {
            Transform obj = ContentObj.transform.GetChild(i);
            if (this.CurrentSelectedItem == obj)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// 获取当前选项
    /// </summary>
    /// <returns></returns>
    public Transform GetSelectedItem()
    {
        return this.CurrentSelectedItem;
    }

    /// <summary>
    /// Held-key repeat: while the key is held, unscaled time accumulates, so it also works while
    /// paused. The first repeat fires after more than 0.32 s, and the timer then drops back to 0.2,
    /// so later repeats come about every 0.12 s. Releasing the key resets the timer to 0.
    /// </summary>
    private bool ContinuedPressCheck(InputCode code, ref float time)
    {
        if (ContinuedPress == false)
        {
            return false;
        }
        bool isTrigger = false;
        if (InputManager.HaveInput(code, KeyPressType.Press, true))
        {
            time += Time.unscaledDeltaTime;
            if (time > 0.32f)
            {
                isTrigger = true;
                time = 0.2f;
            }
        }
        else
        {
            time = 0;
        }
        return isTrigger;
    }

    /// <summary>
    /// With false, input stops and highlights are cleared. With true and no name, the first child
    /// is selected without scrolling. With a name, that child is selected and the content scrolls
    /// to it.
    /// </summary>
    public void SetFocus(bool isFocus, string name = null)
    {
        this.IsFocus = isFocus;
        if (this.IsFocus == false)
        {
            this.SetSelectedItemIndex(-1);
            return;
        }
        if (string.IsNullOrEmpty(name))
        {
            this.SetSelectedItemIndex(0);
        }
        else
        {
            this.SetSelectedItemByName(name);
            MoveContentToSelectItem();
        }
    }

    public bool GetFocus()
    {
        return this.IsFocus;
    }

    /// <summary>
    /// The content snaps back to an anchored position of zero without a tween. OldSelectedItem is
    /// cleared as well, so the next selection fires OnSelectedChanged again.
    /// </summary>
    public void ClearCurrentSelectedItem()
    {
        this.OldSelectedItem = null;
        this.CurrentSelectedItem = null;
        this.CurrentHScrollNum = 0;
        ContentObj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    // 当将区域内未显示的选中项移至可视范围内
    public void MoveContentToSelectItem()
    {
        if (this.CurrentSelectedItem)
        {
            if (this.CurrentSelectedItem.GetComponent<LayoutElement>())
            {
                float targetHeight = this.CurrentSelectedItem.GetComponent<LayoutElement>().preferredHeight;
                if (ContentObj.GetComponent<VerticalLayoutGroup>() != null)
                {
                    targetHeight += ContentObj.GetComponent<VerticalLayoutGroup>().spacing;
                }

                if (ContentObj.GetComponent<GridLayoutGroup>() != null)
                {
                    targetHeight += ContentObj.GetComponent<GridLayoutGroup>().spacing.y;
                }

                int selectedIndex = this.GetSelectedItemIndex();
                if ((selectedIndex + 1) * targetHeight >= this.GetComponent<RectTransform>().sizeDelta.y)
                {
                    this.CurrentHScrollNum = (int)Mathf.Ceil(((selectedIndex + 1) * targetHeight - this.GetComponent<RectTransform>().sizeDelta.y) / targetHeight);
                }

                ContentObj.GetComponent<RectTransform>().DOLocalMoveY(this.CurrentHScrollNum * targetHeight, 0.2f).SetUpdate(true);
            }
        }
    }
}
