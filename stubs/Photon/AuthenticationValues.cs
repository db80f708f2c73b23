// Stand-in for AuthenticationValues (Photon PUN classic): the user id sent when connecting.
public class AuthenticationValues
{
	public string UserId { get; set; }

	public AuthenticationValues(string userId) { UserId = userId; }
}
