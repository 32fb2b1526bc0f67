/*
 * Clickable widget that owns a Label child and keeps it in step with itself. Location, size, alpha
 * and scene are forwarded to the label, and the pressed and over flags are mirrored into it. A
 * press inside the bounds sets the pressed flag, and release clears it. The click delegate fires
 * either on press, when trigger-on-click-down is set, or on release inside the bounds while
 * enabled, after a tap sound plays. Draw shows the over colour and the pressed texture while
 * pressed. BuildGeometry makes a padded quad and lays the label out inside its borders.
 */
namespace HillsOfGloryPSM
{
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

public class Button : Widget
{
    private Texture2D m_pTextureNormal;
    private Texture2D m_pTexturePressed;
    
    private Vector4 m_vColor;
    private Vector4 m_vOverColor;
    protected Label m_pLabel;
    /// <summary>
    /// True only between a press that landed on the button and the release; a drag updates it to
    /// follow the pointer.
    /// </summary>
    protected bool m_bIsOver;
    protected bool m_bClicked;
    // this is not really a click but a pressed value
    
    private ClickDelegateHandler m_oClickDelegate;
    
    /// <summary>
    /// When true the delegate fires on press, and OnClickUp plays no sound and fires nothing.
    /// </summary>
    private bool m_bTriggerOnClickDown;
    
    /// <summary>
    /// Label insets: this field holds the left border in X and the bottom border in Y.
    /// </summary>
    private Vector2 m_vLabelBottomLeftBorder;
    /// <summary>
    /// Holds the right border in X and the top border in Y.
    /// </summary>
    private Vector2 m_vLabelTopRightBorder;
    
    private string m_sSoundName;
    
    // this structure can be used by Flash buttons in which the background is larger than the button
    
    private int m_iLeftPadding;
    private int m_iRightPadding;
    private int m_iTopPadding;
    private int m_iBottomPadding;
    
    public override void Dispose()
    {
    	// The label is owned by the button, so it is disposed here before the base widget.
    	m_pLabel.Dispose() ;
        base.Dispose();
    }
    
    public Button()
	{
	  	m_pLabel = new Label();
	  	m_pLabel.SetMode(AlignMode.eAlignModeCenter | AlignMode.eAlignModeVerticalCenter);
	  	m_bClicked = false;
	  	m_bIsOver = false;
	  	m_vOverColor = Vector4.One;
	  	
	  	m_pTextureNormal = null;
	  	m_pTexturePressed =null;
	  	m_bTriggerOnClickDown = false;
	  	
	  	// the sound name is not "" by defult : a tap on a button will be heard
	  	m_sSoundName = "InterfaceTap";
	  	
	  	// if we want a different padding we may use the SetButtonVerticalPadding and SetButtonHorizontalPadding
	  	m_iLeftPadding = 0;
	  	m_iRightPadding = 0;
	  	m_iTopPadding = 0;
	  	m_iBottomPadding = 0;
	}
	
	/// <summary>
	/// Fires the delegate directly, with no bounds check, enabled check or tap sound, then clears
	/// the pressed and over state as a release would.
	/// </summary>
	public void FakeClick()
	{
			m_bClicked = false; 
		  	m_pLabel.SetIsClicked(false) ;
		  	if (m_oClickDelegate != null) 
		  		m_oClickDelegate(this);
		  	
		  	m_bIsOver = false;
			m_pLabel.SetIsOver(false);
	}
	
	public void SetCallback(ClickDelegateHandler oClickDelegate)
	{
		m_oClickDelegate = oClickDelegate;
	}
	
	public void SetTriggerOnClickDown(bool bValue)
	{
		m_bTriggerOnClickDown = bValue;
	}
	
	public void SetTextColor(Vector4 vColor)
    {
    	m_pLabel.SetTextColor(vColor);
    }
    
    public void SetPressedTextColor(Vector4 vColor)
    {
    	m_pLabel.SetPressedTextColor(vColor);
    }
	
	public void SetOverColor(Vector4 vColor)
	{
		m_vOverColor = vColor;
	}
	
	public void SetFormattedText(string sText)
	{
		m_pLabel.SetFormattedText(  sText ) ;
	}
	
	public void SetText(string sText)
	{
		m_pLabel.SetText(  sText ) ;
	}
	
	public void SetFont(string sFontId)
	{
		m_pLabel.SetFont(sFontId) ; 
	}
	
	public void SetFont(string sFontId, int iFontSize)
	{
		m_pLabel.SetFont(sFontId, iFontSize) ; 
	}
	
	public void SetLabelHorizontalBorder(Vector2 vHorizontalBorder)
		// x : left border , y : right Border
	{
		// SetLabelBorderSize takes left, right, top, bottom. Example: (4, 6) sets left 4 and right
		// 6 and keeps the stored top and bottom.
		SetLabelBorderSize(vHorizontalBorder.X, vHorizontalBorder.Y, m_vLabelTopRightBorder.Y, m_vLabelBottomLeftBorder.Y);
	}
	
	public void SetLabelVerticalBorder(Vector2 vVerticalBorder)
		// x : Top border , y : bottom Border
	{
		// Keeps the stored left and right, and sets top from X and bottom from Y.
		SetLabelBorderSize(m_vLabelBottomLeftBorder.X, m_vLabelTopRightBorder.X, vVerticalBorder.X, vVerticalBorder.Y);
	}
  
  	public override void Draw()
  	{
  		// Update color with state
  		if (!m_bClicked)
	        m_pLabel.SetIsClicked(false) ;
	  	
	  	// The stored colour is put back at the end of Draw, so the over colour shows only while
	  	// pressed and never overwrites the configured colour.
	  	Vector4 vPreviousColor = m_BackColor;
	  	if (m_bClicked)
	  	{
	  		m_BackColor = m_vOverColor;	
	  	}
	  	 // The texture is chosen again on every draw, so overrides such as the off state of a
	  	 // subclass take effect at once.
	  	 SwitchBackgroundDependingOfState();
	  	  
  		// Draw abstract button
  		base.Draw();
  		
  		// Draw children : label
  		m_pLabel.Draw();
  		m_BackColor = vPreviousColor;
  	}
  	
  	
	public void MuteButton()
    {
    } 
  
    /// <summary>
    /// A press outside the bounds changes nothing, so a later release cannot fire the delegate
    /// through this button.
    /// </summary>
    protected override void OnClickDown(MouseButtons eMouseButtons, Vector2 vPosition)
    {
    	if (IsMouseOver(vPosition))
    	{
	    	m_bClicked = true;
		    m_pLabel.SetIsClicked(true) ;
		    
		    m_bIsOver = true;
		    m_pLabel.SetIsOver(true) ;
		    if (m_bTriggerOnClickDown)
		    {
				if (m_oClickDelegate != null)
					m_oClickDelegate(this);	
		    }
		}
    }
    
    protected override void OnClickUp(MouseButtons eMouseButtons, Vector2 vPosition)
    {
    	// The pressed flag is cleared wherever the release happens, so sliding off the button and
    	// releasing cancels the click.
    	m_bClicked = false;
	  	m_pLabel.SetIsClicked(false) ;
	  	
	  	if (IsMouseOver(vPosition))
    	{
	  		if (!m_bTriggerOnClickDown)
	  		{
		  		// A disabled button still clears its state on release but plays no sound and fires
		  		// no delegate.
		  		if (IsEnabled())
		  		{
		  			// An empty sound name turns the tap sound off.
		  			if (m_sSoundName != "")
					{
                        AbstractBasicSoundEffect pTapSound = (AbstractBasicSoundEffect)AppMain.application.GetSoundEngine().GetEffectByName(m_sSoundName, SoundType.SOUND_TYPE_EFFECT, this) ;
                        if (pTapSound != null)
						{
							pTapSound.Start() ;
                            // The effect is started and then handed back to the sound engine under
                            // the same owner it was requested with.
                            AppMain.application.GetSoundEngine().ReleaseASoundEffect(pTapSound, this) ;
						}
                    }
		  			
					if (m_oClickDelegate != null)
						m_oClickDelegate(this);	
				}
			}
		}
		
		m_bIsOver = false;
		m_pLabel.SetIsOver(false);
    }
    
    protected override void OnMouseDrag(MouseButtons eMouseButtons, Vector2 vLastMousePosition, Vector2 vNewMousePosition)
    {
        // Hover is recomputed on every drag move, so the over highlight drops when the pointer
        // leaves; the pressed flag stays until release.
        m_bIsOver = IsMouseOver(vNewMousePosition);
		m_pLabel.SetIsOver(m_bIsOver);
    }
    
    public override void SetUIScene(UIScene pUIScene)
    {
    	m_pLabel.SetUIScene(pUIScene);
    	// The label gets the scene before its Init, and the base widget is updated last.
    	m_pLabel.Init();
    	base.SetUIScene(pUIScene);
    }
    
    public void SetNormalTexture(Texture2D pTexture)
    {
    	m_pTextureNormal = pTexture;	
    }
    
    public void SetPressedTexture(Texture2D pTexture)
    {
    	m_pTexturePressed = pTexture;	
    }
    
    public void SetSoundTap(string sName)
    {
		m_sSoundName = sName;
    }
    
    public override void SetLocation(Vector2 vLocation)
    {
    	m_pLabel.SetLocation(vLocation);
    	base.SetLocation(vLocation);
    }
    
    public override void SetSize(Vector2 vSize)
    {
    	m_pLabel.SetSize(vSize);
    	base.SetSize(vSize);
    }
    
    public override void SetAlpha(float fAlpha)
    {
    	m_pLabel.SetAlpha(fAlpha);
    	base.SetAlpha(fAlpha);
    }
    
    public void SetButtonHorizontalPadding(Vector2 vHorizontalPadding)
    {
      	// Floats are truncated to int: (3.7, 2.2) gives left 3 and right 2, and the vertical
      	// padding is kept.
      	SetPadding((int)vHorizontalPadding.X, (int)vHorizontalPadding.Y, m_iTopPadding, m_iBottomPadding);	
    }
	    
    public void SetButtonVerticalPadding(Vector2 vVerticalPadding)
    {
    	SetPadding(m_iLeftPadding, m_iRightPadding, (int)vVerticalPadding.X, (int)vVerticalPadding.Y);
    }
    
    protected virtual void SwitchBackgroundDependingOfState()
    {
    	// this method can be zydrated by future toggle/checkable button that may not be clicked but toggle.
    	if (m_bClicked && m_pTexturePressed != null)
    	{
    		// The pressed texture is used only if one is set; otherwise the normal texture is
    		// used, and with neither the background texture is cleared.
    		SetBackgroundTexture(m_pTexturePressed);
    	}
    	else
    	if (m_pTextureNormal != null)
    	{
    		SetBackgroundTexture(m_pTextureNormal);	
    	}
    	else
    	{
    		SetBackgroundTexture(null);	
    	}
    }
    
    protected override void BuildGeometry()
    {
    	
    	// Lays the label out again from the stored borders so it follows the button's current
    	// location and size.
    	SetLabelBorderSize(m_vLabelBottomLeftBorder.X, m_vLabelTopRightBorder.X, m_vLabelTopRightBorder.Y, m_vLabelBottomLeftBorder.Y);
    	
    	
    	
    	// The previous geometry is disposed before it is replaced.
    	if (m_Geometry != null)
    		m_Geometry.Dispose();
        m_Geometry = new Geometry(ePrimitiveType.ePrimitiveTypeTriangleStrip);
        
        Matrix4 vMat = Matrix4.Identity;
        
        Vector4 vCoord = new Vector4();
        
    
        // Example: size 100x40 with padding of 10 left, 10 right, 5 top and 5 bottom gives corners
        // from (10,5) to (90,35), reached by the steps below.
        vCoord.X = vCoord.X + m_iLeftPadding;
		vCoord.Y = vCoord.Y + m_iBottomPadding;
        // The vertex at the lowest y takes the V value of the bottom-right UV, so V runs opposite
        // to y.
        ushort iTopLeft = m_Geometry.AddVertex(new VertexEntry((vMat * vCoord).Xyz, 
                                        new Vector2(
                                                    m_UVTopLeftCorner.X,
                                                    m_UVBottomRightCorner.Y)));

        vCoord.X = vCoord.X +(GetSize().X - m_iLeftPadding - m_iRightPadding);
		ushort iTopRight = m_Geometry.AddVertex(new VertexEntry((vMat * vCoord).Xyz, 
                                         new Vector2(
                                                     m_UVBottomRightCorner.X,
                                                     m_UVBottomRightCorner.Y )));

        vCoord.Y = vCoord.Y + (GetSize().Y - m_iTopPadding - m_iBottomPadding);
		ushort iBottomRight = m_Geometry.AddVertex(new VertexEntry((vMat * vCoord).Xyz, 
                                         new Vector2(m_UVBottomRightCorner.X, 
                                                     m_UVTopLeftCorner.Y)));

        vCoord.X = vCoord.X -(GetSize().X - m_iLeftPadding - m_iRightPadding);
		ushort iBottomLeft = m_Geometry.AddVertex(new VertexEntry((vMat * vCoord).Xyz, 
                                         new Vector2(m_UVTopLeftCorner.X,
                                                     m_UVTopLeftCorner.Y)));

        // Strip order (90,5), (10,5), (90,35), (10,35) in the example forms two triangles that
        // together cover the quad.
        m_Geometry.AddTriangleStripIndice(iTopRight);
        m_Geometry.AddTriangleStripIndice(iTopLeft);
        m_Geometry.AddTriangleStripIndice(iBottomRight);
        m_Geometry.AddTriangleStripIndice(iBottomLeft);
        
        m_Geometry.UpdatePtr();
    }
    
    private void SetLabelBorderSize(float iLeftBorder, float iRigthBorder, float iTopBorder, float iBottomBorder)
    {
    	m_vLabelBottomLeftBorder =  new Vector2(iLeftBorder, iBottomBorder);
    	m_vLabelTopRightBorder = new Vector2(iRigthBorder, iTopBorder);
    	// Example: size 100x40 with borders of 4 left, 6 right, 2 top and 3 bottom puts the label
    	// at location plus (4,3) with size 90x35.
    	m_pLabel.SetLocation(GetLocation() + m_vLabelBottomLeftBorder);
  		m_pLabel.SetSize(GetSize() - m_vLabelBottomLeftBorder - m_vLabelTopRightBorder);
    }
    
    private void SetPadding(float iLeftPadding, float iRightPadding, float iTopPadding = 0, float iBottomPadding = 0)
    {
        m_iLeftPadding = (int) iLeftPadding;
    	m_iRightPadding = (int) iRightPadding;
    	m_iTopPadding = (int) iTopPadding;
    	m_iBottomPadding = (int) iBottomPadding;
    	Invalidate();
    }

    public delegate void ClickDelegateHandler( Widget pSender );
}
}
