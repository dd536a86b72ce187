/*
 * Keeps a stack of dialogs whose last element is the one on screen. Pushes and pops run as
 * coroutines that wait for ViewSwitchAllowed and clear it while a transition plays. Dialogs added
 * to the end while something is showing or waiting are queued in dialogsToAdd. They are inserted
 * at the bottom of the stack once no push is pending. DialogsShown runs when the stack goes from
 * empty to non-empty, and again when it empties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class DialogManager : MonoBehaviour
{
	/// <summary>
	/// Counts push sequences that have started but not finished; while it is above zero, queued
	/// dialogs stay in dialogsToAdd.
	/// </summary>
	protected int dialogsWaitingToBeShown;

	protected List<Dialog> dialogs = new List<Dialog>();

	protected List<Dialog> dialogsToAdd = new List<Dialog>();

	public bool ViewSwitchAllowed
	{
		get;
		protected set;
	}

	public Dialog CurrentActiveDialog => (dialogs.Count <= 0) ? null : dialogs[dialogs.Count - 1];

	protected abstract IEnumerator DialogsShown(bool value);

	public virtual void Start()
	{
	}

	public void PushDialog(Dialog dialog)
	{
		StartCoroutine(PushDialogSequence(dialog));
	}

	public void AddDialogToTheEndOfTheStack(Dialog dialog)
	{
		if (dialogs.Count == 0 && dialogsWaitingToBeShown == 0)
		{
			PushDialog(dialog);
			return;
		}
		dialogsToAdd.Add(dialog);
		HandlePendingDialogs();
	}

	public void PopDialog(bool instant = false)
	{
		StartCoroutine(PopDialogSequence(force: false, instant));
	}

	public bool IsDialogAlreadyInStack(string dialogName)
	{
		foreach (Dialog dialog in dialogs)
		{
			if (dialog.name == dialogName)
			{
				return true;
			}
		}
		foreach (Dialog item in dialogsToAdd)
		{
			if (item.name == dialogName)
			{
				return true;
			}
		}
		return false;
	}

	protected void HandlePendingDialogs()
	{
		if (dialogsToAdd.Count == 0 || dialogsWaitingToBeShown > 0)
		{
			return;
		}
		foreach (Dialog item in dialogsToAdd)
		{
			DialogAdded(item);
			// Inserting at index 0 puts each queued dialog beneath the rest, so it shows only
			// after the dialogs above it are popped; with stack [X] and queue [A, B], the stack
			// becomes [B, A, X].
			dialogs.Insert(0, item);
		}
		dialogsToAdd.Clear();
	}

	protected void DialogAdded(Dialog dialog)
	{
		dialog.DialogAddedToStack();
		if (dialog.AllowParentSwitch())
		{
		}
	}

	protected IEnumerator PushDialogSequence(Dialog dialog)
	{
		dialogsWaitingToBeShown++;
		while (!ViewSwitchAllowed)
		{
			yield return null;
		}
		ViewSwitchAllowed = false;
		if (dialogs.Count > 0)
		{
			Dialog previous = dialogs[dialogs.Count - 1];
			// A SingleEntry dialog already on top is not shown again; the flag and counter are
			// restored before leaving.
			if (dialog.dialogType == Dialog.DialogType.SingleEntry && dialog == previous)
			{
				ViewSwitchAllowed = true;
				dialogsWaitingToBeShown--;
				yield break;
			}
			yield return StartCoroutine(previous.Hide());
			previous.gameObject.SetActive(false);
			if (dialog.dialogType == Dialog.DialogType.SingleEntry)
			{
				// Removes earlier copies of a SingleEntry dialog so it appears once, on top; i--
				// keeps the index on the element that slid into the removed slot.
				for (int i = 0; i < dialogs.Count; i++)
				{
					if (dialogs[i] == dialog)
					{
						dialogs.RemoveAt(i);
						i--;
					}
				}
			}
		}
		else
		{
			yield return StartCoroutine(DialogsShown(true));
		}
		DialogAdded(dialog);
		dialog.gameObject.SetActive(true);
		yield return StartCoroutine(dialog.Show());
		dialogs.Add(dialog);
		DialogShowing(dialogShown: true);
		ViewSwitchAllowed = true;
		dialogsWaitingToBeShown--;
		HandlePendingDialogs();
	}

	protected IEnumerator PopDialogSequence(bool force, bool instant)
	{
		while (!ViewSwitchAllowed && !force)
		{
			yield return null;
		}
		if (dialogs.Count == 0)
		{
			yield break;
		}
		// A forced pop that starts while another transition holds the flag leaves it false
		// afterwards, so that transition still owns it.
		bool switchAllowedAfterSequence = !force || ViewSwitchAllowed;
		ViewSwitchAllowed = false;
		Dialog dialog = dialogs[dialogs.Count - 1];
		if (instant)
		{
			dialog.ImmediateHide();
		}
		else
		{
			yield return StartCoroutine(dialog.Hide());
		}
		dialogs.RemoveAt(dialogs.Count - 1);
		dialog.DialogRemovedFromStack();
		if (dialogs.Count > 0)
		{
			dialog = dialogs[dialogs.Count - 1];
			dialog.gameObject.SetActive(true);
			yield return StartCoroutine(dialog.Show());
			DialogShowing(dialogShown: true);
		}
		else
		{
			yield return StartCoroutine(DialogsShown(false));
			DialogShowing(dialogShown: false);
		}
		ViewSwitchAllowed = switchAllowedAfterSequence;
		HandlePendingDialogs();
	}

	protected virtual void DialogShowing(bool dialogShown)
	{
	}
}
