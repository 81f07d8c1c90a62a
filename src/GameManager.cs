using UnityEngine;

/// <summary>
/// Singleton: runs the day, the night and the win; Awake stores the instance.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public Waypoints path;
    public Squirrel squirrel;

    public float squirrelTime = 0f;
    public bool isNight = false;

    public Color nightColor = Color.black;
    public Color winColor = Color.white;
    public Color messageColor = Color.white;
    public float fadeDuration = 1f;
    public float winFadeDuration = 3f;

    Rewired.Player input;
    bool paused = false;

    void Awake()
    {
        instance = this;
        input = Rewired.ReInput.players.GetPlayer(0);
    }

    void Start()
    {
        // The squirrel only runs at night.
        squirrel.Stop();
    }

    void Update()
    {
        // Grab at night gets up from the chair and brings the day back.
        if (isNight && input.GetButtonDown("Grab"))
        {
            isNight = false;
            squirrelTime = 0f;
            squirrel.Stop();
            Player.instance.Stand();
            UIManager.instance.FadeFrom(nightColor, fadeDuration);
        }
    }

    public bool IsPaused()
    {
        return paused;
    }

    /// <summary>
    /// Stops the squirrel's clock, at either end of its path.
    /// </summary>
    public void ForcePause()
    {
        squirrelTime = 0f;
    }

    public void GotoNight()
    {
        isNight = true;
        Player.instance.UnlockMouseLookAtNight();
        squirrel.Reset();
        squirrelTime = 1f;
        UIManager.instance.FadeFrom(nightColor, fadeDuration);
        UIManager.instance.ShowMainMessage("$night", messageColor);
    }

    public void Win()
    {
        paused = true;
        UIManager.instance.FadeTo(winColor, winFadeDuration);
        UIManager.instance.ShowMainMessage("$win", messageColor, false);
    }
}
