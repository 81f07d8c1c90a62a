/*
 * Holds the pickup and drop clips, reachable through a static instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    public AudioClip pickup;
    public AudioClip drop;

    void Awake()
    {
        instance = this;
    }
}
