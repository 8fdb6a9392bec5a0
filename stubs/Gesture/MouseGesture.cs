// Stands in for Welmeren.Lab.Gesture's MouseGesture: a stroke becomes a string of directions,
// matched by edit distance against every added move.
// Move format: one digit per direction step, laid out as on a numeric keypad, as seen on screen:
//   7 8 9      8 up, 2 down, 4 left, 6 right,
//   4   6      7 up-left, 9 up-right, 1 down-left, 3 down-right.
//   1 2 3
// A step is taken each time the point is at least kMinStep (20) pixels from the last step's point;
// consecutive equal digits are collapsed.
// Examples: a stroke left to right is "6"; "V" is "39"; "Z" is "616"; a square drawn clockwise from top-left is "6248".
// Captured points come in screen pixels with y growing downwards (SpellDrawPanel flips y).
// The nearest move wins when its distance is at most half its length (rounded down); Fiability is that distance.
using System;
using System.Collections.Generic;

namespace Welmeren.Lab.Gesture
{
	public class MouseGestureEventArgs : EventArgs
	{
		public string Present;
		public float Fiability;
	}

	public class MouseGesture
	{
		public delegate void GestureMatchDelegate(MouseGestureEventArgs args);
		public delegate void GestureNoMatchDelegate();

		public event GestureMatchDelegate GestureMatchEvent;
		public event GestureNoMatchDelegate GestureNoMatchEvent;

		const float kMinStep = 20f;
		const string kDirs = "69874123"; // counter-clockwise from right, by 45 degrees

		class Entry { public string present, move; }

		List<Entry> m_Gestures = new List<Entry>();
		System.Text.StringBuilder m_Track = new System.Text.StringBuilder();
		int m_LastX, m_LastY;
		bool m_Capturing;

		public void Init()
		{
			m_Track.Clear();
			m_Capturing = false;
		}

		public void AddGesture(string present, string move, object tag)
		{
			m_Gestures.Add(new Entry { present = present, move = move });
		}

		public void StartCapture(int x, int y)
		{
			m_Track.Clear();
			m_LastX = x;
			m_LastY = y;
			m_Capturing = true;
		}

		public void Capturing(int x, int y)
		{
			if (!m_Capturing)
				return;
			float dx = x - m_LastX, dy = m_LastY - y; // dy up is positive
			if (dx * dx + dy * dy < kMinStep * kMinStep)
				return;
			double angle = Math.Atan2(dy, dx) * 180.0 / Math.PI;
			int sector = ((int)Math.Round(angle / 45.0) + 8) % 8;
			char dir = kDirs[sector];
			if (m_Track.Length == 0 || m_Track[m_Track.Length - 1] != dir)
				m_Track.Append(dir);
			m_LastX = x;
			m_LastY = y;
		}

		public void StopCapture()
		{
			if (!m_Capturing)
				return;
			m_Capturing = false;
			string track = m_Track.ToString();
			Entry best = null;
			int bestDist = int.MaxValue;
			if (track.Length > 0)
			{
				foreach (Entry e in m_Gestures)
				{
					int d = Distance(track, e.move);
					if (d <= e.move.Length / 2 && d < bestDist)
					{
						best = e;
						bestDist = d;
					}
				}
			}
			if (best != null)
			{
				if (GestureMatchEvent != null)
					GestureMatchEvent(new MouseGestureEventArgs { Present = best.present, Fiability = bestDist });
			}
			else if (GestureNoMatchEvent != null)
				GestureNoMatchEvent();
		}

		// Levenshtein distance.
		static int Distance(string a, string b)
		{
			int[] prev = new int[b.Length + 1], cur = new int[b.Length + 1];
			for (int j = 0; j <= b.Length; j++)
				prev[j] = j;
			for (int i = 1; i <= a.Length; i++)
			{
				cur[0] = i;
				for (int j = 1; j <= b.Length; j++)
					cur[j] = Math.Min(Math.Min(cur[j - 1], prev[j]) + 1, prev[j - 1] + (a[i - 1] == b[j - 1] ? 0 : 1));
				int[] t = prev; prev = cur; cur = t;
			}
			return prev[b.Length];
		}
	}
}
