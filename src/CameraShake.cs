using UnityEngine;

/// <summary>
/// While shake is above zero the camera jitters around the position stored at enable; at zero it
/// snaps back.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public Transform camTransform;

    // How long the object should shake for.
    public float shake;

    // Amplitude of the shake. A larger value shakes the camera harder.
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    /// <summary>
    /// Stored on enable; moving the camera while enabled is overwritten by the next Update.
    /// </summary>
    Vector3 originalPos;

    /// <summary>
    /// Falls back to this object's own transform when none is assigned.
    /// </summary>
    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = (Transform)GetComponent(typeof(Transform));
        }
    }

    void OnEnable()
    {
        originalPos = camTransform.localPosition;
    }

    void Update()
    {
        if (shake > 0)
        {
            // Offset is a random point within a sphere of radius shakeAmount, e.g. up to 0.7 units
            // by default.
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
            // Shake time counts down scaled by decreaseFactor; with shake 0.5 and factor 1 it
            // lasts about half a second, with factor 2 about a quarter.
            shake -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            // Clamped to 0 so a negative leftover does not add to the next shake.
            shake = 0f;
            camTransform.localPosition = originalPos;
        }
    }
}
