/*
 * Jitters the object every frame by 0.05 units in one of four random directions, always measured
 * from its starting local position, so it never drifts.
 */
using UnityEngine;

public class GlitchController : MonoBehaviour
{
    private Vector3 _initialPosition;

    private void Start()
    {
        _initialPosition = transform.localPosition;
    }

    private void Update()
    {
        // Random.value lies between 0 and 1, and each quarter picks a direction; for example, 0.6
        // moves the object left.
        var position = Random.value;
        if (position > 0.75f)
        {
            transform.localPosition = _initialPosition + Vector3.right * 0.05f;
        }
        else if (position > 0.5f)
        {
            transform.localPosition = _initialPosition + Vector3.left * 0.05f;
        }
        else if (position > 0.25f)
        {
            transform.localPosition = _initialPosition + Vector3.up * 0.05f;
        }
        else
        {
            transform.localPosition = _initialPosition + Vector3.down * 0.05f;
        }
    }
}
