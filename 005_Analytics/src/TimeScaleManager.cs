/*
 * Keeps the requested time scale apart from Unity's Time.timeScale so pausing can force 0 and
 * resuming can restore it. SetTimeScale while paused only records the value, which UnpauseGame
 * applies. UnscaledDeltaTimeWithPause gives code like RewardPhysics a delta that ignores the scale
 * but stops during a pause.
 */
using UnityEngine;
using BelmeZa;

public class TimeScaleManager : MonoSingleton<TimeScaleManager>
{
    public delegate void GamePause();
    /// <summary>
    /// Starting with empty delegates lets PauseGame and UnpauseGame raise these events when nothing
    /// is subscribed.
    /// </summary>
    public event GamePause OnGamePause = delegate { };
    public delegate void GameResume();
    public event GamePause OnGameResume = delegate { };

    private bool m_IsGamePaused = false;
    private float TimeScale = 1.0f;

    protected override void Init()
    {
        
    }

    protected override void OnDestroy()
    {
        // Resets the global scale so a destroyed manager leaves the game neither paused nor
        // slowed.
        Time.timeScale = 1.0f;
        base.OnDestroy();
    }

    public static void SetTimeScale(float aTimeScale)
    {
        Instance.TimeScale = aTimeScale;
        if (!Instance.m_IsGamePaused)
        {
            Time.timeScale = Instance.TimeScale;
        }
    }

    public static void PauseGame()
    {
        Instance.m_IsGamePaused = true;
        Time.timeScale = 0.0f;
        Instance.OnGamePause();
    }

    public static void UnpauseGame()
    {
        Instance.m_IsGamePaused = false;
        Time.timeScale = Instance.TimeScale;
        Instance.OnGameResume();
    }
    
    public static float UnscaledDeltaTimeWithPause
    {
        get
        {
            return Instance.m_IsGamePaused ? 0.0f : Time.unscaledDeltaTime;
        }
    }

    public static bool IsGamePaused
    {
        get
        {
            return Instance.m_IsGamePaused;
        }
    }
}
