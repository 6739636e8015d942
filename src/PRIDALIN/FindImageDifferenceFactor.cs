/*
 * Paints with the pointer into a render texture shown on the tracer renderer, and every two
 * seconds scores how closely its alpha matches Tex1, storing a 0-100 percentage in match. OnEnable
 * builds and clears the render texture and starts the scoring; OnDisable stops the scoring and
 * destroys the texture. Drawing and clearing both go through InitRenderTextureContext and
 * CloseRenderTextureContext, which must be called as a pair.
 */
using UnityEngine;

namespace PRIDALIN{
	public class FindImageDifferenceFactor : MonoBehaviour {
		
		public Texture2D 	Tex1;
		private Texture2D 	Tex2;
		
		[HideInInspector]
		public Texture2D  	myTex;
		[HideInInspector]
		public RenderTexture tracerRenTex;
		public int textureSize = 200;
		
		public float drawBrushFactor = 0.6f;
		
		public Renderer tracer;
		
		static Texture2D blank;
		Rect rect;
		
		public Texture2D drawTex;
		
		public Camera AssignedCamera;
		public float match;
		public Material mat;
		
		[HideInInspector]
		float texWidth,texHeight;
		
		// Use this for initialization
		void Start () {
		}
		
		void OnDestroy(){
			if(tracerRenTex){
				Destroy(tracerRenTex);
			}
		}
		
		void OnEnable(){
			if(myTex==null){
				myTex 			= GetComponent<Renderer>().sharedMaterial.mainTexture as Texture2D;
				texWidth 		= myTex.width;
				texHeight 		= myTex.height;
			}
			
			// One 1x1 fully transparent texture is shared by all instances; blitting it clears the
			// render texture to transparent.
			if(blank==null){
				blank 			= new Texture2D(1,1,TextureFormat.RGBA32,false);
				blank.SetPixel(0,0,new Color(0,0,0,0));
				blank.Apply();
				//Hold the reference for further use
				DontDestroyOnLoad(blank);
			}
			
			tracerRenTex 	= new RenderTexture(textureSize,textureSize,0);
			tracerRenTex.name = tracer.gameObject.name+"_RenderTexture";
			
			Clear();
			
			tracer.GetComponent<Renderer>().material.mainTexture = tracerRenTex;
			
			// FindFF first runs two seconds after enabling, then every two seconds until OnDisable
			// cancels it.
			InvokeRepeating("FindFF",2,2);
			
			Resources.UnloadUnusedAssets();
		}
		
		void OnDisable(){
			CancelInvoke();
			if(tracerRenTex){
				Destroy(tracerRenTex);
				Resources.UnloadUnusedAssets();
			}
		}
		
		public void Clear(){
			match=0;
			if(tracerRenTex){
				InitRenderTextureContext(tracerRenTex);
				Graphics.Blit(blank,tracerRenTex);
				CloseRenderTextureContext();
			}
		}
		
		void FindFF(){
			RenderTexture.active = tracerRenTex;
			Tex2 = new Texture2D(textureSize,textureSize,TextureFormat.ARGB32,false);
			Tex2.ReadPixels(new Rect(0,0,tracerRenTex.width,tracerRenTex.height), 0, 0);
			Tex2.Apply();
			RenderTexture.active = null;
			match = Factor(Tex1,Tex2)*100;
			
			Destroy(Tex2);
			
			if(Random.Range(0,4)==0){
				Resources.UnloadUnusedAssets();
			}
		}
		 
		/// <summary>
		/// Sums the absolute alpha difference of each pixel pair, matched by index, so tex2 needs
		/// at least as many pixels as tex1. Example: alphas (255,0) against (255,255) give a diff
		/// of 255 over 2*255, so the result is 0.5 and match becomes 50.
		/// </summary>
		float Factor(Texture2D tex1,Texture2D tex2){
			Color32[] tex1Px = tex1.GetPixels32();
			Color32[] tex2Px = tex2.GetPixels32();
			float diff = 0;
			for(int i=0;i<tex1Px.Length;i++){
				diff += Mathf.Abs(tex1Px[i].a - tex2Px[i].a);
			}
			return 1f - diff/(tex1Px.Length*255f);
		}
		
		// Update is called once per frame
		void Update () {
			DrawLogic();
		}
		
		void DrawLogic(){
			if(InputX.GetMouseButton(0) ){
				Vector2 pos 		= Input.mousePosition;
				// Flips y so the origin is top-left, matching the pixel matrix set in
				// InitRenderTextureContext.
				pos.y				= Screen.height - pos.y;
				
				Rect drawTextureRect = new Rect(0,0,0,0);
				
				rect				= UI.FindRectFromQuad(tracer.transform, AssignedCamera);
				// With textureSize 200 and drawBrushFactor 0.6 this is 15*200/50*0.6 = 36 pixels;
				// the width is then scaled by the aspect of myTex.
				float brushSize		= 15 * textureSize/50f *drawBrushFactor;
				
				drawTextureRect.width  			= brushSize * texHeight/texWidth;
				drawTextureRect.height 			= brushSize;
				
				rect.center 						= new Vector2(rect.center.x,Screen.height - rect.center.y);
				
				drawTextureRect.x	= (pos.x-rect.x)/rect.width * tracerRenTex.width - drawTextureRect.width*0.5f;
				drawTextureRect.y	= (pos.y-rect.y)/rect.height * tracerRenTex.height - drawTextureRect.height*0.5f;
					
					InitRenderTextureContext(tracerRenTex);
					mat.SetTexture("_Ref",tracerRenTex);
					Graphics.DrawTexture(drawTextureRect,drawTex,mat);
					CloseRenderTextureContext();
			}
		}

		public void InitRenderTextureContext(RenderTexture renTex){
			RenderTexture.active = renTex;
			GL.PushMatrix();
			GL.LoadPixelMatrix( 0, renTex.width, renTex.height, 0 );
		}
		
		public void CloseRenderTextureContext(){
			GL.PopMatrix();
			RenderTexture.active = null;
		}
	}
}
