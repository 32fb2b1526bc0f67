/*
 * Caches fonts for one scene, keyed by name and size, and loads them on demand. A lookup checks
 * the cache first. On a miss it tries a resource named for the current language, then a shared
 * "ALL" resource. If both fail, it returns the KitLocalisation font at size 30.
 */
namespace HillsOfGloryPSM
{
using System;
using System.Collections.Generic;

public class FontTextManager : IDisposable
{
	private ResourceStringManager m_pManager;
	private Scene m_pScene;
	
	private List<Font> m_vFonts;
	
	public FontTextManager(ResourceStringManager pManager, Scene pScene)
	{
		m_pScene = pScene;
		m_pManager = pManager;
		
		m_vFonts = new List<Font>();
	}
	
	public void Dispose()
	{
	}
	private Font FindFont(string sFontName, int iSize)
	{
		foreach(Font pFont in m_vFonts)
		{
			if(sFontName == pFont.GetName() && iSize == pFont.GetSize())
			{
				return pFont;
			}
		}
		return null;
	}
	
	private void LoadFont(string sFontName, int iSize)
	{
		if(FindFont(sFontName, iSize)==null)
		{
			String sLoadFontName;
			Font pFont;
			// Example: font "Title" in language "EN" needs a resource "TitleENFONT" to exist, then
			// loads from "TitleEN"; a failed load disposes the font and moves on to the shared
			// resource.
			if(new ResourceInfo(sFontName + m_pManager.GetLocalizationName() + "FONT").Exists())
			{
				pFont = new Font(m_pScene, sFontName, iSize);
				if(pFont.LoadFromResourceName(sFontName + m_pManager.GetLocalizationName()))
				{
					m_vFonts.Add(pFont);
					return ;
				}
				pFont.Dispose();
			}
			if(new ResourceInfo(sFontName + "ALLFONT").Exists())
			{
				pFont = new Font(m_pScene, sFontName, iSize);
				if(pFont.LoadFromResourceName(sFontName + "ALL"))
				{
					m_vFonts.Add(pFont);
					return ;
				}
				pFont.Dispose();
			}
		}
	}

	public Font GetFontByName(string sFontName)
	{
		return GetFontByName(sFontName, 30);
	}
	
	public Font GetFontByName(string sFontName, int iFontSize)
	{
		string sCompleteFontName = sFontName;
		
		if (FindFont(sCompleteFontName, iFontSize) == null)
		{
			LoadFont(sCompleteFontName, iFontSize);
		}
		// The cache is searched again because LoadFont does not return the font it added.
		Font pFont = FindFont(sCompleteFontName, iFontSize);
		if (pFont == null)
		{
			// might be crashy
			pFont = GetFontByName("KitLocalisation");
		}
		return (pFont);
	}
}
}
