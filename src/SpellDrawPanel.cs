/*
 * Turns touch strokes on a panel into spell casts, and does nothing while enable is false. Start
 * registers each database spell that has a move string as a gesture named by its id, and
 * subscribes to the recognizer's match and no-match events. TouchBegan starts capture, and
 * TouchMove feeds throttled points to the recognizer while moving a trail object. TouchEnd stops
 * capture. The match and no-match events forward a spell id string and a score to
 * spellMatchHandler.
 */
using System;
using System.Collections.Generic;
using Welmeren.Lab.Gesture;
using UnityEngine;

public class SpellDrawPanel : Touchable
{
	public bool enable;
	public float captureInterval;
	public float minPointDistance;
	public Vector3 offsetToCamera;
	public GameObject track;
	float m_LastCaptureTime;

	GameObject m_Track;

	List<Vector3> m_MoveTrack = new List<Vector3>();
	MouseGesture m_Gesture = new MouseGesture();

	bool m_StartCapture = false;

	public SpellMatcher spellMatchHandler { get; set; }

	public void AddGesture(string present, string move)
	{
		m_Gesture.AddGesture( present, move, null );
	}

	void Start()
	{
		m_Gesture.Init();
		SpellDatabase db = GO.Get<SpellDatabase>();
		foreach (Spell spell in db.items)
		{
			if (!string.IsNullOrEmpty(spell.move))
			{
				m_Gesture.AddGesture(Convert.ToString(spell.id), spell.move, null);
			}
		}
		m_Gesture.GestureMatchEvent += new MouseGesture.GestureMatchDelegate(GestureMatchEvent);
		m_Gesture.GestureNoMatchEvent += new MouseGesture.GestureNoMatchDelegate(GestureNoMatchEvent);
	}

	Vector3 ScreenToPanelPoint( Vector3 mousePos )
	{
		// The z passed in is the panel's distance from the main camera along z, so the point lands
		// on the panel's plane.
		return Camera.main.ScreenToWorldPoint( new Vector3( mousePos.x, mousePos.y, transform.position.z - Camera.main.transform.position.z ) );
	}

	public override void TouchBegan(Vector3 position)
	{
		if( ! enable )
			return;

		Clear();

		m_LastCaptureTime = Time.realtimeSinceStartup;
		m_Gesture.StartCapture(GetX(position.x), GetY(position.y));
		m_StartCapture = true;

		Vector3 point = ScreenToPanelPoint(position);

		if ( m_Track == null )
		{
			m_Track = Instantiate( track ) as GameObject;
		}		
		m_Track.transform.position = point;
		m_Track.transform.position += offsetToCamera;
		m_Track.layer = this.gameObject.layer;
	}

	public override void TouchMove(Vector3 position)
	{
		if( ! enable )
			return;

		if (!m_StartCapture)
		{
			// New Touch?
			TouchBegan(position);
		}
		else
		{
			// Points are captured at most once per captureInterval seconds of real time, so frame
			// rate and time scale do not change the sampling.
			if( Time.realtimeSinceStartup - m_LastCaptureTime >= captureInterval )
			{
				Vector3 point = ScreenToPanelPoint(position);

				if ( m_Track == null )
				{
					m_Track = Instantiate( track ) as GameObject;
				}
				m_Track.transform.position = point;
				m_Track.transform.position += offsetToCamera;

				m_Gesture.Capturing(GetX(position.x), GetY(position.y));

				m_LastCaptureTime = Time.realtimeSinceStartup;
			}
		}
	}

	public override void TouchEnd(Vector3 position)
	{
		if (!enable)
			return;

		m_Gesture.StopCapture();
		Clear();
		Destroy(m_Track);
		m_Track = null;
		m_StartCapture = false;
	}

	public override void Update()
	{
		base.Update();

		// Resets capture and removes the trail once no touches remain, so the trail cannot outlive
		// the stroke.
		if (!HasTouches() && m_Track != null)
		{
			Destroy(m_Track);
			m_Track = null;
			m_StartCapture = false;
		}
	}

	void Clear()
	{
		m_MoveTrack.Clear();
	}

	void GestureMatchEvent(MouseGestureEventArgs args)
	{
		Logger.Log("Matched move:" + args.Present + " Rating:" + args.Fiability);
		if (spellMatchHandler != null)
			spellMatchHandler.Invoke(args.Present, 1.0f - args.Fiability / 20);
		else
			Logger.Log("No match Event handler.");
	}

	void GestureNoMatchEvent()
	{
		if (spellMatchHandler != null)
			spellMatchHandler.Invoke(null, 0);
		Logger.Log("No matched move.");
	}

	int GetX(float x)
	{
		return (int)x;
	}

	int GetY(float y)
	{
		// Flips y for the recognizer: on a 480-pixel-high screen, a touch at y 100 becomes 380.
		return (int)(Screen.height - y);
	}
}
