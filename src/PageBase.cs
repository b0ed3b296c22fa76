using System;

/// <summary>
/// Base of the pages that PagesWindow opens by GameObject name. Holds the parameters the page was
/// opened with and whether this opening is a new one or a return from a page above it.
/// </summary>
public class PageBase : ObjectBase
{
    private object[] pars = new object[0];

    /// <summary>
    /// True when the page was opened by ShowPage, false when it shows again because the page above
    /// it was closed.
    /// </summary>
    public bool IsNewOpen { get; set; }

    /// <summary>
    /// Opens the page: stores the parameters, activates it and runs Init.
    /// </summary>
    internal void Open(object[] openPars, bool isNewOpen)
    {
        if (openPars != null)
        {
            pars = openPars;
        }
        IsNewOpen = isNewOpen;
        gameObject.SetActive(true);
        ExcuteInit();
    }

    /// <summary>
    /// Hides the page without Free, when another page is opened above it.
    /// </summary>
    internal void Cover()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes the page: runs Free and deactivates it.
    /// </summary>
    internal void Close()
    {
        ExcuteFree();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The open parameter at index, converted to T when it is a simple value of another type;
    /// default(T) when there is none.
    /// </summary>
    public T GetPar<T>(int index)
    {
        if (index < 0 || index >= pars.Length)
        {
            return default(T);
        }
        return ConvertPar<T>(pars[index]);
    }

    /// <summary>
    /// The first open parameter of type T, or default(T).
    /// </summary>
    public T GetPar<T>()
    {
        foreach (object par in pars)
        {
            if (par is T)
            {
                return (T)par;
            }
        }
        return default(T);
    }

    private static T ConvertPar<T>(object par)
    {
        if (par is T)
        {
            return (T)par;
        }
        if (par is IConvertible && (typeof(T).IsPrimitive || typeof(T) == typeof(string)))
        {
            try
            {
                return (T)Convert.ChangeType(par, typeof(T));
            }
            catch (Exception)
            {
                return default(T);
            }
        }
        return default(T);
    }
}
