using System;

namespace LordaraLib.UI
{
	/// <summary>
	/// What a GenericMessageBoxScreen shows. Icon is a SpritesDatabase sprite name. A button shows when it has
	/// a label or an action; a tap outside the buttons closes the box only when TapAnywhereAction is set.
	/// AutoHide closes the box by itself after a few seconds.
	/// </summary>
	public class GenericMessageBoxDef
	{
		public string Icon;
		public string Caption;
		public string Description;
		public string ButtonALabel;
		public Action ButtonAAction;
		public string ButtonBLabel;
		public Action ButtonBAction;
		public Action TapAnywhereAction;
		public bool AutoHide;
	}
}
