/*
 * Fills the reused MessageBoxScreen instance from a MessageBoxDef, so each Show replaces the def
 * of any box already open.
 */
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace LordaraLib.UI
{
	/// <summary>
	/// The plain one-button message box, shown as a dialog. The button closes the box, then runs its action.
	/// </summary>
	public class MessageBoxScreen : MonoBehaviour
	{
		[Dependency] private Gui _gui;

		[SerializeField] private Text _caption;
		[SerializeField] private Text _description;
		[SerializeField] private Button _buttonA;
		[SerializeField] private Text _buttonALabel;

		private MessageBoxDef _def;

		public static void Show(MessageBoxDef def)
		{
			var gui = ContainerHolder.Container.Resolve<Gui>();
			gui.Show<MessageBoxScreen>(GuiScreenType.Dialog).Setup(def);
		}

		private void Awake()
		{
			// Awake runs once per instance, so the listener is added only once although Gui reuses
			// the screen.
			ContainerHolder.Container.BuildUp(this);
			_buttonA.onClick.AddListener(Press);
		}

		private void Setup(MessageBoxDef def)
		{
			_def = def;
			_caption.text = def.Caption;
			_description.text = def.Description;
			_buttonALabel.text = def.ButtonALabel;
		}

		private void Press()
		{
			// Read before Hide, whose OnChangeScreen listeners could show the box again and
			// replace _def.
			var action = _def.ButtonAAction;
			_gui.Hide(gameObject);
			if (action != null)
				action();
		}
	}
}
