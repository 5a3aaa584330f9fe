using UnityEngine;

/// <summary>
/// Controls tabs in the store
/// </summary>
internal class Tab : MonoBehaviour 
{
	public Store.StoreState m_State = Store.StoreState.OnSale;
	public int m_DefaultLocation = 0;
	public UIStateToggleBtn m_Connector = null;
	
	[HideInInspector]
	public UIStateToggleBtn m_ButtonComponent = null;
	
	private float m_StartingZ;
	private FrontButton m_FrontButtonComponent = null;
	
	private void Reset()
	{
		m_State = Store.StoreState.OnSale;
		m_DefaultLocation = 0;
		m_Connector = null;
	}
	
	private void Awake()
	{
		m_StartingZ = transform.localPosition.z;
		m_FrontButtonComponent = GetComponent<FrontButton>();
		m_ButtonComponent = GetComponent<UIStateToggleBtn>();
	}
	
	/// <summary>
	/// Starts the with tab.  needs to override animation so it is instantaneous
	/// </summary>
	public void StartWithTab()
	{
		m_ButtonComponent.SetToggleState(1);
		m_Connector.SetToggleState(1);
		gameObject.transform.localPosition = new Vector3(transform.localPosition.x - 5.0f, 345.0f, transform.localPosition.z);
		Store.StoreInstance.TabClicked(m_State);
		m_FrontButtonComponent.ButtonClicked();
	}
	
	private void TabClicked()
	{
		// On the first store visit only Characters, BuyVotes and OnSale can open. Other tabs are
		// switched back off and the blocked screen is shown.
		if(Store.StoreInstance.m_FirstTimeInStore && m_State != Store.StoreState.Characters &&
			m_State != Store.StoreState.BuyVotes && m_State != Store.StoreState.OnSale)
		{
			m_ButtonComponent.SetToggleState(0);
			m_Connector.SetToggleState(0);
			Store.StoreInstance.m_RightSideBackground.ShowFirstTimeBlockedScreen();
		}
		else
		{
			m_ButtonComponent.SetToggleState(1);
			m_Connector.SetToggleState(1);
			
			// Clicking the tab that is already current only keeps its toggle on. It does not move
			// it again or reload the store contents.
			if(TabManager.Instance.CurrentTab != this)
			{
				// This must run before the tween so the previously current tab is lowered and
				// switched off first.
				TabManager.Instance.SetCurrentTab(this);
				
				iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(transform.localPosition.x - 5.0f, 345.0f, transform.localPosition.z), 
					"time", 0.3f, "easetype", iTween.EaseType.easeOutSine, "islocal", true));
				
				Store.StoreInstance.TabClicked(m_State);
				m_FrontButtonComponent.ButtonClicked();
			}
		}
	}
}
