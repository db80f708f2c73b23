namespace S
{
	public enum ResponseCode
	{
	}
}
