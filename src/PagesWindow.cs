using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the stack of open pages. ShowPage opens a page by its GameObject name on top of the stack
/// (or alone when isClear is set); ClosePage closes the top page and shows the one below it again.
/// </summary>
public class PagesWindow : WindowBase
{
    private readonly List<PageBase> pageStack = new List<PageBase>();

    /// <summary>
    /// Opens the page named pageName. The page below is hidden without Free; with isClear every
    /// page on the stack is closed first. The pars are read by the page through GetPar.
    /// </summary>
    public void ShowPage(string pageName, bool isClear = false, params object[] pars)
    {
        PageBase page = FindPage(pageName);
        if (page == null)
        {
            Debug.Log("Page not found: " + pageName);
            return;
        }
        if (isClear)
        {
            for (int i = pageStack.Count - 1; i >= 0; i--)
            {
                PageBase item = pageStack[i];
                pageStack.RemoveAt(i);
                if (item != null && item != page)
                {
                    item.Close();
                }
            }
        }
        if (pageStack.Contains(page))
        {
            // A page already open is taken out of the stack and opened again on top.
            if (pageStack[pageStack.Count - 1] == page)
            {
                page.ExcuteFree();
            }
            pageStack.Remove(page);
        }
        PageBase top = GetCurrentPage();
        if (top != null)
        {
            top.Cover();
        }
        pageStack.Add(page);
        page.Open(pars, true);
    }

    /// <summary>
    /// Closes the top page; the page below it is shown again and runs Init with IsNewOpen false.
    /// </summary>
    public void ClosePage()
    {
        PageBase top = GetCurrentPage();
        if (top == null)
        {
            return;
        }
        pageStack.RemoveAt(pageStack.Count - 1);
        top.Close();
        PageBase below = GetCurrentPage();
        if (below != null)
        {
            below.Open(null, false);
        }
    }

    private PageBase GetCurrentPage()
    {
        pageStack.RemoveAll(c => c == null);
        if (pageStack.Count == 0)
        {
            return null;
        }
        return pageStack[pageStack.Count - 1];
    }

    private PageBase FindPage(string pageName)
    {
        foreach (PageBase item in GetComponentsInChildren<PageBase>(true))
        {
            if (item.name == pageName)
            {
                return item;
            }
        }
        if (AppUI.Instance != null)
        {
            foreach (PageBase item in AppUI.Instance.GetComponentsInChildren<PageBase>(true))
            {
                if (item.name == pageName)
                {
                    return item;
                }
            }
        }
        return null;
    }
}
