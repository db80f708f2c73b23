using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace LordaraLib.UI
{
	/// <summary>
	/// Shows the game's screens. A screen is a MonoBehaviour made once from its Resources prefab (named after
	/// its class) and reused; Screen-layer screens sit under Canvas, dialogs and overlays under PopUpCanvas.
	/// Each layer keeps its visible screens in the order they were shown; the last one is on top. The front
	/// screen is the top dialog, else the top screen: OnChangeScreen(from, to) is raised when it changes.
	/// </summary>
	public class Gui : MonoBehaviour
	{
		private const float FadeTime = 0.25f;

		[SerializeField] private Canvas _canvas;
		[SerializeField] private Canvas _popUpCanvas;
		[SerializeField] private Camera _uiCamera;

		private readonly Dictionary<Type, MonoBehaviour> _screens = new Dictionary<Type, MonoBehaviour>();
		private readonly List<Component>[] _layers = { new List<Component>(), new List<Component>(), new List<Component>() };
		private readonly Dictionary<GameObject, Coroutine> _fades = new Dictionary<GameObject, Coroutine>();

		public event Action<Component, Component> OnChangeScreen;

		public Canvas Canvas { get { return _canvas; } }
		public Canvas PopUpCanvas { get { return _popUpCanvas; } }
		public Camera UiCamera { get { return _uiCamera; } }

		public Component TopScreen { get { return Top(GuiScreenType.Screen); } }
		public Component TopDialog { get { return Top(GuiScreenType.Dialog); } }
		public Component TopOverlay { get { return Top(GuiScreenType.Overlay); } }
		public bool AnyVisibleDialog { get { return TopDialog != null; } }

		/// <summary>True while the loading screen is visible.</summary>
		public bool IsLoading
		{
			get
			{
				foreach (var layer in _layers)
					foreach (var screen in layer)
						if (screen != null && screen.gameObject.activeSelf && screen.GetType().Name == "LoadingScreen")
							return true;
				return false;
			}
		}

		private Component Front
		{
			get
			{
				var dialog = TopDialog;
				return dialog != null ? dialog : TopScreen;
			}
		}

		private void Awake()
		{
			// Both canvases take clicks through their raycasters (the HUD switches them).
			foreach (var canvas in new[] { _canvas, _popUpCanvas })
				if (canvas != null && canvas.GetComponent<GraphicRaycaster>() == null)
					canvas.gameObject.AddComponent<GraphicRaycaster>();
		}

		/// <summary>Makes the screen (once), puts it on top of its layer and shows it, fading it in with withFade.</summary>
		public T Show<T>(GuiScreenType type = GuiScreenType.Screen, bool withFade = true) where T : MonoBehaviour
		{
			var front = Front;
			var screen = Find<T>() ?? Make<T>(true);
			if (screen == null)
				return null;

			RemoveFromLayers(screen.gameObject);
			_layers[(int)type].Add(screen);
			var parent = type == GuiScreenType.Screen ? _canvas.transform : _popUpCanvas.transform;
			if (screen.transform.parent != parent)
				screen.transform.SetParent(parent, false);
			screen.transform.SetAsLastSibling();

			StopFade(screen.gameObject);
			screen.gameObject.SetActive(true);
			var group = screen.GetComponent<CanvasGroup>();
			if (group != null)
			{
				if (withFade)
					_fades[screen.gameObject] = StartCoroutine(Fade(group, 0f, 1f, null));
				else
					group.alpha = 1f;
			}

			Notify(screen, ScreenEvent.Showed);
			FrontChanged(front);
			return screen;
		}

		/// <summary>The screen's instance; made hidden when it has not been made yet.</summary>
		public T Get<T>() where T : MonoBehaviour
		{
			return Find<T>() ?? Make<T>(false);
		}

		/// <summary>Hides the screen without destroying it, fading it out first with withFade.</summary>
		public void Hide(GameObject screen, bool withFade = true)
		{
			var front = Front;
			RemoveFromLayers(screen);
			StopFade(screen);
			var group = screen.GetComponent<CanvasGroup>();
			if (withFade && group != null && screen.activeInHierarchy)
				_fades[screen] = StartCoroutine(Fade(group, group.alpha, 0f, screen));
			else
				screen.SetActive(false);
			FrontChanged(front);
		}

		public void Hide<T>(bool withFade = true) where T : MonoBehaviour
		{
			var screen = Find<T>();
			if (screen != null)
				Hide(screen.gameObject, withFade);
		}

		/// <summary>Removes the screen; the next Show makes a new one.</summary>
		public void Close(GameObject screen)
		{
			var front = Front;
			RemoveFromLayers(screen);
			StopFade(screen);
			foreach (var pair in _screens)
			{
				if (pair.Value != null && pair.Value.gameObject == screen)
				{
					_screens.Remove(pair.Key);
					break;
				}
			}
			screen.SetActive(false);
			Destroy(screen);
			FrontChanged(front);
		}

		public void Close<T>() where T : MonoBehaviour
		{
			var screen = Find<T>();
			if (screen != null)
				Close(screen.gameObject);
		}

		/// <summary>Hides the top screen and shows again the one shown before it.</summary>
		public void GoBack()
		{
			var top = TopScreen;
			if (top == null)
				return;
			var front = Front;
			RemoveFromLayers(top.gameObject);
			StopFade(top.gameObject);
			top.gameObject.SetActive(false);
			var previous = TopScreen;
			if (previous != null)
				Notify(previous, ScreenEvent.Showed);
			FrontChanged(front);
		}

		private T Find<T>() where T : MonoBehaviour
		{
			MonoBehaviour screen;
			return _screens.TryGetValue(typeof(T), out screen) && screen != null ? (T)screen : null;
		}

		private T Make<T>(bool visible) where T : MonoBehaviour
		{
			var prefab = Resources.Load<T>(typeof(T).Name);
			if (prefab == null)
			{
				Debug.LogError("Gui: no prefab for screen " + typeof(T).Name);
				return null;
			}
			var screen = Object.Instantiate(prefab, _canvas.transform, false);
			screen.gameObject.name = typeof(T).Name;
			_screens[typeof(T)] = screen;
			if (!visible)
				screen.gameObject.SetActive(false);
			return screen;
		}

		private Component Top(GuiScreenType type)
		{
			var layer = _layers[(int)type];
			layer.RemoveAll(c => c == null);
			for (var i = layer.Count - 1; i >= 0; i--)
				if (layer[i].gameObject.activeSelf)
					return layer[i];
			return null;
		}

		private void RemoveFromLayers(GameObject screen)
		{
			foreach (var layer in _layers)
				layer.RemoveAll(c => c == null || c.gameObject == screen);
		}

		private void FrontChanged(Component before)
		{
			var after = Front;
			if (after == before)
				return;
			if (OnChangeScreen != null)
				OnChangeScreen(before, after);
			if (after != null)
				Notify(after, ScreenEvent.Enter);
		}

		private static void Notify(Component screen, ScreenEvent evt)
		{
			var listener = screen as IScreen;
			if (listener != null)
				listener.OnScreenEvent(evt);
		}

		private void StopFade(GameObject screen)
		{
			Coroutine fade;
			if (_fades.TryGetValue(screen, out fade))
			{
				if (fade != null)
					StopCoroutine(fade);
				_fades.Remove(screen);
			}
		}

		private IEnumerator Fade(CanvasGroup group, float from, float to, GameObject hideAtEnd)
		{
			for (var t = 0f; t < FadeTime && group != null; t += Time.unscaledDeltaTime)
			{
				group.alpha = Mathf.Lerp(from, to, t / FadeTime);
				yield return null;
			}
			if (group != null)
				group.alpha = to;
			if (hideAtEnd != null)
			{
				_fades.Remove(hideAtEnd);
				hideAtEnd.SetActive(false);
			}
			else if (group != null)
				_fades.Remove(group.gameObject);
		}
	}
}
