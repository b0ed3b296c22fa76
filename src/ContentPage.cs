/// <summary>
/// Base of the Page_* pages: full pages opened on the PagesWindow stack, with UI as the app's UI
/// root.
/// </summary>
public class ContentPage : PageBase
{
    /// <summary>
    /// The app's UI root.
    /// </summary>
    protected AppUI UI
    {
        get
        {
            return AppUI.Instance;
        }
    }
}
