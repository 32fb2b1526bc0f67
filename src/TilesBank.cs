/*
 * Loads atlases and tile prototypes from an XML resource, then hands out clones of those
 * prototypes, either made on demand or drawn from per-identifier pools. Load must run first: it
 * fills the atlas dictionary and the prototype dictionary keyed by tile Name. Atlases must appear
 * before the tiles that name them, because each tile looks up its atlas as it is read.
 * ReserveTilesByIdentifier fills a pool, AcquireReservedTile pops from it and grows it when empty,
 * and ReleaseReservedTile pushes a tile back using its Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
	public class TilesBank : SceneNode, IDisposable
	{
		/// <summary>
		/// For each identifier, Key records whether pool members are dynamic clones, and Value is
		/// the pool list, used as a stack.
		/// </summary>
		private Dictionary<string, KeyValuePair<bool, List<BaseTile>>> _reservedTiles = null;
		private Dictionary<string, BaseTile> _tiles = null;
		private Dictionary<string, Atlas> _atlasDictionary = null;

		/// <summary>
		/// Number of clones AcquireReservedTile adds when a pool is empty.
		/// </summary>
		private uint _emptyCapacityAdd = 10;
		
		public TilesBank(Scene oScene) : base(oScene)
		{
			_reservedTiles = new Dictionary<string, KeyValuePair<bool, List<BaseTile>>>();
			_tiles = new Dictionary<string, BaseTile>();
			_atlasDictionary = new Dictionary<string, Atlas>();			
		}
		
		/// <summary>
		/// Only prototypes and pooled tiles are disposed here. Tiles that are acquired and not yet
		/// released, and those from CreateTilesByIdentifier, are not held by the bank.
		/// </summary>
		public void Dispose()
		{
			//Release _tiles
			foreach(BaseTile tile in _tiles.Values)
				tile.Dispose();
			//Release _reservedTiles dependencies
			foreach(KeyValuePair<bool, List<BaseTile>> kvp in _reservedTiles.Values)
				foreach(BaseTile tile in kvp.Value)
					tile.Dispose();
			_reservedTiles.Clear();
			//Release _tiles dependencies
			_tiles.Clear();
			//Release _atlasDictionary dependencies
			_atlasDictionary.Clear();
		}
		
		public void ReserveTilesByIdentifier(string tileIdentifier, int nbTiles, bool dynamic)
		{
			// This throws KeyNotFoundException if Load registered no such tile. The Add below
			// throws ArgumentException if a pool already exists, so each identifier can be
			// reserved only once.
			BaseTile tile = _tiles[tileIdentifier];
			
			_reservedTiles.Add(tileIdentifier, new KeyValuePair<bool, List<BaseTile>>(dynamic, new List<BaseTile>(nbTiles)));
			List<BaseTile> reserveList = _reservedTiles[tileIdentifier].Value;
			
			if(dynamic)
				for(uint i = 0; i < nbTiles; i++){
					BaseTile reserveTile = tile.DynamicClone();
					reserveList.Add(reserveTile);
					// ReleaseReservedTile uses this Name as the key to find the pool again.
					reserveTile.Name = tileIdentifier;
				}
			else
				for(uint i = 0; i < nbTiles; i++){
					BaseTile reserveTile = tile.Clone();
					reserveList.Add(reserveTile);
					reserveTile.Name = tileIdentifier;
				}
		}
		
		public BaseTile AcquireReservedTile(string tileIdentifier)
		{
			// KeyValuePair is a struct, but its Value refers to the stored pool list, so the adds
			// and removes below change that pool.
			KeyValuePair<bool, List<BaseTile>> reserveTiles = _reservedTiles[tileIdentifier];

			// For example, an empty pool gets 10 new clones of the kind chosen at reservation, and
			// one is then taken, leaving 9.
			if(reserveTiles.Value.Count == 0)
			{		
				SLogger.Warning(LogCategory.E_CORE, "TilesBank: not enough tiles, reserving " + _emptyCapacityAdd + " more.");
		
				BaseTile tile = _tiles[tileIdentifier];
				if(reserveTiles.Key) // tile dynamic clone
					for(uint i = 0; i < _emptyCapacityAdd; i++)
					{
						BaseTile cloneTile = tile.DynamicClone();
						reserveTiles.Value.Add(cloneTile);
						cloneTile.Name = tileIdentifier;
					}
				else				  // tile clone
					for(uint i = 0; i < _emptyCapacityAdd; i++)
					{
						BaseTile cloneTile = tile.Clone();
						reserveTiles.Value.Add(cloneTile);
						cloneTile.Name = tileIdentifier;
					}
			}
			// Taking from the end avoids shifting the list, and the tile released last is the next
			// one handed out.
			BaseTile tileResult = reserveTiles.Value[reserveTiles.Value.Count - 1];
			reserveTiles.Value.RemoveAt(reserveTiles.Value.Count - 1);
			return tileResult;
		}
				
		public void	ReleaseReservedTile(BaseTile tile)
		{
			// The tile's Name must match a reserved identifier or the lookup throws. Position and
			// Z angle are reset so the next taker gets the tile at the origin, unrotated.
			_reservedTiles[tile.Name].Value.Add(tile);
			tile.Position = Vector3.Zero;
			tile.ZAngle = 0;
		}

		/// <summary>
		/// Returns null for an unknown identifier. The clone is not tracked by the bank.
		/// </summary>
		public	BaseTile	CreateTilesByIdentifier(string tileIdentifier, bool dynamic = false)
		{
			if(_tiles.ContainsKey(tileIdentifier))
			{
				BaseTile	tile = _tiles[tileIdentifier];
				if(dynamic)
					return tile.DynamicClone();
				return tile.Clone();			
			}
			return null;
		}
		
		public void Load(ResourceInfo fileInfo)
		{
			// Invariant culture makes the decimal values parse the same under any device locale.
			System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.InvariantCulture;
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreWhitespace = true;
			using(XmlReader xmlrdr = XmlReader.Create(fileInfo.GetFullPath(), settings))
			{
				// Everything before AtlasElements is skipped. The loop then walks every later node
				// and acts only on Atlas and Tiles start tags.
				xmlrdr.ReadToDescendant("AtlasElements");						
				while(xmlrdr.Read())
				{
					if(xmlrdr.NodeType == XmlNodeType.Element)
					{
						switch(xmlrdr.Name)
						{
							case("Atlas"):
								//Load atlas			
								Atlas atl = new Atlas(GetScene());
								atl.Name = xmlrdr.GetAttribute("Name");
								atl.LoadAtlas(new ResourceInfo(xmlrdr.GetAttribute("FileName")));			
								// Atlases are keyed by Name, so a repeated Name makes Add throw.
								_atlasDictionary.Add(atl.Name, atl);
								break;
							case("Tiles"):
								//Load all attribute into a dictionnary			
								Dictionary<string, string> attributes = new Dictionary<string, string>();
								while(xmlrdr.MoveToNextAttribute())
								{
									attributes.Add(xmlrdr.Name, xmlrdr.Value);
								}
								xmlrdr.MoveToElement();
								//Create tile from the loaded attributes
								Atlas atlas = null;
								BaseTile tile= null;
								//get the atlas linked to this tile
								_atlasDictionary.TryGetValue(attributes["AtlasIdentifier"], out atlas);
								//is it a simple tile ?
								int anim = 0;
								// A missing Animated attribute, or a value of 0 or less, makes the
								// tile static.
								if(attributes.ContainsKey("Animated"))
									anim = int.Parse(attributes["Animated"]);
								if(anim > 0)
								{
										//animated tile
										StaticAnimatedTile anim_tile = new StaticAnimatedTile(new Vector2(int.Parse(attributes["SizeX"]), int.Parse(attributes["SizeY"])));
										anim_tile.BottomLeftOffset = new Vector2(int.Parse(attributes["BottomLeftX"]), int.Parse(attributes["BottomLeftY"]));
										anim_tile.Atlas = atlas;
										int defaultFramerate = int.Parse(attributes["FrameRate"]);
										string defaultAnimation = attributes["DefaultAnimation"];
										anim_tile.SetDefaultAnimation(defaultAnimation);
										anim_tile.SetDefaultFramerate(defaultFramerate);
										// ouverture d'un flux subreader sur l'élément courant
										XmlReader subreader = xmlrdr.ReadSubtree();
										// This first Read puts the subtree reader on the Tiles
										// element itself, so the loop below sees only its
										// children.
										subreader.Read(); 
										// lecture du contenu du subtree (= tilesentry)
										while(subreader.Read())
										{		
											if(subreader.NodeType == XmlNodeType.Element)
											{
												switch(subreader.Name)
												{
												case("AnimationData"):
													Dictionary<string, string> animData = new Dictionary<string, string>();
													while(subreader.MoveToNextAttribute())
													{
														animData.Add(subreader.Name, subreader.Value);
													}
													subreader.MoveToElement();
													AnimationData animationData = new AnimationData();
													// FrameRate and Speed are parsed only when present,
													// while Random and Looping are turned on by their
													// presence alone, whatever their value.
													if(animData.ContainsKey("FrameRate"))
													{
														animationData.SetFramerate(float.Parse(animData["FrameRate"], System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
													}
													if(animData.ContainsKey("Speed"))
													{
														animationData.Speed = float.Parse(animData["Speed"], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
													}
													if(animData.ContainsKey("Random"))
													{
														animationData.SetRandomize(true);
													}
													if(animData.ContainsKey("Looping"))
													{
														animationData.Looping = true;
													}
													// The framerate is cast to int here, so 12.9 becomes
													// 12.
													anim_tile.AddAnimationData(animData["AnimationName"], (int)animationData.GetFramerate(), animationData.GetSpeed(), animationData.IsRandomized, animationData.Looping);
													break;
												case("TilesEntry"):
													//Load all attribute into a dictionnary					
													Vector2 uv = Vector2.Zero;
													Vector2 s = Vector2.Zero;		
													Vector2 uvs = Vector2.Zero;
													Vector2 os = Vector2.Zero;		
													Dictionary<string, string> e_attributes = new Dictionary<string, string>();
													while(subreader.MoveToNextAttribute())
													{
														e_attributes.Add(subreader.Name, subreader.Value);
													}
													subreader.MoveToElement();
													os = Vector2.Zero;
													// Missing attributes leave their component at zero,
													// and any non-zero FlipX integer sets XFlip.
													if(e_attributes.ContainsKey("UVX"))
														uv.X = float.Parse(e_attributes["UVX"], provider);
													if(e_attributes.ContainsKey("UVY"))
														uv.Y = float.Parse(e_attributes["UVY"], provider);
													if(e_attributes.ContainsKey("SizeX"))
														s.X = float.Parse(e_attributes["SizeX"], provider);
													if(e_attributes.ContainsKey("SizeY"))
														s.Y = float.Parse(e_attributes["SizeY"], provider);
													if(e_attributes.ContainsKey("UVSizeX"))
														uvs.X = float.Parse(e_attributes["UVSizeX"], provider);
													if(e_attributes.ContainsKey("UVSizeY"))
														uvs.Y = float.Parse(e_attributes["UVSizeY"], provider);
													if(e_attributes.ContainsKey("OffsetX"))
														os.X = float.Parse(e_attributes["OffsetX"], provider);
													if(e_attributes.ContainsKey("OffsetY"))
														os.Y = float.Parse(e_attributes["OffsetY"], provider);
													int flipX = 0;
													if(e_attributes.ContainsKey("FlipX"))
														flipX = int.Parse(e_attributes["FlipX"]);	
													TilesEntry entry = new TilesEntry(uv, uvs, s, os);
													entry.XFlip = (flipX == 0 ? false : true);
														
													// Frames are appended in document order to the
													// animation named by AnimationName, which every
													// TilesEntry here must have.
													anim_tile.AppendFrame(e_attributes["AnimationName"] , entry );

													break;
												}
											}
										}
										// Closing the subtree reader leaves the outer reader on
										// this Tiles element's end, so the outer loop goes on at
										// the next sibling and never sees these children.
										subreader.Close();
																			
										tile = anim_tile;
										// An empty DefaultAnimation skips playback, though it was
										// already passed to SetDefaultAnimation above.
										if(defaultAnimation != "")
											anim_tile.PlayAnimation(defaultAnimation, null);							
								}
								else				
								{
										XmlReader subreader = xmlrdr.ReadSubtree();
										// A static tile reads only the attributes of its first
										// TilesEntry, and any later entries are not read.
										subreader.ReadToDescendant("TilesEntry");
										Dictionary<string, string> tileEntryAttributes = new Dictionary<string, string>();
										while(subreader.MoveToNextAttribute())
										{
											tileEntryAttributes.Add(subreader.Name, subreader.Value);
										}
										subreader.Close();
										Vector2 uv_t = new Vector2();
										Vector2 s_t = new Vector2();
										Vector2 uvs_t = new Vector2();
										Vector2 os_t = new Vector2();
										if(tileEntryAttributes.ContainsKey("UVX"))
											uv_t.X = float.Parse(tileEntryAttributes["UVX"], provider);
										if(tileEntryAttributes.ContainsKey("UVY"))
											uv_t.Y = float.Parse(tileEntryAttributes["UVY"], provider);
										if(tileEntryAttributes.ContainsKey("SizeX"))
											s_t.X = float.Parse(tileEntryAttributes["SizeX"], provider);
										if(tileEntryAttributes.ContainsKey("SizeY"))
											s_t.Y = float.Parse(tileEntryAttributes["SizeY"], provider);
										if(tileEntryAttributes.ContainsKey("UVSizeX"))
											uvs_t.X = float.Parse(tileEntryAttributes["UVSizeX"], provider);
										if(tileEntryAttributes.ContainsKey("UVSizeY"))
											uvs_t.Y = float.Parse(tileEntryAttributes["UVSizeY"], provider);
										if(tileEntryAttributes.ContainsKey("OffsetX"))
											os_t.X = float.Parse(tileEntryAttributes["OffsetX"], provider);
										if(tileEntryAttributes.ContainsKey("OffsetY"))
											os_t.Y = float.Parse(tileEntryAttributes["OffsetY"], provider);
										int flipX = 0;
										if(tileEntryAttributes.ContainsKey("FlipX"))
											flipX = int.Parse(tileEntryAttributes["FlipX"]);	
										TilesEntry t_entry = new TilesEntry(uv_t, uvs_t, s_t, os_t);
										t_entry.XFlip = (flipX == 0 ? false : true);
										// Tile size and bottom-left offset use int.Parse without
										// the provider, so these attributes must be whole numbers,
										// unlike the float entry values.
										tile = new StaticTile(new Vector2(int.Parse(attributes["SizeX"]), int.Parse(attributes["SizeY"])), t_entry );
										tile.BottomLeftOffset = new Vector2(int.Parse(attributes["BottomLeftX"]), int.Parse(attributes["BottomLeftY"]));
										tile.Atlas = atlas;
										tile.Invalidate();
								}
								
								if(tile != null)
								{
									// Every Tiles element needs ZRotationCenterX, ZRotationCenterY
									// and Name, or a KeyNotFoundException is thrown.
									tile.ZRotationPivot = new Vector2(float.Parse(attributes["ZRotationCenterX"], provider), float.Parse(attributes["ZRotationCenterY"], provider));
									tile.Name = attributes["Name"];
									// When two Tiles elements share a Name, the first one read is
									// kept and later ones are not registered.
									if(!_tiles.ContainsKey(tile.Name))
										_tiles.Add(tile.Name, tile);
								}
								break;
						}
					}
				}
				xmlrdr.Close();
			}
		}
	}
}
