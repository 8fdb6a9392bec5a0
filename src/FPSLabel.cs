/*
 * Shows frames per second: once a second it counts the frames since the last report and writes the
 * count to the SpriteText on this object.
 */
using UnityEngine;

public class FPSLabel : MonoBehaviour
{
    float m_FPS;
    float m_LastFrameCount;

    SpriteText m_Text;

    void Start()
    {
        m_Text = GetComponent<SpriteText>();
        m_LastFrameCount = Time.frameCount;
        InvokeRepeating("ReportFPS", 1f, 1f);
    }

    void ReportFPS()
    {
        // Over a one-second interval the frame delta is the rate, e.g. 1800 to 1860 gives 60.
        m_FPS = Time.frameCount - m_LastFrameCount;
        m_LastFrameCount = Time.frameCount;

        m_Text.Text = string.Format("FPS:{0:N0}", m_FPS);
    }
}
