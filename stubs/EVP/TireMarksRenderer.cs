// Stand-in for EVP.TireMarksRenderer (EVP): draws the skid marks of a ground material; draws nothing.
using UnityEngine;

namespace EVP
{
	public class TireMarksRenderer : MonoBehaviour
	{
	}
}
