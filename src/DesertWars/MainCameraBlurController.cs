/*
 * Turns the camera's blur effect on or off each time the Gui changes screen, based on the name of
 * the screen now on top.
 */
using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace DesertWars
{
	[RequireComponent(typeof(BlurOptimized))]
	[RequireComponent(typeof(Camera))]
	public class MainCameraBlurController : MonoBehaviour
	{
		[Dependency] private Gui _gui;

		private Camera _mainCamera;
		private BlurOptimized _blur;
		private string[] _screens = new []{"PremiumShopScreen"};


		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
			_mainCamera = GetComponent<Camera>();
			_blur = GetComponent<BlurOptimized>();
			_gui.OnChangeScreen += BlurOnChangeScreen;
		}

		/// <summary>
		/// Blur is on only while the top screen is one of _screens; off with no screen.
		/// </summary>
		private void BlurOnChangeScreen(Component from, Component to)
		{
			if (_blur == null) return;
			// Matching is exact on the top screen's GameObject name.
			_blur.enabled = _gui.TopScreen != null && System.Array.IndexOf(_screens, _gui.TopScreen.name) >= 0;
		}

		private void OnDestroy()
		{
			// Unsubscribing stops the Gui from calling a destroyed component.
			_gui.OnChangeScreen -= BlurOnChangeScreen;
		}
	}
}
