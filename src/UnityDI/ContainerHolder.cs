namespace UnityDI
{
	/// <summary>
	/// The game's one container, set by the start-up task before anything resolves.
	/// </summary>
	public static class ContainerHolder
	{
		public static Container Container { get; set; }
	}
}
