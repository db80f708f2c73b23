// Stand-in for PlayGamesPlatform (Google Play Games plugin for Unity): the sign-in service. A silent sign-in answers
// "not signed in"; an interactive one (the user pressed sign-in and chose an account) answers signed in.
using System;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform s_Instance = new PlayGamesPlatform();
		bool m_Authenticated;

		public static PlayGamesPlatform Instance { get { return s_Instance; } }

		public void Authenticate(Action<bool> callback, bool silent)
		{
			m_Authenticated = m_Authenticated || !silent;
			if (callback != null)
				callback(m_Authenticated);
		}

		public bool IsAuthenticated() { return m_Authenticated; }

		public void SignOut() { m_Authenticated = false; }
	}
}
