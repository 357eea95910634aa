using UnityEngine;
using UnityEngine.UI;

public class FPSMeter : Text
{
    private float m_Accum = 0; // FPS accumulated over the interval
    private int m_Frames = 0; // Frames drawn over the interval
    private float m_Timeleft; // Left time for current interval

	// Update Interval in seconds
    public float m_FPSUpdateInterval = 0.5f;

    protected override void Start()
    {
        m_Timeleft = m_FPSUpdateInterval;
    }

    void Update()
    {
        m_Timeleft -= Time.unscaledDeltaTime;
        // Sums per-frame FPS scaled by timeScale, so a paused game reads 0 and slow motion reads
        // low.
        m_Accum += Time.timeScale / Time.unscaledDeltaTime;
        ++m_Frames;
        // Interval ended - update GUI text and start new interval
        if (m_Timeleft <= 0.0)
        {
            // Averages the per-frame rates over the interval, e.g. 30 frames summing 1800 show 60
            // FPS.
            float fps = m_Accum / m_Frames;
            string format = System.String.Format("{0} FPS", (int)fps);
            text = format;

            // Below 10 is red, below 30 yellow, else green.
            if (fps < 10)
            {
                this.color = Color.red;
            }
            else if (fps < 30)
            {
                this.color = Color.yellow;
            }
            else
            {
                this.color = Color.green;
            }
            m_Timeleft = m_FPSUpdateInterval;
            m_Accum = 0.0f;
            m_Frames = 0;
        }
    }
}
