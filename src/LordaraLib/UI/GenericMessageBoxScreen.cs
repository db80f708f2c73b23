/*
 * Fills a reusable dialog screen from a GenericMessageBoxDef and closes it either through a button
 * or, when AutoHide is set, by a timer. Show resolves Gui, opens the screen as a dialog and hands
 * it the def, while Awake wires the three buttons only once. Setup, Press and the HideLater
 * coroutine share _def and _autoHide, so a timer started for one def never closes a box that has
 * since been given another def.
 */
using System;
using System.Collections;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace LordaraLib.UI
{
	/// <summary>
	/// The one- or two-button message box, shown as a dialog. Pressing a button closes the box, then runs
	/// that button's action.
	/// </summary>
	public class GenericMessageBoxScreen : MonoBehaviour
	{
		/// <summary>
		/// Wait in real seconds before HideLater closes an AutoHide box. WaitForSecondsRealtime
		/// ignores Time.timeScale, so the box still closes while the game is paused.
		/// </summary>
		private const float AutoHideSeconds = 3f;

		[Dependency] private Gui _gui;
		[Dependency] private SpritesDatabase _spritesDatabase;

		[SerializeField] private Image _icon;
		[SerializeField] private Text _caption;
		[SerializeField] private Text _description;
		[SerializeField] private Button _buttonA;
		[SerializeField] private Text _buttonALabel;
		[SerializeField] private Button _buttonB;
		[SerializeField] private Text _buttonBLabel;
		[SerializeField] private Button _tapAnywhere;

		/// <summary>
		/// The def now on screen. The listeners added in Awake read its actions at click time, so
		/// they always run the actions of the latest def and not those of the def shown when Awake
		/// ran.
		/// </summary>
		private GenericMessageBoxDef _def;
		/// <summary>
		/// The HideLater coroutine now running, or null when none runs. It is reset to null
		/// whenever the coroutine is stopped or finishes, so Setup and Press only stop a live one.
		/// </summary>
		private Coroutine _autoHide;

		public static void Show(GenericMessageBoxDef def)
		{
			var gui = ContainerHolder.Container.Resolve<Gui>();
			gui.Show<GenericMessageBoxScreen>(GuiScreenType.Dialog).Setup(def);
		}

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
			_buttonA.onClick.AddListener(() => Press(_def.ButtonAAction));
			_buttonB.onClick.AddListener(() => Press(_def.ButtonBAction));
			_tapAnywhere.onClick.AddListener(() => Press(_def.TapAnywhereAction));
		}

		private void Setup(GenericMessageBoxDef def)
		{
			_def = def;
			// A null or empty Icon skips the database lookup. The image object is hidden whenever
			// no sprite results.
			var sprite = string.IsNullOrEmpty(def.Icon) ? null : _spritesDatabase.GetSprite(def.Icon);
			_icon.sprite = sprite;
			_icon.gameObject.SetActive(sprite != null);
			_caption.text = def.Caption;
			_description.text = def.Description;
			_buttonALabel.text = def.ButtonALabel;
			// A button is shown when it has a label or an action. For example, a def with
			// ButtonALabel set and ButtonAAction null still shows button A, and pressing it only
			// closes the box. The tap-anywhere area appears only when TapAnywhereAction is set.
			_buttonA.gameObject.SetActive(def.ButtonALabel != null || def.ButtonAAction != null);
			_buttonBLabel.text = def.ButtonBLabel;
			_buttonB.gameObject.SetActive(def.ButtonBLabel != null || def.ButtonBAction != null);
			_tapAnywhere.gameObject.SetActive(def.TapAnywhereAction != null);

			// Stops a timer left over from an earlier def, so reusing the screen restarts the
			// countdown at the full three seconds.
			if (_autoHide != null)
				StopCoroutine(_autoHide);
			_autoHide = def.AutoHide ? StartCoroutine(HideLater(def)) : null;
		}

		private void Press(Action action)
		{
			if (_autoHide != null)
				StopCoroutine(_autoHide);
			_autoHide = null;
			// Closed first: the action may show the next message box, which is this same screen.
			_gui.Hide(gameObject);
			if (action != null)
				action();
		}

		/// <summary>
		/// Clears _autoHide before hiding, so a later Setup or Press does not try to stop a
		/// coroutine that has already ended.
		/// </summary>
		private IEnumerator HideLater(GenericMessageBoxDef def)
		{
			yield return new WaitForSecondsRealtime(AutoHideSeconds);
			_autoHide = null;
			// Reference check on the def. If Setup has since put a different def on the screen,
			// this older timer ends without hiding it.
			if (_def == def)
				_gui.Hide(gameObject);
		}
	}
}
