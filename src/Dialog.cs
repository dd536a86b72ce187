/*
 * Base for dialogs kept on a manager's stack. Subclasses supply Show and Hide coroutines, and the
 * manager calls the stack callbacks. By default a dialog allows parent switching and deactivates
 * its object when removed.
 */
using System.Collections;
using UnityEngine;

public abstract class Dialog : MonoBehaviour
{
	public enum DialogType
	{
		AllowMultipleEntries,
		SingleEntry
	}

	public DialogType dialogType;

	public abstract IEnumerator Show();

	public abstract IEnumerator Hide();

	/// <summary>
	/// Registering uses Instance directly, while removal first checks DoesInstanceExist.
	/// </summary>
	protected void RegisterDialogForBackButtonClick(bool register)
	{
		if (register)
		{
			SceneSingleton<BackButtonManager>.Instance.SetBackButtonAction(BackButtonClicked);
		}
		else if (SceneSingleton<BackButtonManager>.DoesInstanceExist)
		{
			SceneSingleton<BackButtonManager>.Instance.RemoveBackButtonAction(BackButtonClicked);
		}
	}

	protected virtual void BackButtonClicked()
	{
	}

	public virtual void ImmediateHide()
	{
	}

	public virtual void DialogAddedToStack()
	{
	}

	public virtual bool AllowParentSwitch()
	{
		return true;
	}

	public virtual void DialogRemovedFromStack()
	{
		base.gameObject.SetActive(false);
	}
}
