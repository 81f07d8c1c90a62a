using UnityEngine;

/// <summary>
/// Empty behaviour, usable only as a marker component.
/// </summary>
public class Tree : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
