/*
 * Mailbox pop-up with a news tab and an inbox tab. Opening it starts a reward load and shows the
 * news tab. Tapping a tab button closes the other panel, opens the chosen one, and swaps the
 * ChangeActive state of the two buttons.
 */
using UnityEngine;

public class PopUpMailBox : PopUpBase
{
	public GameObject ExitButton;
	public NewsPanel NewsPanel;
	public InboxPanel InboxPanel;
	public TapOnElement NewsButton;
	public TapOnElement InboxButton;

	protected override void CheckTap(GameObject go)
	{
		if (go == ExitButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			CloseMenu();
		}
		else if (go == NewsButton.gameObject)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			// The tapped tab's button gets false and the other tab's button gets true, matching
			// which panel is open.
			InboxButton.ChangeActive(true);
			InboxPanel.CloseMenu();
			NewsButton.ChangeActive(false);
			NewsPanel.ShowMenu();
		}
		else if (go == InboxButton.gameObject)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			NewsButton.ChangeActive(true);
			NewsPanel.CloseMenu();
			InboxButton.ChangeActive(false);
			InboxPanel.ShowMenu();
		}
	}

	public override void ShowMenu()
	{
		base.ShowMenu();

		// The load is asynchronous, so opening the inbox tab before it finishes shows the previous
		// data.
		InboxPanel.LoadContent();

		InboxButton.ChangeActive(true);
		InboxPanel.CloseMenu();
		NewsButton.ChangeActive(false);
		NewsPanel.ShowMenu();
	}

}
