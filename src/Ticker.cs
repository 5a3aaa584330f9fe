/*
 * Scrolls an upper-cased message leftward as a marquee. It moves at m_Speed units per second and
 * restarts at screen-width x once the whole text has passed local x 0.
 */
using System;
using UnityEngine;

/// <summary>
/// Marquee under store header
/// </summary>
internal class Ticker : MonoBehaviour
{
	public SpriteText m_Text1 = null;
	public string m_Message;
	public float m_Speed = 2.0f;
	
	private Vector3 m_Text2StartPos;
	
	private void Reset()
	{
		m_Text1 = null;
		m_Message = string.Empty;
	}
	
	private void Awake()
	{
		m_Text1.Text = m_Message.ToUpper();
		m_Text1.transform.localPosition = new Vector3 (Screen.width, m_Text1.transform.localPosition.y, m_Text1.transform.localPosition.z);
	}
	
	private void FixedUpdate()
	{
		// Moves the world position by speed times the fixed timestep each physics step, so a speed
		// of 2 moves 2 units per second.
		m_Text1.transform.position -= new Vector3(Time.fixedDeltaTime * m_Speed,0,0);

		// Wraps only after the right end of the text is past zero, that is, when x is less than
		// -TotalWidth.
		if(m_Text1.transform.localPosition.x < 0.0f - m_Text1.TotalWidth)
		{
			m_Text1.transform.localPosition = new Vector3 (Screen.width, m_Text1.transform.localPosition.y, m_Text1.transform.localPosition.z);
		}
	}
}
