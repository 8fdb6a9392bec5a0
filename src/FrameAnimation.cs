/*
 * Plays a flipbook by showing one UIButton at a time and hiding the previous one every frameRate
 * seconds, looping back to the first. Start waits delay seconds and then calls Play. Update
 * advances frames only while m_Stopped is false.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Wizard World/Animation")]
public class FrameAnimation : MonoBehaviour
{
    public float delay = 0f;
    public float frameRate = 0.16f;
    public UIButton[] frames;

    private float m_AnimTime;
    private int m_CurrentFrame = 0;
    private bool m_Stopped = true;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(delay);
        // Too few frames only logs an error; Play still runs.
        if (frames.Length < 2)
        {
            Logger.Log("Animation must has at last two frames.", LogLevel.ERROR);
        }
        Play();
    }

    void Update()
    {
        if (m_Stopped)
        {
            return;
        }

        m_AnimTime += Time.deltaTime;
        if (m_AnimTime >= frameRate)
        {
            frames[m_CurrentFrame].Hide(true);
            FrameForward();
            frames[m_CurrentFrame].Hide(false);
            // The timer resets to zero instead of subtracting frameRate, so any time past the
            // threshold is dropped.
            m_AnimTime = 0;
        }
    }

    private void FrameForward()
    {
        m_CurrentFrame++;
        if (m_CurrentFrame >= frames.Length)
        {
            m_CurrentFrame = 0;
        }
    }

    /// <summary>
    /// Hides only the current frame and freezes the index until Play restarts from frame 0.
    /// </summary>
    public void Stop()
    {
        m_Stopped = true;
        frames[m_CurrentFrame].Hide(true);
    }

    public void Play()
    {
        m_AnimTime = 0;
        m_CurrentFrame = 0;
        frames[m_CurrentFrame].Hide(false);
        m_Stopped = false;
    }
}
