// Replacement for the RTS camera asset (namespace RTS_Cam) that src/ uses: only the members it
// calls. A followed target puts the camera at the target's position plus targetOffset.
using UnityEngine;

namespace RTS_Cam
{
    public class RTS_Camera : MonoBehaviour
    {
        public Transform targetFollow;
        public Vector3 targetOffset;

        public void SetTarget(Transform target)
        {
            targetFollow = target;
        }

        public void ResetTarget()
        {
            targetFollow = null;
        }

        private void LateUpdate()
        {
            if (targetFollow != null) transform.position = targetFollow.position + targetOffset;
        }
    }
}
