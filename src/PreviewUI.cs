/*
 * Shows a texture on a child RawImage by setting the CanvasGroup alpha to one, and hides it by
 * setting the alpha to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreviewUI : MonoBehaviour 
{
    public static PreviewUI instance;

    RawImage image;
    CanvasGroup group;

    void Awake() {
        instance = this;
        group = this.GetComponent<CanvasGroup>();
        image = this.GetComponentInChildren<RawImage>();
    }

    public void Show(Texture texture) {
        image.texture = texture;
        group.alpha = 1f;
    }

    public void Hide() {
        group.alpha = 0f;
    }
}
