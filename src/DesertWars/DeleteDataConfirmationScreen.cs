using System;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	/// <summary>
	/// Asks before the player's data is deleted: confirm runs OnConfirm, either button closes the panel.
	/// </summary>
	public class DeleteDataConfirmationScreen : MonoBehaviour
	{
		[Dependency] private Gui _gui;

		[SerializeField] private Button _confirmButton;
		[SerializeField] private Button _cancelButton;

		public Action OnConfirm;

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
			_confirmButton.onClick.AddListener(Confirm);
			_cancelButton.onClick.AddListener(Close);
		}

		private void Confirm()
		{
			var onConfirm = OnConfirm;
			Close();
			if (onConfirm != null)
				onConfirm();
		}

		private void Close()
		{
			_gui.Close(gameObject);
		}
	}
}
