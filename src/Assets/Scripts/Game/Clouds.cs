using UnityEngine;

public class Clouds : MonoBehaviour
{
    public GameObject FollowTarget;

    private float offsetZ = 5f;

    // Use this for initialization
    void Start()
    {
        // FollowTarget must be assigned before Start. Only z follows, keeping the gap measured
        // here; x and y stay fixed.
        this.offsetZ = this.transform.position.z - this.FollowTarget.transform.position.z;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 goalPosition = this.transform.position;
        goalPosition.z = this.FollowTarget.transform.position.z + this.offsetZ;

        this.transform.position = goalPosition;
    }
}
