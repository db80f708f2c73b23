using System;
using GooglePlayGames;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// Sign-in to Google Play Games. Login(interactive) asks the service, with its sign-in dialog when interactive;
	/// OnStateChanged is raised when the answer changes LoggedIn.
	/// </summary>
	public class GooglePlayLoginIntegration : MonoBehaviour
	{
		public event Action OnStateChanged;

		public bool LoggedIn
		{
			get { return PlayGamesPlatform.Instance.IsAuthenticated(); }
		}

		public void Login(bool interactive)
		{
			var wasLoggedIn = LoggedIn;
			PlayGamesPlatform.Instance.Authenticate(success =>
			{
				if (success != wasLoggedIn && OnStateChanged != null)
					OnStateChanged();
			}, !interactive);
		}

		public void Logout()
		{
			PlayGamesPlatform.Instance.SignOut();
		}
	}
}
