using UnityEngine;

/// <summary>
/// Modal popup whose yes, no and OK buttons call delegates set by the creator.
/// </summary>
public class PopUp : MonoBehaviour
{
	public delegate void ClickDelegate();
	
	public SpriteText m_MainText;
	public ClickDelegate m_YesDelegate, m_NoDelegate, m_OKDelegate;

	private void Reset()
	{
		m_MainText = null;
	}
	
	public void Initialize(string message)
	{
		m_MainText.Text = message;
	}

	private void YesClicked()
	{
		// Each delegate is cleared after it runs, so a second click on the same button does
		// nothing.
		if (m_YesDelegate != null) m_YesDelegate();
		m_YesDelegate = null;
	}
	
	private void NoClicked()
	{
		if (m_NoDelegate != null) m_NoDelegate();
		m_NoDelegate = null;
	}
	
	private void OkClicked()
	{
		if (m_OKDelegate != null) m_OKDelegate();
		m_OKDelegate = null;
	}
	
}
