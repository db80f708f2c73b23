// Stand-in for EVP.WheelData (EVP): the state of one wheel, as the vehicle controller updates it.
namespace EVP
{
	public class WheelData
	{
		public bool grounded;
	}
}
