/*
 * Each frame turns this object so its forward axis points away from Target; it does nothing while
 * Target is null.
 */
using UnityEngine;

namespace Game
{
    public class LookAt : MonoBehaviour
    {
        public GameObject Target;

        public void Update()
        {
            if (Target == null)
            {
                return;
            }

            transform.rotation = Quaternion.LookRotation(transform.position - Target.transform.position);
        }
    }
}
