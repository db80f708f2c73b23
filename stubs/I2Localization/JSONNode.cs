// Stand-in for I2.Loc.SimpleJSON.JSONNode (I2 Localization); the files only import the namespace.
namespace I2.Loc.SimpleJSON
{
	public class JSONNode
	{
	}
}
