// Stand-in for the DepthOfField image effect (Unity Standard Assets): keeps its focal distance; enabled comes from Behaviour.
using UnityEngine;

public class DepthOfField : MonoBehaviour
{
    public float focalDistance;
}
