/*
 * Applies each frame's change in a target's local rotation to this object, rather than copying the
 * target's absolute rotation, so the two may start in different orientations.
 */
using UnityEngine;

public class RotationFollow : MonoBehaviour
{
    [SerializeField]
    public GameObject RotationTarget;

    private Quaternion lastRotation;    // rotation of target in last frame

    private void Awake()
    {
        lastRotation = RotationTarget.transform.localRotation;
    }

    private void Update()
    {
        Quaternion deltaRotation = Quaternion.Inverse(lastRotation) * RotationTarget.transform.localRotation;
        lastRotation = RotationTarget.transform.localRotation;
        // A Lerp with t at 0.9 applies 90% of the target's change each frame.
        transform.localRotation = Quaternion.Lerp(transform.localRotation, transform.localRotation * deltaRotation, 0.9f);
    }
}
