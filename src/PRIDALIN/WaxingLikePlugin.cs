/*
 * Paints and erases two square render textures, one screen height on each side, with the mouse: a
 * hair-like layer and a mask, both bound to RemovingCreamMat. Start creates the textures and calls
 * ResetAll to bind and clear them. While the button is held, Update either stamps DrawBrush into
 * the mask or calls RemoveCreamAndHairAndAnyAnalogy to erase. It fills the gap from the previous
 * point with evenly spaced stamps. Every draw happens between InitRenderTextureContext and
 * CloseRenderTextureContext, which must stay paired. GetRect turns a screen position into the
 * brush rectangle in texture pixels.
 */
using UnityEngine;

namespace PRIDALIN
{
public class WaxingLikePlugin : MonoBehaviour {

	public Texture2D DrawBrush;
	public Texture2D RemoveBrush;
	
	/// <summary>
	/// Brush side as a fraction of screen height; Start converts it to pixels in
	/// BrushSizeNormalizedToScreenHeight.
	/// </summary>
	public float _BrushSizeNormalizedToScreenHeight =  0.2f;
	float BrushSizeNormalizedToScreenHeight ; 
	
	
	/// <summary>
	/// Spacing between stamps along a stroke; Start overwrites this starting value.
	/// </summary>
	float MinOfTextureToDraw = 2.0f;
	
	[HideInInspector]
	public RenderTexture MainHairLikeTexture;
	[HideInInspector]
	public RenderTexture OtherMaskingTexture;
	
	public Vector2 Offset;
	public Material RemovingCreamMat;
	
	public bool isSubjectScaled = false;
	public bool DoApplyCreamLikeAnyThing = true;

	/// <summary>
	/// Created on first use as a 1x1 transparent texture; blitting it stretches it over the whole
	/// target, which clears it.
	/// </summary>
	static Texture2D _ClearTexture;
	public static Texture2D ClearTexture
	{
		get     
		{
			if (_ClearTexture == null)
			{
				
				_ClearTexture = new Texture2D(1,1, TextureFormat.RGBA32,false);
				_ClearTexture.SetPixel(0, 0, new Color(0, 0, 0, 0));
				_ClearTexture.Apply();
			}
			
			return _ClearTexture;
		}
	}
	static Texture2D _BoxFullTexture;
	public static Texture2D BoxFullTexture
	{
		get     
		{
			if (_BoxFullTexture == null)
			{
				
				_BoxFullTexture = new Texture2D(1,1, TextureFormat.RGBA32,false);
				_BoxFullTexture.SetPixel(0, 0, new Color(1,1,1, 1));
				_BoxFullTexture.Apply();
			}
			
			return _BoxFullTexture;
		}
	}

	int renderTexSize ; //shape of textures

	public bool justRemoveCream = false;
	[HideInInspector]
	public Vector2 LastPoint;
	[HideInInspector]
	public bool LastPointExist = false;
	public bool RemoveCreamAndORHairManually = false;

	static RenderTexture currentRenTex;
	
	public bool GetScreenRelativeRect = false;
	/// <summary>
	/// Stretches the given texture over the whole hair render texture; Start must have run first so
	/// that the target exists.
	/// </summary>
	public void AssignHairLikeTexture(Texture2D tex) {

		InitRenderTextureContext(MainHairLikeTexture);
			Graphics.Blit(tex, MainHairLikeTexture);
		CloseRenderTextureContext();
	}
	
    void Start(){
		
		// Offset is given as a fraction of the screen and is converted to pixels here, once.
		Offset.x *= Screen.width;
		Offset.y *= Screen.height;

		// Stamp spacing scales with UI.screenWidth: a value of 684 gives a spacing of 4.
		MinOfTextureToDraw = (UI.screenWidth / 342.0f) * 2;

        BrushSizeNormalizedToScreenHeight = _BrushSizeNormalizedToScreenHeight * Screen.height;
		
		// just a square texture with textureSize^2 size
		renderTexSize = Screen.height;
		MainHairLikeTexture = new RenderTexture(renderTexSize, renderTexSize , 0, RenderTextureFormat.ARGB32);
		MainHairLikeTexture.name = "MainHairLikeTexture";
		
        // The mask uses a single channel when R8 is supported and falls back to ARGB32 otherwise.
        if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.R8))
        {
            OtherMaskingTexture = new RenderTexture(renderTexSize, renderTexSize, 0, RenderTextureFormat.R8);
        }
        else
        {
            OtherMaskingTexture = new RenderTexture(renderTexSize, renderTexSize, 0, RenderTextureFormat.ARGB32);
        }

        OtherMaskingTexture.name = "OtherMaskingTexture";

		// Binds the new textures to the material and clears them; ResetAll needs both textures to
		// exist.
		ResetAll();
	}
	
	/// <summary>
	/// Basicly clears some the needed stuff 
	/// </summary>
	public void ResetAll() {

		//   -----------------------------------  assing the render textures to materials
		RemovingCreamMat.SetTexture("_HairLikeTex", MainHairLikeTexture);                     		//   hair tex
		RemovingCreamMat.SetTexture("_MaskingTex", OtherMaskingTexture);  				    		//   Masking tex

        InitRenderTextureContext(MainHairLikeTexture);
            Graphics.Blit(ClearTexture, MainHairLikeTexture);
        CloseRenderTextureContext();

        InitRenderTextureContext(OtherMaskingTexture);
            Graphics.Blit(ClearTexture, OtherMaskingTexture);
        CloseRenderTextureContext();

        LastPointExist = false;
	}
	
	// Update is called once per frame
	void Update(){
		
		if(InputX.GetKeyDown(KeyCode.A)){	
			DoApplyCreamLikeAnyThing = !DoApplyCreamLikeAnyThing;
		}
		
		// Releasing the button ends the stroke, so the next press does not draw a line from the
		// old end point.
		if(InputX.GetMouseButtonUp(0)){
			LastPointExist = false;	
			return;
		}

		if (InputX.GetMouseButton(0))
		{
			Vector2 newPos = InputX.mousePosition;
			newPos = newPos + Offset;
			// Flips y to a top-left origin, which matches the pixel matrix set by
			// InitRenderTextureContext.
			newPos.y = Screen.height - newPos.y;
			Rect newPosRect;
			
			if(DoApplyCreamLikeAnyThing){
				// In apply mode one context stays open for every stamp this frame and is closed
				// further down; in remove mode RemoveCreamAndHairAndAnyAnalogy opens its own
				// context for each stamp.
				InitRenderTextureContext(OtherMaskingTexture);
			}else if(RemoveCreamAndORHairManually){
				//  the cream removing is done with the RemoveCreamAndHairAndAnyAnalogy function
				return;
			}


            if (!LastPointExist)
            {
                //     -----------------------------------------------  cream upping

                if (DoApplyCreamLikeAnyThing)
                {
                    newPosRect = GetRect(newPos);
                    Graphics.DrawTexture(newPosRect, DrawBrush);
                }
                else
                {
                    RemoveCreamAndHairAndAnyAnalogy(newPos);
                }
            }
            else
            {
                Vector2 Spos1 = LastPoint;
                Vector2 Spos2 = newPos;
                Vector2 Sdir = (Spos2 - Spos1).normalized;
                Vector2 Scurpos = Spos1;
                // Steps from the last point toward the new one while more than one spacing
                // remains: from (0,0) to (10,0) with spacing 2 it stamps at 2, 4, 6 and 8, and the
                // end point itself is not stamped.
                while (Vector2.Distance(Scurpos, Spos2) > MinOfTextureToDraw)
                {
                    Scurpos += Sdir * MinOfTextureToDraw;

                    if (DoApplyCreamLikeAnyThing)
                    {
                        newPosRect = GetRect(Scurpos);
                        Graphics.DrawTexture(newPosRect, DrawBrush);
                    }
                    else
                    {
                        RemoveCreamAndHairAndAnyAnalogy(Scurpos);
                    }
                }
            }


            if (DoApplyCreamLikeAnyThing)
            {
                CloseRenderTextureContext();
            }
            LastPointExist = true;
            // LastPoint is kept after the offset and y flip, the same space as the next frame's
            // newPos.
            LastPoint = newPos;
        }
	}

    /// <summary>
    /// removes both of them, call in the update funcion
    /// </summary>
    /// <param name="mousePos">mouse position</param>
    public void RemoveCreamAndHairAndAnyAnalogy(Vector2 mousePos){

		Rect newPosRect = GetRect(mousePos);
		
		// When justRemoveCream is set, only the mask is erased and the hair layer is kept.
		if(!justRemoveCream){
			//  remove the HairLike tex we have 
			InitRenderTextureContext(MainHairLikeTexture);
				Graphics.DrawTexture(newPosRect, RemoveBrush, RemovingCreamMat);
			CloseRenderTextureContext();
		}
		
		//  remove the white Masking tex we have, to be able to see the menera at this place 
		InitRenderTextureContext(OtherMaskingTexture);
			Graphics.DrawTexture(newPosRect, RemoveBrush);			//  --------- >>>>  Draw on OtherMaskingTexture with RemoveBrush 
		CloseRenderTextureContext();
	}
	
	
	public void InitRenderTextureContext(RenderTexture renTex){
		RenderTexture.active = renTex;
		GL.PushMatrix();
		// Sets a pixel matrix with y running downward from the texture's top-left, so Rects from
		// GetRect are in texture pixels; CloseRenderTextureContext must pop this pushed matrix.
		GL.LoadPixelMatrix (0, renTex.width,    renTex.height, 0);
	}
		
	public void CloseRenderTextureContext(){
		GL.PopMatrix();
		RenderTexture.active = null;
	}
	
	
	//  makes a screen diemention two d rect, which represents the brush info  
	private Rect GetRect(Vector2 newPos) {
		Rect newPosRect = new Rect(0, 0, 0, 0);
		// Maps the whole screen onto the texture and centers the brush: on 1920x1080 with a 216
		// brush, (960, 540) gives x = 960/1920*1080 - 108 = 432 and y = 432.
		if (GetScreenRelativeRect) {
			newPosRect = new Rect(newPos.x / Screen.width * renderTexSize - BrushSizeNormalizedToScreenHeight * 0.5f,
			                      newPos.y / Screen.height  * renderTexSize - BrushSizeNormalizedToScreenHeight * 0.5f, 
			                      BrushSizeNormalizedToScreenHeight,
			                      BrushSizeNormalizedToScreenHeight);
            return newPosRect;
		}
		
		newPosRect = new Rect(0, 0,  BrushSizeNormalizedToScreenHeight, BrushSizeNormalizedToScreenHeight);
		
		// The ratio of aspect to ideal aspect sets how much of the screen maps onto the texture.
		// With width 2000 and ratio 2, SOffserPix is 1000 and SOffserPix2 is 500, so x 500 maps to
		// 0 and x 1500 maps to renderTexSize, each minus half a brush.
		float SaspectReverse = UI.aspectRatio / UI.idealAspectRatio;
		
		float SOffserPix = UI.screenWidth / SaspectReverse;
		float SOffserPix2 = (UI.screenWidth - SOffserPix) * 0.5f;
		float SOffserPix3 = SOffserPix2 + SOffserPix;
		
		
		// In scaled mode x uses the full width, while y maps from a centered band whose height is
		// screenHeight times the ratio.
		if (isSubjectScaled) {
			SOffserPix = UI.screenHeight * SaspectReverse;
			SOffserPix2 = (UI.screenHeight - SOffserPix) * 0.5f;
			newPosRect.x = newPos.x / Screen.width * renderTexSize - BrushSizeNormalizedToScreenHeight * 0.5f;
			newPosRect.y = (newPos.y - SOffserPix2) / SOffserPix * renderTexSize - BrushSizeNormalizedToScreenHeight * 0.5f;
		}
		else 
        {
			newPos.x = (newPos.x - SOffserPix2) / SOffserPix * renderTexSize - BrushSizeNormalizedToScreenHeight * 0.5f;
			newPosRect.x = newPos.x;
			newPosRect.y = newPos.y * UI.inverseScreenHeight * renderTexSize - BrushSizeNormalizedToScreenHeight*0.5f;
		}

		return newPosRect;
	}
}
}
