using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks which store tab is raised. Instance is whichever TabManager ran Awake last.
/// </summary>
internal class TabManager : MonoBehaviour 
{
	public List<Tab> m_Tabs = new List<Tab>();
	
	public static TabManager Instance
	{
		get
		{
			return m_Instance;
		}
	}
	
	public Tab CurrentTab
	{
		get
		{
			return m_CurrentTab;
		}
	}
	
	private static TabManager m_Instance;
	private Tab m_CurrentTab;
	
	private void Reset()
	{
		m_CurrentTab = null;
	}
	
	private void Awake()
	{
		m_Instance = this;
	}

	/// <summary>
	/// Resets the tabs.  used for subject to change menu.
	/// </summary>
	public void ResetTabs()
	{
		// Expects a current tab to exist. Lowers it instantly to y 355 and 5 units right, undoing
		// the selected offset, and no tab is current until the next is clicked.
		m_CurrentTab.m_ButtonComponent.SetToggleState(0);
		m_CurrentTab.m_Connector.SetToggleState(0);
		m_CurrentTab.transform.localPosition = new Vector3(m_CurrentTab.transform.localPosition.x + 5.0f, 355.0f, m_CurrentTab.transform.localPosition.z);
		m_CurrentTab = null;
	}
	
	public void StartWithTab(Tab tab)
	{
		tab.StartWithTab();
		m_CurrentTab = tab;
	}
	
	public void SetCurrentTab(Tab tab)
	{
		// Unity object truth test. On the first selection there is no previous tab to lower.
		if(m_CurrentTab)
		{
			m_CurrentTab.m_ButtonComponent.SetToggleState(0);
			m_CurrentTab.m_Connector.SetToggleState(0);
			iTween.MoveTo(m_CurrentTab.gameObject, iTween.Hash("position", new Vector3(m_CurrentTab.transform.localPosition.x + 5.0f, 355.0f, m_CurrentTab.transform.localPosition.z), 
				"time", 0.3f, "easetype", iTween.EaseType.easeInSine, "islocal", true));
		}
		
		m_CurrentTab = tab;
	}
}
