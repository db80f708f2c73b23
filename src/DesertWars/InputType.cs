namespace DesertWars
{
	/// <summary>The movement controls, stored as an int in PlayerPrefs "Input".</summary>
	public enum InputType
	{
		Buttons = 0,
		Joystick = 1
	}
}
