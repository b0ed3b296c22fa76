/// <summary>
/// Base of the windows under AppUI. AppUI.GetWindow finds them by type and GameObject name; each
/// window has its own Show and Hide.
/// </summary>
public class WindowBase : ObjectBase
{
}
