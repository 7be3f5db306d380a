/// <summary>
/// A message or a question shown on GUIController's dialog panel. The player's answer hides it
/// and raises OnComplete once.
/// </summary>
public class Dialog
{
	public delegate void DialogCompleteEventHandler(bool result);
	public event DialogCompleteEventHandler OnComplete = delegate { };

	public readonly string Title;
	public readonly string Text;
	public readonly string Yes;
	public readonly string No;

	bool answered;

	Dialog(string title, string text, string yes, string no)
	{
		Title = title;
		Text = text;
		Yes = yes;
		No = no;
	}

	public static Dialog Create(string title, string text)
	{
		return Create(title, text, null, null);
	}

	public static Dialog Create(string title, string text, string yes, string no)
	{
		Dialog dialog = new Dialog(title, text, yes, no);
		GUIController.instance.ShowDialog(dialog);
		return dialog;
	}

	/// <summary>
	/// The player's answer, from the dialog's buttons.
	/// </summary>
	public void Answer(bool result)
	{
		if (!answered)
		{
			answered = true;
			GUIController.instance.HideDialog();
			OnComplete(result);
		}
	}
}
