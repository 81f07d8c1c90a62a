using UnityEngine;

/// <summary>
/// Lets slidertest scrub the Squirrel on the same object along its path.
/// </summary>
public class timetest : MonoBehaviour
{
    public void SetProgress(float value)
    {
        GetComponent<Squirrel>().progress = value;
    }
}
