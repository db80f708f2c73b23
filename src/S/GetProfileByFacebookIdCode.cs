/*
 * Enum with no named members, so its default value 0 has no name.
 */
namespace S
{
	public enum GetProfileByFacebookIdCode
	{
	}
}
