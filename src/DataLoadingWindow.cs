/// <summary>
/// Loading indicator shown while a web call takes longer than half a second.
/// </summary>
public class DataLoadingWindow : WindowBase
{
    public void Show()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
}
