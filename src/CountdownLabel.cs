/*
 * Displays a countdown on the attached SpriteText. It recomputes the remaining time from a fixed
 * end time once per second, calls the optional tick callback each time, and calls the done
 * callback once the time reaches zero.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteText))]
public class CountdownLabel : MonoBehaviour
{
	public bool showHours { get; set; }
	public bool showMinutes { get; set; }
	public bool showSeconds { get; set; }
	private SpriteText m_TimeLabel;
	private CountdownDoneDelegate m_DoneCallback;
	private CountdownTickDelegate m_TickCallback;
	private System.DateTime m_EndTime;

	private void Awake()
	{
		showHours = true;
		showMinutes = true;
		showSeconds = true;
		
		m_TimeLabel = GetComponent<SpriteText>();
	}

    public void Begin(int seconds, CountdownDoneDelegate doneCallback, CountdownTickDelegate tickCallback = null)
    {
		// Storing an absolute end time makes each tick read the clock rather than count
		// invocations, so late ticks do not accumulate drift.
		m_EndTime = Utility.GetCurrentTime().AddSeconds(seconds);
		m_DoneCallback = doneCallback;
		m_TickCallback = tickCallback;
		// Cancelling first keeps a restart from running two tick loops; the first tick fires
		// immediately.
		CancelInvoke("CountdownTick");
        InvokeRepeating("CountdownTick", 0, 1);
		m_TimeLabel.Hide(false);
    }
	
	public void End()
	{
        CancelInvoke("CountdownTick");
		m_TimeLabel.Hide(true);
	}
	
	private void CountdownTick()
	{
		System.TimeSpan timeSpan = m_EndTime - Utility.GetCurrentTime();
		// The value is floored, so 1.5 s left shows 1 and -0.2 s shows -1.
		int leftSeconds = Mathf.FloorToInt((float)timeSpan.TotalSeconds);
		
		m_TimeLabel.Text = Utility.TimeToString(leftSeconds, showHours, showMinutes, showSeconds);
		
		if (m_TickCallback != null)
		{
			m_TickCallback(leftSeconds);
		}
		
		if (leftSeconds <= 0)
		{
			// Ticking stops before the done callback runs, so the callback can safely call Begin
			// again.
			End();
			if (m_DoneCallback != null)
			{
				m_DoneCallback();
			}
		}
	}
}
