using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Space toggles automatic advance of the attached slider.
/// </summary>
public class slidertest : MonoBehaviour
{
    public float totalTime;
    private Slider _slider;
    private bool _autoAdvance;

    // Start is called before the first frame update
    void Start()
    {
        _slider = GetComponent<Slider>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space)) _autoAdvance = !_autoAdvance;
        if (_autoAdvance)
        {
            // Advances one full slider range over totalTime seconds, assuming the slider runs from
            // 0 to 1.
            _slider.value += Time.deltaTime / totalTime;
        }
    }

    public void SetProgress(float value)
    {
        // Searches the scene on every call, which is costly if the slider changes often.
        foreach (timetest currentObj in FindObjectsOfType<timetest>())
        {
            currentObj.SetProgress(value);
        }
    }
}
