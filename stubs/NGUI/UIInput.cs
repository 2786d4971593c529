// Stand-in for NGUI's UIInput: a text field whose value is shown by its label (the default text while empty).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (mValue == value)
			{
				UpdateLabel();
				return;
			}
			mValue = value;
			UpdateLabel();
			Notify(onChange);
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		// Only the static selection changes in this stub, while NGUI instead sets
		// UICamera.selectedObject to give the field input focus.
		set
		{
			if (value)
				selection = this;
			else if (selection == this)
				selection = null;
		}
	}

	// What pressing enter does: runs onSubmit.
	public void Submit()
	{
		Notify(onSubmit);
	}

	void UpdateLabel()
	{
		if (label != null)
			label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}

	void Notify(List<EventDelegate> list)
	{
		UIInput prev = current;
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = prev;
		}
	}
}
