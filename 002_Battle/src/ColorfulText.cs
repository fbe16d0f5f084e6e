/*
 * Lays out rich text made of plain runs, NGUI colour codes, shadowed or outlined runs, atlas
 * sprites and textures inside a fixed-width area under an NGUI parent. addText parses the markup
 * through spliColorText into parallel per-piece records (content, position info, draw type) and
 * per-line records (image flag with line height, and line width), wrapping when the next character
 * would pass the panel width. CreateContentObj must run afterwards. It adds the UIPanel, turns
 * each piece's width into an x position for the chosen anchor, can add a vertical scroll view, and
 * creates one label, texture or sprite per piece. Clear destroys everything built under the root.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class ColorfulText
{

	static string TAG = "ColorfulText";
	/// <summary>
	/// Loaded once when the class is first used; every label shares this bitmap font.
	/// </summary>
	static UIFont font = (Sdk.Tools.Load ("UI/Fonts/DroidSans_1x4y") as GameObject).GetComponent<UIFont>();	
	/// <summary>
	/// Default atlas for sprite paths that do not start with "UI", and for the scroll bar sprites.
	/// The constructor also caches it under its load path, so UI-prefixed paths into this atlas
	/// reuse it.
	/// </summary>
	static UIAtlas altas = (Sdk.Tools.Load("UI/Atlas-GUI/Atlas-UI-Parts") as GameObject).GetComponent<UIAtlas>();

	/// <summary>
	/// One Text_TYPE value per piece, in the same order as newTexts and newTextInfoVc.
	/// </summary>
	private byte[] drawType = null;
	/// <summary>
	/// One entry per laid-out line: [1 or 2, line height]. A value of 2 marks a line holding a
	/// texture, sprite or animation, so CreateContentObj centres the text on that line vertically.
	/// </summary>
	private float[][] haveImg = null;
	/// <summary>
	/// Summed piece widths per line, indexed like haveImg; the centre and right anchors use it to
	/// place a line's first piece.
	/// </summary>
	private float[] lineWidth = null;
	
	public const byte LEFT_ANCHOR = 0;
	public const byte RIGHT_ANCHOR = 1;
	public const byte HCENTER_ANCHOR = 2;

	/// <summary>
	/// Per piece: the label text, or the asset path for textures and sprites.
	/// </summary>
	private List<string> newTexts = new List<string> ();
	/// <summary>
	/// Per piece: [line index, width, y offset, then optional colour and effect numbers].
	/// CreateContentObj overwrites index 1 with the piece's x position and shifts index 2.
	/// </summary>
	private List<float[]> newTextInfoVc = new List<float[]> ();
	/// <summary>
	/// Per-piece label scale captured when addText ran, so separate calls can use different font
	/// sizes.
	/// </summary>
	private List<float> pieceScale = new List<float> ();
	private GameObject obj_root = null;
	private GameObject obj_ColorfulText = null;
	private UIPanel mainPanel = null;
	private GameObject obj_parent = null;
	private UIAtlas[] atlasArr = null;
	private string[] atlasName = null;
	private float x_center = 0;
	private float y_center = 0;	
	private float width_panel = 0;
	private float heigh_panel = 0;	
	private byte anchorType = LEFT_ANCHOR;
	private int maxDepth;
	/// <summary>
	/// A value of 1 adds a clipped, vertically scrolling view in CreateContentObj; with any other
	/// value the panel gets no clipping setup.
	/// </summary>
	private byte DrawType = 0;
	/// <summary>
	/// Size that labels are rendered at; the requested size is reached by scaling.
	/// </summary>
	private int _fontSize = 20;
	/// <summary>
	/// Ratio of the requested font size to _fontSize, set by addText, e.g. 14 / 20 = 0.7. Text
	/// piece widths are measured at this scale.
	/// </summary>
	private float ScaleSize = 0.7f;

	private float label_maxWidth = 440;
	/// <summary>
	/// Padding added after each texture or sprite; y_space is added to a texture's height when it
	/// sets the line height.
	/// </summary>
	private int x_space = 3;
	private int y_space = 5;

	/// <summary>
	/// Sum of every line height recorded so far, across addText calls. spliColorText seeds its
	/// running offset from it, and CreateContentObj subtracts half of it from every piece's y to
	/// centre the block on the root.
	/// </summary>
	private float totalHeight = 0;

	/// <summary>
	/// Piece kinds. The numeric values are what drawType stores and what CreateContentObj
	/// dispatches on; animation pieces are built during parsing and never reach drawType.
	/// </summary>
	public enum Text_TYPE
	{
		_Text_Type_Word = 0,
		_Text_Type_Texture = 1,
		_Text_Type_Sprite = 2,
		_Text_Type_OutColor_Word = 3,
		_Text_Type_ShadowColor_Word = 4,
		_Text_Type_Ani = 5,
	}

	/// <summary>
	/// Creates obj_root under the parent and an obj_ColorfulText child that later holds the panel
	/// and pieces; both the wrap width and the label width come from width. Nothing is drawn until
	/// addText and then CreateContentObj are called.
	/// </summary>
	public ColorfulText (GameObject parent, int width, int height, float x_position = 0, float y_position = 0, byte ancorType =HCENTER_ANCHOR, byte drawType = 0)
	{		
		x_center = x_position;
		y_center = y_position;
		width_panel = width;
		heigh_panel = height;
		label_maxWidth = width_panel;
		obj_parent = parent;
		anchorType = ancorType;
		DrawType = drawType;

		obj_root = NGUITools.AddChild (obj_parent);
		obj_root.name = "Obj_ColorfulText";
		obj_ColorfulText = NGUITools.AddChild (obj_root);
		obj_ColorfulText.name = "ColorfulText";

		// Seeds the atlas cache with the default atlas so atlasArr and atlasName stay
		// index-aligned from the start.
		atlasArr = AddToAtlasArr (atlasArr, altas);
		atlasName = Sdk.Tools.addToStrArr (atlasName, "UI/Atlas-GUI/Atlas-UI-Parts");
	}

	//设置y位置
	public void SetPositionY(int y_position)
	{
		// Only read by CreateContentObj, so a change after that call does not move the placed
		// root.
		y_center = y_position;
	}

	/// <summary>
	/// Parses one addText string into pieces. It first splits on CRLF and on splitStr, and each
	/// resulting part becomes its own line, carrying still-open outline/shadow tags and colour
	/// codes into the next part. It then walks every character, emits a piece at each tag boundary
	/// or wrap, and records one haveImg and lineWidth entry per finished line.
	/// </summary>
	private void spliColorText (string srcColorText, string splitStr)
	{
		string[] srcTextArr = Sdk.Tools.splitStr (srcColorText, "\r\n", false);
		
		// A null split result leaves the layout unchanged.
		if (srcTextArr == null) {
			return;
		}
		
		string splitOutColor = splitStr;
		string[] splitColorArr = null;
		
		// A separator equal to CRLF would split nothing further, so only other separators take
		// this path.
		if (splitOutColor != null && !splitOutColor.Equals(string.Empty) && !splitOutColor.Equals("\r\n")) {

			var ssList = new List<string>();
			for (int j = 0; j < srcTextArr.Length; j++) {			
				var ss = Sdk.Tools.splitStr (srcTextArr[j], splitOutColor, false);

				bool isNoOutColor = true;
				bool isNoShaColor = true;
				StringBuilder sb_outc = new StringBuilder(string.Empty);
				StringBuilder sb_shaC = new StringBuilder(string.Empty);
				for (int k = 0; ss != null && k < ss.Length; k++) {

					bool flag = false;

					// An outline or shadow tag left open by the previous part is reopened here. If
					// the part starts with a <spr>...</> or <tex>...</> block, the tag goes after
					// that block's first closing tag so the image piece stays intact.
					if (! isNoOutColor) {
						if (ss[k].StartsWith ("<spr>") || ss[k].StartsWith("<tex>")) {
							var infIndex = ss[k].IndexOf("</>");
							ss[k] = ss[k].Insert(infIndex+3, sb_outc.ToString ());
						} else {
							ss [k] = sb_outc.ToString () + ss [k];
						}			
					}
					// Collects tag text from each '<' through its '>' into sb_outc. A '</>' marks
					// the tag closed and empties the buffer before the closing tag's own
					// characters are collected.
					for (int i = 0; i < ss[k].Length; i++) {
						var c = ss [k] [i];
						if (c == '<') {
							if (ss [k] [i + 1] == '/' && ss [k] [i + 2] == '>') {
								isNoOutColor = true;			
								sb_outc.Remove (0, sb_outc.Length);	
							} else {
								isNoOutColor = false;
							}
							flag = true;
						} else if (c == '>') {
							flag = false;
							sb_outc.Append (c);
						}
				
						if (flag) {
							sb_outc.Append (c);
						}

					}

					// An open outline or shadow tag is closed at the end of this part, so each
					// part is self-contained for the main parse; any other unfinished tag text is
					// dropped.
					if (! isNoOutColor && (sb_outc.ToString ().Contains ("outline") || sb_outc.ToString ().Contains ("shadow"))) {
						ss[k] = ss[k] + "</>";
					} else {
						sb_outc.Remove (0, sb_outc.Length);
					}
					flag = false;

					// Same carry-over for an NGUI colour code such as [ff0000] that was not ended
					// by [-].
					if (! isNoShaColor) {
						if (ss[k].StartsWith ("<spr>") || ss[k].StartsWith("<tex>")) {
							var infIndex = ss[k].IndexOf("</>");
							ss[k] = ss[k].Insert(infIndex+3, sb_shaC.ToString ());
						} else {
							ss [k] = sb_shaC.ToString () + ss [k];
						}
					}
					for (int i = 0; i < ss[k].Length; i++) {
						var c = ss [k] [i];
						if (c == '[') {
							if (ss [k] [i + 1] == '-' && ss [k] [i + 2] == ']') {
								isNoShaColor = true;
								sb_shaC.Remove (0, sb_shaC.Length);
							} else {
								isNoShaColor = false;
							}
							flag = true;
						} else if (c == ']') {
							flag = false;
							// A code starting with [0x ends the carry and is not repeated in the
							// next part.
							if (sb_shaC.ToString ().StartsWith ("[0x")) {
								isNoShaColor = true;
								sb_shaC.Remove (0, sb_shaC.Length);
							} else {
								sb_shaC.Append (c);
							}
						}
					
						if (flag) {
							sb_shaC.Append (c);
						}
					}
					ssList.Add (ss [k]);
				}
			}
			
			if (ssList != null && ssList.Count>0) {
				splitColorArr = new string[ssList.Count];
				ssList.CopyTo (splitColorArr);
			}
		} else {
			splitColorArr = srcTextArr;
		}	
			
		// type
		Text_TYPE type = Text_TYPE._Text_Type_Word;
		// height of the current line
		float width = 0;
		// vertical offset of the current line
		float height = -totalHeight;
		// Line index of the first line this call produces. Lines from earlier calls are already in
		// haveImg, and each wrap adds one entry and one count, so j + haveImageCount indexes the
		// matching haveImg and lineWidth entries.
		int haveImageCount = 0;

		if (haveImg != null && haveImg.Length > 0) {
			haveImageCount += haveImg.Length;
		}
		
		// a buffer string
		StringBuilder sb_yanSe = new StringBuilder(string.Empty);
		// Colour state for wrapping: sb_yanSe holds the currently open code so a wrapped
		// continuation can start with it again.
		bool flag_yanSe = false;
		bool flag_isNoShaColor = true;
		
		//colorize the pieces and calc. the size
		for (int j =0; (splitColorArr != null) && j<splitColorArr.Length; j++) {
			float haveImgColorRectWidht = 0;
			float haveImgColorRectHeight = 0;
			float totalRectWidth = 0;
			// Becomes 2 once the line gets a texture, sprite or animation; wraps reset it to 1.
			int drawDepth = 1;

			// Advances by the previous line's height; width then restarts at the base font size
			// and grows for taller images.
			height += width;
			width = _fontSize;
			//the original string
			var src = splitColorArr[j];
			// a buffer string
			var sb = new StringBuilder(string.Empty);
			string[] shadowString = null;
			bool iisOutColor = false;
			bool iisShadowColor = false;
			bool isMixed = false;

			// && binds tighter than ||, so this holds for any line containing outline, and for a
			// line containing shadow only when the panel is narrower than 60. While it is set, the
			// plain-text wrap check below is skipped until the next closing tag.
			if (src.Contains("outline") || src.Contains("shadow") && width_panel < 60) {
				isMixed = true;
			}
			for (int k = 0; k < src.Length; k++) {	
				var c = src[k];
				// The '<' itself is never stored. sb receives the tag name, its '>' and the
				// content, e.g. "spr>icon", until the closing </>.
				if (c == '<') {
					if (src[k + 1] == '/' && src[k + 2] == '>') {
						// Splits sb at the first '>': the tag text goes to ss and sb keeps only
						// the content, so "shadow,255,255,255,0,0,0>Hi" gives ss
						// "shadow,255,255,255,0,0,0" and sb "Hi".
						string ss = string.Empty;
						for(int i =0; i<sb.Length; i++)
						{
							if(sb[i] == '>')
							{
								sb.Remove(0,i+1);
								break;
							}
							else
							{
								ss =ss+sb[i];
							}
						}
						// The tag's ending selects an image kind (spr, tex, ani) and its start
						// selects an effect. For any other tag the type stays word, no piece is
						// added, and its content is discarded at the reset below.
						type = Text_TYPE._Text_Type_Word;
						if(ss.EndsWith("spr"))
						{
							type = Text_TYPE._Text_Type_Sprite;
						}
						else if(ss.EndsWith("tex"))
						{
							type = Text_TYPE._Text_Type_Texture;
						}
						else if(ss.EndsWith("ani"))
						{
							type = Text_TYPE._Text_Type_Ani;
						}
						else if(ss.StartsWith("shadow"))
						{
							type = Text_TYPE._Text_Type_ShadowColor_Word;
						}
						else if(ss.StartsWith("outline"))
						{
							type = Text_TYPE._Text_Type_OutColor_Word;
						}
						if(type == Text_TYPE._Text_Type_Texture)
						{
							//图片:tex
							var tex = Sdk.Tools.Load(sb.ToString(), typeof(Texture)) as Texture;
							// Texture pieces raise the line height to the texture height plus
							// y_space, and store a y at the middle of that line to suit
							// CreateTexture's Left pivot. For example, a 35-high texture gives a
							// line height of 40, so y = offset + 40/2 - 20*0.7/2 - 1 = offset +
							// 12.
							if(width < tex.height)
							{
								width = tex.height+y_space;
							}
							haveImgColorRectWidht = tex.width+x_space;
							haveImgColorRectHeight = height;
							float[] textInfo = {j + haveImageCount, haveImgColorRectWidht, haveImgColorRectHeight+width/2-_fontSize*ScaleSize/2-1f};
							newTextInfoVc.Add(textInfo);
							totalRectWidth += haveImgColorRectWidht;
							drawType = Sdk.Tools.addToByteArr(drawType,(byte)1);
							drawDepth = 2;
						}
						else if(type == Text_TYPE._Text_Type_Sprite)
						{
							//UI图集:spr
							GameObject go = new GameObject();
							// A throwaway sprite is built only to read its pixel-perfect size, and
							// it is destroyed once the size is taken.
							UISprite sprite = go.AddComponent("UISprite") as UISprite;						
							string spriteStr = sb.ToString();
							// A path starting with UI names an atlas and a sprite: everything
							// before the last '/' is the atlas path. For example,
							// "UI/Atlas-GUI/Atlas-UI-Parts/icon" finds that atlas in the cache and
							// uses sprite "icon". Atlases are cached by path in atlasName/atlasArr
							// and loaded only on first use.
							if(spriteStr.StartsWith("UI"))
							{
								string atlasPath = string.Empty;
								int index = spriteStr.LastIndexOf ('/');
								if (index >= 0) {
									atlasPath = spriteStr.Substring (0, index);	
									spriteStr = spriteStr.Substring(index+1,spriteStr.Length-(index+1));
									bool isContains=false;
									for(int i= 0; atlasName != null && i<atlasName.Length; i++)
									{
										if(atlasName[i].Equals(atlasPath))
										{
											sprite.atlas = atlasArr[i];
											isContains = true;
											break;
										}
									}

									if(! isContains)
									{
										UIAtlas atlas = (Sdk.Tools.Load(atlasPath) as GameObject).GetComponent<UIAtlas>();
										if (atlas) {
											atlasArr = AddToAtlasArr (atlasArr, atlas);
											atlasName = Sdk.Tools.addToStrArr(atlasName, atlasPath);
											sprite.atlas = atlas;
										}
									}
								}
							}
							else
							{
								sprite.atlas = altas;
							}
							sprite.spriteName = spriteStr;
							sprite.MakePixelPerfect ();

							if (! sprite) {
								sprite.height = 32;
							}
							// Sprites set the line height to their own height, with no extra
							// spacing.
							if(width < sprite.height)
							{
								width = sprite.height;
							}
							haveImgColorRectWidht = sprite.width+x_space;
							haveImgColorRectHeight = height;
							float[] textInfo = {j + haveImageCount, haveImgColorRectWidht, haveImgColorRectHeight+2f};
							newTextInfoVc.Add(textInfo);
							totalRectWidth += haveImgColorRectWidht;
							drawType = Sdk.Tools.addToByteArr(drawType,(byte)2);
							
							GameObject.Destroy(go);
							drawDepth = 2;
						}
						else if(type == Text_TYPE._Text_Type_Ani)
						{
							//动态图片
							UIAtlas altas = null;
							// Animation pieces are created immediately under obj_ColorfulText
							// rather than in CreateContentObj, and add no piece entry or width to
							// the line. The local altas here is null and hides the static field.
							UISprite sprite_Ani = NGUITools.AddSprite(obj_root, altas, string.Empty);
							UISpriteAnimation spriteAni = sprite_Ani.gameObject.AddComponent("UISpriteAnimation") as UISpriteAnimation;
							spriteAni.namePrefix = "0";
							sprite_Ani.transform.parent = obj_ColorfulText.transform;
							sprite_Ani.transform.localPosition = Sdk.Tools.GetVector3(0, 0, -2);
							
							drawDepth = 2;
						}
						else if(type == Text_TYPE._Text_Type_OutColor_Word ||type == Text_TYPE._Text_Type_ShadowColor_Word)
						{
							// The tag's comma fields after the name become textInfo[3..].
							// CreateLabel reads [3..5] as text RGB, [6..8] as effect RGB and
							// [9..10] as the shadow offset, with colours in 0..255.
							string[] posStrs = Sdk.Tools.splitStr(ss, ",", false);
							float hahaWidth = BagUI.GetStrWidth(sb.ToString(),ScaleSize);
							haveImgColorRectWidht = hahaWidth;
							haveImgColorRectHeight = height;
							float[] textInfo = {j + haveImageCount, haveImgColorRectWidht, haveImgColorRectHeight+2f};
							for(int m = 1; m<posStrs.Length; m++)
							{
								textInfo = Sdk.Tools.addToFloatArr(textInfo, Sdk.Tools.str2float(posStrs[m]));							
							}
							newTextInfoVc.Add(textInfo);
							totalRectWidth += haveImgColorRectWidht;
							drawType = Sdk.Tools.addToByteArr(drawType,(byte)type);
						}

						if(type == Text_TYPE._Text_Type_OutColor_Word || type == Text_TYPE._Text_Type_ShadowColor_Word)
						{
							newTexts.Add(sb.ToString());
						}
						else if(type == Text_TYPE._Text_Type_Texture || type == Text_TYPE._Text_Type_Sprite)
						{
							newTexts.Add(sb.ToString());
						}
						// Empties the content and steps past "/>"; the effect flags end together
						// with the tag.
						sb.Remove(0,sb.Length);
						k = k+2;
						
						iisOutColor = false;
						iisShadowColor = false;
						isMixed = false;
						shadowString = null;
					} else {
						//1,添加最前面未设置样式的字符串, 使用type
						if(sb != null && sb.Length > 0)
						{
							float hahaWidth = BagUI.GetStrWidth(sb.ToString(),ScaleSize);
							haveImgColorRectWidht = hahaWidth;
							haveImgColorRectHeight = height;
							float[] textInfo = {j + haveImageCount, haveImgColorRectWidht, haveImgColorRectHeight+2f};
							newTextInfoVc.Add(textInfo);
							totalRectWidth += haveImgColorRectWidht;
							drawType = Sdk.Tools.addToByteArr(drawType,(byte)Text_TYPE._Text_Type_Word);
							
							
							newTexts.Add(sb.ToString());
							sb.Remove(0,sb.Length);

							// Wraps if the next character, measured at scale 1, would push the
							// line past width_panel; the tag that follows then starts on the new
							// line.
							float remainder = 0;
							if(k+1 < src.Length)
							{
								remainder = BagUI.GetStrWidth(src[k+1].ToString(),1);
							}
							
							if(totalRectWidth + remainder > width_panel)
							{
								haveImageCount ++;
								height += width;
								drawDepth = 1;
						
								haveImg = Sdk.Tools.addToFloatArr2( haveImg, new float[] { drawDepth, width } );
								lineWidth = Sdk.Tools.addToFloatArr (lineWidth, totalRectWidth);
								totalRectWidth = 0;
								totalHeight += width;
							}
						}
					}

				} else {
				
				
					// On the '>' of an opening shadow or outline tag, its comma fields are kept so
					// text inside the run can be split into effect pieces when it wraps.
					if (c == '>') {
						if(sb.ToString().StartsWith("shadow"))
						{
							iisShadowColor = true;
							shadowString = Sdk.Tools.splitStr(sb.ToString(), ",", false);
						}
						else if(sb.ToString().StartsWith("outline"))
						{
							iisOutColor = true;
							shadowString = Sdk.Tools.splitStr(sb.ToString(), ",", false);
						}
					} 
					// Inside an effect run, only the text after '>' is measured, at scale 1. If it
					// plus the next character exceeds width_panel, that text becomes an effect
					// piece, sb is reset to the tag text so the continuation keeps the same
					// effect, and a new line starts.
					bool isEffectText = (iisOutColor || iisShadowColor) && shadowString != null;
					if(isEffectText)
					{
						if(sb != null && sb.Length > 0)
						{

							float haaWidth = 0;
							if(sb.ToString().Contains(">"))
							{
								var s2 = Sdk.Tools.splitStr(sb.ToString(), ">", false);

								if(s2.Length>1)
								{
									haaWidth = BagUI.GetStrWidth(s2[1],1);
								}
							}
							else if(!sb.ToString().Contains("shadow") && !sb.ToString().Contains("outline"))
							{
								haaWidth = BagUI.GetStrWidth(sb.ToString(),1);
							}

							
							float remainder = 0;
							if(k+1 < src.Length)
							{
								remainder = BagUI.GetStrWidth(src[k+1].ToString(),1);
							}

							if(haaWidth+remainder > width_panel)
							{
								if(sb.ToString().Contains(">"))
								{
									var s2 = Sdk.Tools.splitStr(sb.ToString(), ">", false);

									if(s2.Length>1)
									{
										newTexts.Add(s2[1]);
										haaWidth = BagUI.GetStrWidth(s2[1],ScaleSize);
									}
								}
								else
								{
									newTexts.Add(sb.ToString());
									haaWidth =BagUI.GetStrWidth(sb.ToString(),ScaleSize);
								}
								
								haveImgColorRectWidht = haaWidth;
								haveImgColorRectHeight = height;
								float[] textInfo = {j + haveImageCount, haveImgColorRectWidht, haveImgColorRectHeight+2f};
								for(int m = 1; shadowString != null && m<shadowString.Length; m++)
								{
									textInfo = Sdk.Tools.addToFloatArr(textInfo, Sdk.Tools.str2float(shadowString[m]));							
								}
								newTextInfoVc.Add(textInfo);
								// drawType stores 4 for shadow and 3 for outline, the Text_TYPE
								// values.
								if(iisShadowColor)
								{
									drawType = Sdk.Tools.addToByteArr(drawType,4);
								}
								else if(iisOutColor)
								{
									drawType = Sdk.Tools.addToByteArr(drawType,3);
								}
								totalRectWidth += haveImgColorRectWidht;
								sb.Remove(0,sb.Length);
								for(int m = 0; shadowString != null && m<shadowString.Length; m++)
								{
									sb.Append(shadowString[m]+",");
								}
								sb.Append(">");
								
								haveImageCount ++;

							
								height += width;
								haveImgColorRectWidht = 0;
								haveImgColorRectHeight = 0;
								drawDepth = 1;
						
								haveImg = Sdk.Tools.addToFloatArr2( haveImg, new float[] { drawDepth, width } );
								lineWidth = Sdk.Tools.addToFloatArr (lineWidth, totalRectWidth);
								totalRectWidth = 0;
								
								
								totalHeight += width;
							}
						}
					}
					// Plain-text wrap. When the line so far, this run and the next character, all
					// at scale 1, would pass width_panel, the run becomes a word piece and a new
					// line begins.
					if(! isEffectText && ! isMixed)
					{
						if(sb != null && sb.Length > 0)
						{
							if (! sb.ToString ().Contains ("shadow") && !sb.ToString().Contains("outline")) {
								float haaWidth = BagUI.GetStrWidth (sb.ToString (), 1);

								float remainder = 0;
								if (k + 1 < src.Length) {
									remainder = BagUI.GetStrWidth (src [k + 1].ToString (), 1);
								}

								if (totalRectWidth + haaWidth + remainder > width_panel) {
									haaWidth = BagUI.GetStrWidth (sb.ToString (), ScaleSize);

									haveImgColorRectWidht = haaWidth;
									haveImgColorRectHeight = height;
									float[] textInfo = { j + haveImageCount, haveImgColorRectWidht, haveImgColorRectHeight + 2f };
									newTextInfoVc.Add (textInfo);
									totalRectWidth += haveImgColorRectWidht;

									drawType = Sdk.Tools.addToByteArr (drawType, (byte)Text_TYPE._Text_Type_Word);
									newTexts.Add (sb.ToString ());
									sb.Remove (0, sb.Length);
									
									// sb was just emptied, so an open colour code from sb_yanSe is
									// written first and the wrapped text keeps its colour.
									if (! flag_isNoShaColor) {
										if (sb.ToString ().StartsWith ("[0x")) {
											sb.Remove (0, sb.Length);
										} else {
											sb.Append (sb_yanSe.ToString ());
										}										
									}

									haveImageCount++;
									height += width;
									drawDepth = 1;
							
									haveImg = Sdk.Tools.addToFloatArr2 (haveImg, new float[] { drawDepth, width });
									lineWidth = Sdk.Tools.addToFloatArr (lineWidth, totalRectWidth);
									totalRectWidth = 0;
									totalHeight += width;
								}
							}
						}
					}
					float remainder0 = 0;
					if(k+1 < src.Length)
					{
						remainder0 = BagUI.GetStrWidth(src[k+1].ToString(),1);
					}
					// This starts a new line when the next character would overflow the panel width.
					if(totalRectWidth + remainder0 > width_panel)  
					{
						// Only the line advances here. The pending text in sb is not emitted, so
						// it starts the new line and is left out of the width just recorded.
						if(sb != null && sb.Length > 0)
						{
							haveImageCount ++;
							height += width;
							totalHeight += width;
							drawDepth = 1;	
						
							haveImg = Sdk.Tools.addToFloatArr2( haveImg, new float[] { drawDepth, width } );	
							lineWidth = Sdk.Tools.addToFloatArr (lineWidth, totalRectWidth);
							totalRectWidth = 0;					
						}
					}
					// Every character other than '<', including a tag's '>', is buffered.
					sb.Append(c);
				}
				//yanse
				if (c == '[') {
					// Tracks NGUI colour codes across the whole line: '[' starts collecting into
					// sb_yanSe, [-] ends the current colour, and a code starting with [0x is
					// discarded.
					if (src[k + 1] == '-' && src[k + 2] == ']') {
						flag_isNoShaColor = true;
						sb_yanSe.Remove(0, sb_yanSe.Length);
					} else {
						flag_isNoShaColor = false;
					}
					flag_yanSe = true;
				} else if (c == ']') {
					flag_yanSe = false;
					if (sb_yanSe.ToString().StartsWith("[0x")) {
						flag_isNoShaColor = true;
						sb_yanSe.Remove(0, sb_yanSe.Length);
					} else {
						sb_yanSe.Append(c);
					}
				}
				
				if (flag_yanSe) {
					sb_yanSe.Append(c);
				}
			}
			//添加剩下的字符串
			if(sb != null && sb.Length > 0)
			{
				float hahaWidth = BagUI.GetStrWidth(sb.ToString(),ScaleSize);
				haveImgColorRectWidht = hahaWidth;
				haveImgColorRectHeight = height;
				float[] textInfo = {j + haveImageCount, haveImgColorRectWidht, haveImgColorRectHeight+2f};
				newTextInfoVc.Add(textInfo);
				totalRectWidth += haveImgColorRectWidht;
				drawType = Sdk.Tools.addToByteArr(drawType,(byte)Text_TYPE._Text_Type_Word);
				newTexts.Add(sb.ToString());
				sb.Remove(0,sb.Length);
			}
			// Every source line ends with one haveImg and lineWidth entry even if it produced no
			// piece, so an empty line still adds font-size height.
			haveImg = Sdk.Tools.addToFloatArr2 (haveImg, new float[] {drawDepth, width });
			lineWidth = Sdk.Tools.addToFloatArr(lineWidth,totalRectWidth);
			totalHeight += width;
		}	
		
	}
	
	// 创建富文本
	public void CreateContentObj()
	{
		// Call this after all addText calls. The panel depth is set one above the deepest panel
		// under the parent.
		mainPanel = obj_ColorfulText.AddComponent<UIPanel> ();
		maxDepth = UIManager.GetUIPanelMaxDepth (obj_parent)+1;
		mainPanel.depth = maxDepth;
		obj_root.transform.localPosition = Sdk.Tools.GetVector3(x_center,y_center,0);
		//计算位置开始
		for (int j = 0; (lineWidth != null) && j<lineWidth.Length; j++) {
			if(anchorType == HCENTER_ANCHOR)
			{
				float strAnchor = -lineWidth[j] / 2;
				float hhh = totalHeight/2;
				for (int i =0; (newTextInfoVc != null) && i<newTextInfoVc.Count; i++) {
					int drawWidth = 0;
					if(newTextInfoVc[i][0] == j)
					{
						drawWidth = (int)newTextInfoVc[i][1];
						newTextInfoVc[i][1] = strAnchor;
						strAnchor += drawWidth;
						newTextInfoVc[i][2] = newTextInfoVc[i][2] -hhh;
					}
				} 
			} else if(anchorType == RIGHT_ANCHOR) {
				// Right anchor: a line ends at width_panel / 2. For example, a panel of 400 and a
				// line of 150 place the first piece at 200 - 150 = 50.
				float strAnchor = width_panel / 2;
				float hhh = totalHeight/2;
				for (int i =0; (newTextInfoVc != null) && i<newTextInfoVc.Count; i++) {
					int drawWidth = 0;
					if(newTextInfoVc[i][0] == j)
					{
						drawWidth = (int)newTextInfoVc[i][1];
						newTextInfoVc[i][1] = strAnchor - lineWidth[j];
						strAnchor += drawWidth;
						newTextInfoVc[i][2] = newTextInfoVc[i][2] -hhh;
					}
				} 
			} else if(anchorType == LEFT_ANCHOR) {
				// Left anchor: every line starts at the panel's left edge, -width_panel / 2.
				float strAnchor = -width_panel / 2;
				float hhh = totalHeight/2;
				for (int i =0; (newTextInfoVc != null) && i<newTextInfoVc.Count; i++) {
					int drawWidth = 0;
					if(newTextInfoVc[i][0] == j)
					{
						drawWidth = (int)newTextInfoVc[i][1];
						newTextInfoVc[i][1] = strAnchor;
						strAnchor += drawWidth;
						newTextInfoVc[i][2] = newTextInfoVc[i][2] -hhh;
					}
				} 
			}
		}
		
		if (DrawType == 1)
		{
			// Scroll mode clips the panel to width_panel by heigh_panel and scrolls it vertically.
			// The drag collider and the scroll bar go under obj_root, beside the clipped object,
			// so they stay put while the content moves.
			mainPanel.clipping = UIDrawCall.Clipping.SoftClip;
			mainPanel.clipSoftness = Vector2.zero;
			
			UIScrollView scrollView = obj_ColorfulText.AddComponent<UIScrollView>();
			scrollView.movement = UIScrollView.Movement.Vertical;
			scrollView.disableDragIfFits = true;
			scrollView.scrollWheelFactor =0f;

			GameObject drawAreaObj = NGUITools.AddChild(obj_root);
			drawAreaObj.name = "Obj_DragArea";
			BoxCollider box = drawAreaObj.AddComponent<BoxCollider>();
			box.size = Sdk.Tools.GetVector3(width_panel, heigh_panel,0);
			UIDragScrollView drag = drawAreaObj.AddComponent<UIDragScrollView>();
			drag.scrollView = scrollView;
			UIWidget widget = drawAreaObj.AddComponent<UIWidget>();
			widget.autoResizeBoxCollider = false;
			widget.depth = 2;
			
			GameObject scrollBarObj = NGUITools.AddChild(obj_root);
			scrollBarObj.name = "Obj_scrollBar";
			UIScrollBar scrollBar = scrollBarObj.AddComponent<UIScrollBar>();
			scrollBar.value = 0;
			scrollBar.fillDirection = UIProgressBar.FillDirection.TopToBottom ;
			GameObject scrollBarbackgroundObj  = NGUITools.AddChild(scrollBarObj);
			scrollBarbackgroundObj.name = "background";
			BoxCollider bcbg = scrollBarbackgroundObj.AddComponent<BoxCollider>();
			UISprite bgSprite = scrollBarbackgroundObj.AddComponent<UISprite>();
			bgSprite.type = UISprite.Type.Sliced;
			bgSprite.atlas = altas;
			bgSprite.spriteName = "sbar01";	
			
			// The scroll bar sprites take depths above the panel's: background first, then
			// foreground.
			maxDepth ++;
			bgSprite.depth = maxDepth; 
			bgSprite.width = 13; 
			bgSprite.height = (int)heigh_panel;
			
			GameObject scrollBarforegroundObj  = NGUITools.AddChild(scrollBarObj);
			scrollBarforegroundObj.name = "foreground";
			BoxCollider bcfg = scrollBarforegroundObj.AddComponent<BoxCollider>();
			UISprite fgSprite = scrollBarforegroundObj.AddComponent<UISprite>();
			fgSprite.type = UISprite.Type.Sliced;
			fgSprite.atlas = altas;
			fgSprite.spriteName = "sbar02";	
			fgSprite.width = 13; 
			fgSprite.height = (int)heigh_panel-3;
			
			maxDepth ++;
			fgSprite.depth = maxDepth;
			
			scrollBar.backgroundWidget = bgSprite;
			scrollBar.foregroundWidget = fgSprite;
			scrollBar.barSize = 0f;

			scrollView.verticalScrollBar = scrollBar;
			
			mainPanel.baseClipRegion = new Vector4(0, 0,width_panel,heigh_panel );
			
			box.center = Sdk.Tools.GetVector3(0, 0,0);
			// Places the scroll bar on the panel's right edge.
			scrollBarObj.transform.localPosition = Sdk.Tools.GetVector3(width_panel/2, 0,0);
			Sdk.Tools.setLayerRecursively(obj_ColorfulText, 23);
		}
		//计算位置结束
		//创建、设置富文本
		for (int i = 0; (newTexts != null) && i<newTexts.Count; i++) {
			// Pieces are matched by index across newTexts, drawType and newTextInfoVc; the guards
			// skip any index missing from the shorter arrays.
			if ((drawType != null) && (i < drawType.Length) && (newTextInfoVc != null) && (i < newTextInfoVc.Count) && (haveImg != null)) {
				if(drawType[i] == (byte)Text_TYPE._Text_Type_Word)//1、文字 
				{			
					// On an image line (flag 2), a word is moved down to the middle of the taller
					// line; for example, line height 40 and font 20 at 0.7 give 40/2 - 7 - 1 = 12.
					if (haveImg[(int)newTextInfoVc[i][0]][0] == 1f) {
						CreateLabel (newTexts [i], i, newTextInfoVc [i] [1], newTextInfoVc [i] [2], (byte)Text_TYPE._Text_Type_Word);
					} else if (haveImg[(int)newTextInfoVc[i][0]][0] == 2f) {
						CreateLabel (newTexts [i], i, newTextInfoVc [i] [1], newTextInfoVc [i] [2] + haveImg[(int)newTextInfoVc[i][0]][1] / 2 - _fontSize * ScaleSize / 2 - 1, (byte)Text_TYPE._Text_Type_Word);
					}
				} else if(drawType[i] == (byte)Text_TYPE._Text_Type_ShadowColor_Word)// 带阴影效果的文字
				{
					// CreateLabel takes 1 for shadow and 2 for outline, not the Text_TYPE values.
					CreateLabel(newTexts[i], i, newTextInfoVc[i][1], newTextInfoVc[i][2], 1, newTextInfoVc[i]);
				}
				else if(drawType[i] == (byte)Text_TYPE._Text_Type_OutColor_Word)// 带描边效果的文字
				{
					CreateLabel(newTexts[i], i, newTextInfoVc[i][1], newTextInfoVc[i][2], 2, newTextInfoVc[i]);
				}
				else if(drawType[i] == (byte)Text_TYPE._Text_Type_Texture)
				{
					CreateTexture(newTexts[i], i, newTextInfoVc[i][1], newTextInfoVc[i][2]);
				}
				else if(drawType[i] == (byte)Text_TYPE._Text_Type_Sprite)
				{
					CreateSprite(newTexts[i], i, newTextInfoVc[i][1], newTextInfoVc[i][2]);
				}
			}
		}
	}

	private int GetContainsCount (string source, string subStr)
	{
		int contains = 0;
		if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(subStr)) {
			return contains;
		}
		for (int i = 0; i < source.Length; i++) {

		}
		
		return contains;
	}
	
	/// <summary>
	/// Splits msg into chunks whose BagUI width at sacle stays within width minus a 20-unit margin.
	/// Returns null when width is not positive, and a single empty string for null or empty msg.
	/// </summary>
	public static string[] splitStringByWidth (string msg,float width, float sacle = 1)
	{
		if (width <= 0) {
			return null;
		}
		if (msg == null || msg.Equals(string.Empty)) {
			return new string[] { string.Empty };
		}
		string[] result = null;
		int index = 0;
		StringBuilder buffer = new StringBuilder(string.Empty);
		for (int i = 0; i < msg.Length; i++) {
			
			buffer.Append(msg.Substring(index, 1));
			float len = BagUI.GetStrWidth(buffer.ToString(),sacle);
			// When the added character overflows, it is taken back out, the buffer is saved as a
			// chunk, and that character starts the next chunk. With width 100, a chunk ends when
			// the measured text would pass 80.
			if (len + 20 > width) {
					string last = msg.Substring(index, 1);
					buffer.Remove(buffer.Length - 1, 1);
				
				if (result == null) {
					result = new string[1];
				} else {
					// The result array grows by one copied slot per chunk.
					string[] s = new string[result.Length + 1];
					System.Array.Copy(result, 0, s, 0, result.Length);
					result = s;
				}
				result[result.Length - 1] = buffer.ToString();
				buffer.Remove(0, buffer.Length);
				buffer.Append(last);
			}
			index++;
		}
		// Keeps the final partial chunk.
		if (buffer.Length > 0) {
			if (result == null) {
				result = new string[1];
			} else {
				string[] ss = new string[result.Length + 1];
				System.Array.Copy(result, 0, ss, 0, result.Length);
				result = ss;
			}
			result[result.Length - 1] = buffer.ToString();
		}
		return result;
	}
	
	//创建Label
	public void CreateLabel(string content, int index, float x_position, float y_position, byte effect = (byte)Text_TYPE._Text_Type_Word, float[] color = null)
	{
		// Creates one label under obj_ColorfulText at (x, -y) with z -3, while textures and
		// sprites use -2. effect 1 adds a shadow and 2 an outline, both only when color has at
		// least 9 entries; the shadow offset needs 11.
		GameObject obj_Lab = NGUITools.AddChild (obj_ColorfulText);
		obj_Lab.name = "Lab0"+index;
		UILabel label = (obj_Lab.AddComponent("UILabel")) as UILabel;
		label.text = content;
		label.bitmapFont = font;
		label.fontSize = _fontSize;
		label.pivot = UIWidget.Pivot.TopLeft;
		// ResizeFreely below lets the label size itself to its text after this initial width.
		label.width = (int)label_maxWidth;
		if (color != null && color.Length >= 9) {

			if (effect == 1) {
				label.effectStyle = UILabel.Effect.Shadow;
				// Colours arrive as 0..255 and are divided by 255 into Unity's 0..1 range, so 255
				// gives 1.
				label.effectColor = new Color (color [6] / 255, color [7] / 255, color [8] / 255);
				
				label.color = new Color (color [3] / 255, color [4] / 255, color [5] / 255);
				if( color.Length >= 11)
				{
					label.effectDistance = new Vector2(color[9],color[10]);		
				}
			} else if (effect == 2) {
				label.effectStyle = UILabel.Effect.Outline;
				label.effectColor = new Color (color [6] / 255, color [7] / 255, color [8] / 255);
				label.color = new Color (color [3] / 255, color [4] / 255, color [5] / 255);
			}
		}
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		label.MakePixelPerfect ();
		obj_Lab.gameObject.transform.localPosition = Sdk.Tools.GetVector3 (x_position, -y_position, -3);
		// Uses the scale addText recorded for this piece index, falling back to the current
		// ScaleSize.
		float pieceSize = (pieceScale != null && index >= 0 && index < pieceScale.Count) ? pieceScale[index] : ScaleSize;
		obj_Lab.gameObject.transform.localScale = Sdk.Tools.GetVector3(pieceSize,pieceSize,pieceSize);//不change当前设置的scale，被Label本身的MakePixelPerfect函数里将scale自动转为了1		
	}

	//创建Texture
	public void CreateTexture(string path, int index, float x_position, float y_position)
	{
		// Loads the texture by path and shows it at native size with scale one; ScaleSize does not
		// apply.
		Texture tex = Sdk.Tools.Load(path, typeof(Texture)) as Texture;
		GameObject obj_Tex = NGUITools.AddChild (obj_ColorfulText);
		obj_Tex.name = "texture0"+index;
		UITexture new_Texture = (obj_Tex.AddComponent("UITexture")) as UITexture;
		new_Texture.mainTexture = tex;
		new_Texture.shader = Shader.Find ("Unlit/Transparent Colored");
		new_Texture.pivot = UIWidget.Pivot.Left;
		// The texture pivot is Left, so y places its vertical centre. Labels and sprites use
		// TopLeft.
		obj_Tex.transform.localPosition = Sdk.Tools.GetVector3 (x_position, -y_position, -2);
		obj_Tex.transform.localScale = Vector3.one;
		new_Texture.width = tex.width;
		new_Texture.height = tex.height;
	}

	//创建Sprite
	public void CreateSprite(string path, int index, float x_position, float y_position)
	{		
		// Resolves the atlas the same way as the sizing pass in spliColorText, sharing the same
		// cache. The body runs only when Sdk.Tools.isNull does not flag the path.
		if (!Sdk.Tools.isNull(path))
		{
			GameObject obj_Spr = NGUITools.AddChild(obj_ColorfulText);
			UISprite new_sprite = (obj_Spr.AddComponent("UISprite")) as UISprite;

			if(path.StartsWith("UI"))
			{
				string atlasPath = string.Empty;
				
				int index0 = path.LastIndexOf ('/');
				if (index0 >= 0) {
					atlasPath = path.Substring (0, index0);
					
					path = path.Substring(index0+1,path.Length-(index0+1));
					bool isContains=false;
					for(int i= 0; atlasName != null && i<atlasName.Length; i++)
					{
						if(atlasName[i].Equals(atlasPath))
						{
							new_sprite.atlas = atlasArr[i];
							isContains = true;
							break;
						}
					}
					
					if(! isContains)
					{
						UIAtlas atlas = (Sdk.Tools.Load(atlasPath) as GameObject).GetComponent<UIAtlas>();
						if (atlas) {
							atlasArr = AddToAtlasArr (atlasArr, atlas);
							atlasName = Sdk.Tools.addToStrArr(atlasName, atlasPath);
							new_sprite.atlas = atlas;
						}
					}
				}
			}
			else
			{
				new_sprite.atlas = altas;
			}
			new_sprite.spriteName = path;
			obj_Spr.gameObject.name = "spr0"+index;
			new_sprite.pivot = UIWidget.Pivot.TopLeft;
			new_sprite.MakePixelPerfect ();			
			// TopLeft pivot at native size, with z -2 like textures.
			obj_Spr.transform.localPosition = Sdk.Tools.GetVector3(x_position,-y_position,-2);
		}
	}

	/// <summary>
	/// Returns a new array one element longer with item at the end, so the caller must keep the
	/// returned array. A null array gives a one-element array.
	/// </summary>
	public static UIAtlas[] AddToAtlasArr(UIAtlas[] atlasArr, UIAtlas item)
	{
		if(atlasArr == null)
		{
			return new UIAtlas[]{item};
		}
		
		int initialLenth = atlasArr.Length;
		
		UIAtlas[] newArr = new UIAtlas[initialLenth + 1];
		
		System.Array.Copy(atlasArr, 0, newArr, 0, initialLenth);	
		newArr[initialLenth] = item;	
		return newArr;
	}

	public GameObject GetRootObj()
	{
		return obj_root;
	}
	
	public UIPanel GetMainPanel()
	{
		// Null until CreateContentObj has run.
		return mainPanel;
	}

	/// <summary>
	/// Adds more lines to the layout. fontSize sets ScaleSize for this call, and pieceScale is
	/// padded so every new piece keeps that scale. Null or empty text is ignored; CreateContentObj
	/// draws the result.
	/// </summary>
	public void addText(string text, string splitStr = "|", int fontSize = 14) {
		if (! string.IsNullOrEmpty (text)) {
			ScaleSize = fontSize * 1.0f / _fontSize;
			spliColorText (text, splitStr);
			while (pieceScale.Count < newTexts.Count) {
				pieceScale.Add (ScaleSize);
			}
		}
	}

	public void Clear()
	{
		// Drops all layout data and destroys obj_root, which removes the panel and every piece
		// created under it.
		newTexts = null;
		atlasArr = null;
		atlasName = null;
		newTextInfoVc = null;
		newTexts = null;
		drawType = null;
		haveImg = null;
		lineWidth = null;
		totalHeight = 0;
		GameObject.Destroy (obj_root);
	}
}
