/*
 * Moves this object opposite to the touch as the finger drags, clamping x and y to the offset
 * bounds. When easeMove is set, a release keeps the object gliding with the velocity of the last
 * two touch samples. That velocity is damped toward zero with SmoothDamp in Update, and any new
 * touch stops the glide.
 */
using UnityEngine;

[AddComponentMenu("Wizard World/Drag Move")]
public class DragMove : Touchable
{
	public bool easeMove = false;
	public float dampSpeed = 0;
	public float easeTimeMax = Mathf.Infinity;
	/// <summary>
	/// x holds the minimum and y the maximum speed, and the same pair clamps both velocity axes.
	/// </summary>
	public Vector2 moveSpeedMax = new Vector2(Mathf.NegativeInfinity, Mathf.Infinity);
	public Vector2 moveSpeedTune = Vector2.one;
	
	/// <summary>
	/// These are absolute world-position bounds; the infinite defaults leave movement unbounded.
	/// </summary>
	public float maxOffsetLeft = Mathf.NegativeInfinity;
	public float maxOffsetRight = Mathf.Infinity;
	public float maxOffsetTop = Mathf.Infinity;
	public float maxOffsetBottom = Mathf.NegativeInfinity;
	
	private class MovePoint
	{
		public Vector3 point;
		public float timeStamp;
	}
	
	/// <summary>
	/// The two most recent touch samples; the release velocity is taken from their difference.
	/// </summary>
	private MovePoint m_DragLastPoint = null;
	private MovePoint m_DragPreLastPoint = null;
	private bool m_Easing = false;
	private Vector3 m_EaseVelocity = Vector3.zero;
	private float m_DampTime = 0;
	private Vector3 m_CurrentVelocity = Vector3.zero;
	private Transform m_Trans;
	
	void Start()
	{
		m_Trans = transform;
	}
	
	public override void Update()
	{
		base.Update();
		
		if (m_Easing)
		{
			SmoothMoveTo(m_Trans.position + m_EaseVelocity * Time.deltaTime);
			m_EaseVelocity = Vector3.SmoothDamp(m_EaseVelocity, Vector3.zero, ref m_CurrentVelocity, m_DampTime);
			
			// Easing stops once the speed drops below about 0.032 units/s, the square root of
			// 0.001.
			if (m_EaseVelocity.sqrMagnitude < 0.001f)
			{
				StopEase();
			}
		}
	}

	public override void TouchBegan(Vector3 position)
    {
		StopEase();
		m_DragLastPoint = new MovePoint() { point = position, timeStamp = Time.realtimeSinceStartup };
    }

	public override void TouchMove(Vector3 position)
	{
		// A move with no prior sample starts a new drag instead of moving.
		if (m_DragLastPoint == null)
		{
			TouchBegan(position);
		}
		else
		{
			// Last minus current moves the object against the finger: a finger move of +2 in x
			// shifts the object by -2 × moveSpeedTune.x.
			Vector3 diff = m_DragLastPoint.point - position;
			diff.x *= moveSpeedTune.x;
			diff.y *= moveSpeedTune.y;
			SmoothMoveTo(m_Trans.position + diff);
			m_DragPreLastPoint = m_DragLastPoint;
			m_DragLastPoint = new MovePoint() { point = position, timeStamp = Time.realtimeSinceStartup };
		}
	}

	public override void TouchEnd(Vector3 position)
	{
		// Needs two samples, which means at least one move happened after the touch began.
		if (easeMove && m_DragLastPoint != null && m_DragPreLastPoint != null)
		{
			Vector3 diff = m_DragPreLastPoint.point - m_DragLastPoint.point;
			diff.x *= moveSpeedTune.x;
			diff.y *= moveSpeedTune.y;
			// The velocity is the last step divided by its time gap; for example, 0.5 units over
			// 0.05 s gives 10 units/s.
			m_EaseVelocity = diff / (m_DragLastPoint.timeStamp - m_DragPreLastPoint.timeStamp);
			
			m_EaseVelocity.x = Mathf.Clamp(m_EaseVelocity.x, moveSpeedMax.x, moveSpeedMax.y);
			m_EaseVelocity.y = Mathf.Clamp(m_EaseVelocity.y, moveSpeedMax.x, moveSpeedMax.y);
			
			// The damp time scales with speed: 10 units/s with a dampSpeed of 20 gives 0.5 s,
			// capped at easeTimeMax.
			m_DampTime = m_EaseVelocity.magnitude / dampSpeed;
			m_DampTime = Mathf.Clamp(m_DampTime, 0, easeTimeMax);
			
			m_Easing = true;
		}
		
		// Clearing both samples makes the next drag start fresh.
		m_DragLastPoint = null;
		m_DragPreLastPoint = null;
	}
	
	private void SmoothMoveTo(Vector3 newPosition)
	{
		// Only x and y are clamped; z passes through unchanged.
		newPosition.x = Mathf.Clamp(newPosition.x, maxOffsetLeft, maxOffsetRight);
		newPosition.y = Mathf.Clamp(newPosition.y, maxOffsetBottom, maxOffsetTop);
		
		m_Trans.position = newPosition;
	}
	
	private void StopEase()
	{
		m_Easing = false;
		m_EaseVelocity = Vector3.zero;
	}
}
