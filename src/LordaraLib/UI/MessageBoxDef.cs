using System;

namespace LordaraLib.UI
{
	/// <summary>
	/// What a MessageBoxScreen shows: a caption, a text and one button.
	/// </summary>
	public class MessageBoxDef
	{
		public string Caption;
		public string Description;
		public string ButtonALabel;
		public Action ButtonAAction;
	}
}
