// Stand-in for TypedLobby (Photon PUN classic): the lobby a room is listed in; the stand-in has one (null).
public class TypedLobby
{
}
