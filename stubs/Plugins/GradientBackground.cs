// Stand-in for the GradientBackground camera script: draws nothing.
using UnityEngine;

public class GradientBackground : MonoBehaviour
{
}
