/// <summary>
/// Modes take values 0 to 5; TutorialMission is another name for TutorialDeathmatch, value 5.
/// </summary>
public enum GameMode
{
	None,
	GrabPoints,
	TeamDeathmatch,
	DebugScene,
	Offline,
	TutorialDeathmatch,
	TutorialMission = TutorialDeathmatch
}
