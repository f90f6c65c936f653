/*
 * Exposes two public floats, TopEdge and BottomEdge, with no behaviour of its own.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class EnvironmentSegment : MonoBehaviour {
		public float TopEdge;
		public float BottomEdge;
	}
}
