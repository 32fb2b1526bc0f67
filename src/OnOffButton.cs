/*
 * Button with an off state. While off, a press still shows the pressed look. A release then skips
 * the base handling: no tap sound and no normal callback. Instead it calls the off callback if the
 * release is over the button. The background shows the off texture. SetStateOff swaps the label
 * between the off and normal text colour pairs.
 */
namespace HillsOfGloryPSM
{
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

public class OnOffButton : Button
{
    private ButtonClickOffDelegate m_oOffClickDelegate; 
    
	// this callback is called with a click on the button if button is off.
    private bool m_bIsButtonOff; 
	// this member tells if the button is ON or if the button is OFF : During the button OFF time, we don't respond to click.
	
	private Texture2D m_pOffStateTexture;
	private Texture2D m_pOffStatePressedTexture;
	
	private string m_sSoundLockedName;
	
	private Vector4 m_vNormalStatePressedTextColor;
	private Vector4 m_vNormalStateTextColor;
	private Vector4 m_vOffStatePressedTextColor;
	private Vector4 m_vOffStateTextColor;
	
	
	public override void Dispose()
    {
        base.Dispose();
    }
    
    public OnOffButton()
    {
    	m_bIsButtonOff = false;
    	m_sSoundLockedName = "InterfaceLocked";
    }
	
	public void SetOffStateTexture(Texture2D pTexture)
	{
		m_pOffStateTexture = pTexture;
	}
	
	/// <summary>
	/// The four colour fields used here are applied to the label on every call, whether the state
	/// changes or not.
	/// </summary>
	public void SetStateOff(bool bValue)
	{
		m_bIsButtonOff = bValue;
		if (m_bIsButtonOff)
		{
			//! Change the test color
			SetTextColor(m_vOffStateTextColor);
			SetPressedTextColor(m_vOffStatePressedTextColor);
		}
		else
		{
			//! Change the test color
			SetTextColor(m_vNormalStateTextColor);
			SetPressedTextColor(m_vNormalStatePressedTextColor);
		}
	}
	
	public bool IsButtonOff()
	{
		return m_bIsButtonOff;
	}
	
	public void SetOffCallback(ButtonClickOffDelegate oClickDelegate)
	{
		m_oOffClickDelegate = oClickDelegate;
	}
	
	protected override void OnClickDown(MouseButtons eMouseButtons, Vector2 vPosition)
    {
    	// While off, a press inside the bounds only sets the flags, so the normal delegate never
    	// fires even with trigger-on-click-down set.
    	if (m_bIsButtonOff)
    	{
    		if (IsMouseOver(vPosition))
    		{
        		m_bClicked = true;
		        m_pLabel.SetIsClicked(true) ;
			    		    
    			m_bIsOver = true;
				m_pLabel.SetIsOver(true) ;
    		}
    	}
    	else
	    	base.OnClickDown(eMouseButtons, vPosition);
    }

    protected override void OnClickUp(MouseButtons eMouseButtons, Vector2 vPosition)
    {
    	if (m_bIsButtonOff)
    	{
	    	// Press and over flags are cleared before the position test, so any release ends the
	    	// pressed look.
	    	m_bClicked = false;
		  	m_pLabel.SetIsClicked(false) ;
		  	
		  	m_bIsOver = false;
			m_pLabel.SetIsOver(false);
				
	  		if (IsMouseOver(vPosition))
	    		if (m_oOffClickDelegate != null)
				{
					m_oOffClickDelegate(this);
				}
	    }
	   else
		  	base.OnClickUp(eMouseButtons, vPosition);
    }
    
    protected override void SwitchBackgroundDependingOfState()
    {
    	if (m_bIsButtonOff)
    	{
    			// The off texture is shown whether or not the button is pressed; only the label
    			// shows the press.
    			SetBackgroundTexture(m_pOffStateTexture);
    	}
    	else
    	{
    		base.SwitchBackgroundDependingOfState();
    	}
    }

    public delegate void ButtonClickOffDelegate(Widget pSender);
}
}
