namespace S
{
	/// <summary>How the profile server answered a request.</summary>
	public enum ResponseCode
	{
		Ok,
		Error
	}
}
