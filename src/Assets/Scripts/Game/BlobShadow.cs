using UnityEngine;

/// <summary>
/// Start and Update are empty, so this component adds no behaviour itself.
/// </summary>
public class BlobShadow : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
