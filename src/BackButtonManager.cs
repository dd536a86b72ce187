using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the most recent back action of the highest priority when the device's back key is pressed.
/// Actions stay registered until removed, so the same screen answers every press.
/// </summary>
public class BackButtonManager : SceneSingleton<BackButtonManager>
{
    private class BackAction
    {
        public Action action;
        public int priority;
    }

    private readonly List<BackAction> actions = new List<BackAction>();

    public bool BackButtonDisabled { get; set; }

    /// <summary>
    /// An action already registered is moved to its new place instead of being added twice.
    /// </summary>
    public void SetBackButtonAction(Action action, int priority = 0)
    {
        RemoveBackButtonAction(action);
        int index = actions.Count;
        while (index > 0 && actions[index - 1].priority > priority)
        {
            index--;
        }
        actions.Insert(index, new BackAction { action = action, priority = priority });
    }

    public void RemoveBackButtonAction(Action action)
    {
        actions.RemoveAll(a => a.action == action);
    }

    public void Reset()
    {
        actions.Clear();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !BackButtonDisabled && actions.Count > 0)
        {
            actions[actions.Count - 1].action();
        }
    }
}
