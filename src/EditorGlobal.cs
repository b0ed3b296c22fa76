/*
 * Static editor state that tracks the currently selected gate and provides helpers to classify
 * gate object types and compute the next free ID. SetSelectedGate calls ClearAllGateObject before
 * storing a different gate.
 */
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EditorGlobal
{
    public static int GateStep = 1000000;
    private static EGate SelectedGate = null;
    public static string SelectedGateName
    {
        get
        {
            if (SelectedGate == null)
                return null;
            return SelectedGate.Name;
        }
    }
    /// <summary>
    /// Picks the first gate whose Name matches; an unknown name selects null.
    /// </summary>
    public static void SetSelectedGateByName(string gateName)
    {
        SetSelectedGate(Assets.Scripts.Model.Logic.LBase.ListAll<EGate>().FirstOrDefault(c => c.Name == gateName));
    }
    public static void SetSelectedGate(EGate gate)
    {
        // Reselecting the same gate is a no-op; otherwise clearing happens before the new gate is
        // stored.
        if (SelectedGate == gate)
            return;
        ClearAllGateObject();
        SelectedGate = gate;
    }
    public static EGate GetSelectedGate()
    {
        return SelectedGate;
    }

    /// <summary>
    /// Exact type comparison against fourteen types, so subclasses of these types return false.
    /// </summary>
    public static bool IsGateObject(Type type)
    {
        if (type == typeof(EDrama) ||
            type == typeof(EDramaItem) ||
            type == typeof(EGateObject) ||
            type == typeof(EStory) ||
            type == typeof(EStoryEvent) ||
            type == typeof(ETask) ||
            type == typeof(ETaskExcute) ||
            type == typeof(ETelnetDialog) ||
            type == typeof(ETips) ||
            type == typeof(EGateGameCondition) ||
            type == typeof(EPrompt) ||
            type == typeof(EPromptKey) ||
            type == typeof(EPromptKeyEvent) ||
            type == typeof(EGateGameEvent))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public static void ClearAllGateObject()
    {
    }
    /// <summary>
    /// Returns the largest EBase ID plus one, and 1 when data is empty; IDs 3 and 7 give 8. Every
    /// item must cast to EBase.
    /// </summary>
    public static int GetGateObjectNextID(Type type, IEnumerable<object> data)
    {
        int defaultVal = 0;
        if (data.Count() > 0)
        {
            defaultVal = data.Max(d => (d as EBase).ID);
        }
        return defaultVal + 1;
    }
    public static int GetGateObjectNextID<T>(IEnumerable<T> data)
    {
        // Materialises the sequence into a list first, so Count and Max enumerate stored items
        // rather than re-running the query.
        return GetGateObjectNextID(typeof(T), data.Select(c => (object)c).ToList());
    }
}
