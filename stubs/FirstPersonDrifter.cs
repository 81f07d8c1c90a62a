// Stand-in for the first-person controller's walking script (not in the first commit).
using UnityEngine;

public class FirstPersonDrifter : MonoBehaviour
{
    public float walkSpeed = 4f;

    // Walks on the horizontal plane along the object's own right and forward.
    void Update()
    {
        Vector3 move = transform.rotation * new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
        move.y = 0f;
        transform.position = transform.position + move * walkSpeed * Time.deltaTime;
    }
}
