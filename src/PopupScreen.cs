/*
 * Simple popup that hides on its button and, on hide, runs the one exit action last given to
 * SetExitAction, skipping it when none or null was set.
 */
using UnityEngine;
using System;

public class PopupScreen : View {

	[SerializeField] private UILabel descriptionLabel;
	[SerializeField] private LocalizedLabel localizedLabel;

	private Action exitAction;


	public void SetExitAction(Action exitAction)
	{
		this.exitAction = exitAction;
	}

	public override void OnHideEvent()
	{
		if (exitAction != null)
		{
			exitAction();
		}
	}

	public void SetPopUpDescription(string localizedKey)
	{
		localizedLabel.FormatText(localizedKey);
	}

	public void OnButtonClicked()
	{
		Hide();
	}

 }
