// Stand-in for the first-person controller's mouse look script (not in the first commit).
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    public enum RotationAxes { MouseXAndY, MouseX, MouseY }
    public RotationAxes axes = RotationAxes.MouseXAndY;
    public float sensitivityX = 1f;
    public float sensitivityY = 1f;
    public float minimumX = -360f;
    public float maximumX = 360f;
    public float minimumY = -85f;
    public float maximumY = 85f;
    public bool enableClamp = false;

    float rotationX = 0f;
    float rotationY = 0f;
    Quaternion originalRotation;

    void Start()
    {
        Reset();
    }

    // Yaw from "Mouse X", pitch (up for positive) from "Mouse Y", about the rotation at Start or the last Reset.
    void Update()
    {
        if (axes != RotationAxes.MouseY) {
            rotationX += Input.GetAxis("Mouse X") * sensitivityX;
        }
        if (axes != RotationAxes.MouseX) {
            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
        }
        if (enableClamp) {
            rotationX = Mathf.Clamp(rotationX, minimumX, maximumX);
        }
        rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
        transform.localRotation = originalRotation * Quaternion.Euler(0f, rotationX, 0f) * Quaternion.Euler(-rotationY, 0f, 0f);
    }

    public void Reset()
    {
        originalRotation = transform.localRotation;
        rotationX = 0f;
        rotationY = 0f;
    }
}
