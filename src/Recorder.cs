/*
 * Marks an object the player can pick up, preview and look through. Its own MouseLook children are
 * disabled at start and enabled by Player only while aiming, and it plays pickup and drop sounds
 * on its AudioSource.
 */
using UnityEngine;

public class Recorder : MonoBehaviour 
{
    public bool lookatMagicTree = false;
    public Texture connectedTexture;

    void Start()
    {
        if (lookatMagicTree) {
            // Turns the recorder to face the first point of the game manager's path.
            transform.rotation = Quaternion.LookRotation(GameManager.instance.path.points[0].transform.position.withY(this.transform.position.y) - this.transform.position);
        }
        DisableMouseLook();
    }

    void Update()
    {
        
    }

    public void EnableMouseLook()
    {
        foreach (var mouse in GetComponentsInChildren<MouseLook>()) {
            mouse.enabled = true;
        }
    }

    public void DisableMouseLook()
    {
        foreach (var mouse in GetComponentsInChildren<MouseLook>()) {
            mouse.enabled = false;
        }
    }

    public void Pickup() {
        GetComponent<AudioSource>().PlayOneShot(SoundManager.instance.pickup);
    }

    public void Drop() {
        GetComponent<AudioSource>().PlayOneShot(SoundManager.instance.drop);
    }
}
