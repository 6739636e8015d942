/*
 * Shows a status panel for long operations: a spinning loader with text while processing, then a
 * success or error state that hides itself after three seconds. Instance instantiates the panel
 * prefab from Resources on first use, keeps it across scenes and parks it far off screen. Every
 * state blocks input through InputX until HideSelf runs, and each sets a shader on the shared
 * status material to mark processing, success or error. Child objects are found by name and cached
 * on first access.
 */
using UnityEngine;

namespace PRIDALIN{
	public class PRIDALINHud : MonoBehaviour {
		private static PRIDALINHud instance;
		public static PRIDALINHud Instance{
			get{
				if(instance == null){
					// The prefab must carry a PRIDALINHud component, because the instance is taken
					// from it with GetComponent.
					GameObject go = Instantiate(Resources.Load<GameObject>("PRIDALINData/Textures/Hud/Hud"));
					DontDestroyOnLoad(go);
					go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
					Vector3 hudScaleFactor = go.transform.localScale;
					hudScaleFactor *= 1.5f;
					hudScaleFactor.z = 0.3f;
					go.transform.localScale = hudScaleFactor;
					go.transform.position = Vector3.one * -10000;//Out of site when loaded
					instance = go.GetComponent<PRIDALINHud>();
				}
				return instance;
			}
		}
		
		//All the references definded here are intentionally acheived by FindXXX method instead ed by assinging through PublicVariable
		//to avoid accidental assignment of wrong reference through Inspector
		
		//X Note: make sure HUD prefab names in heirachy is same as the names here
		
		private Renderer _StatusImg;
		public Renderer StatusImg{
			get{
				if(!_StatusImg){
					_StatusImg = transform.FindChild("StatusImg").GetComponent<Renderer>();
				}
				return _StatusImg;
			}
		}
		
		private TextMesh _StatusTextMesh;
		public TextMesh StatusTextMesh{
			get{
				if(!_StatusTextMesh){
					_StatusTextMesh = transform.FindChild("StatusText").GetComponent<TextMesh>();
					// The shrink happens only once, because the mesh is cached afterwards.
					_StatusTextMesh.transform.localScale *= 0.7f;
				}
				return _StatusTextMesh;
			}
		}
		
		private Shader _AlphaFromR;
		public Shader AlphaFromR{
			get{
				if(_AlphaFromR == null){
					_AlphaFromR = Shader.Find("PRIDALIN/Special/Color_AlphaFromR");
				}
				return _AlphaFromR;
			}
		}
		
		private Shader _AlphaFromG;
		public Shader AlphaFromG{
			get{
				if(_AlphaFromG == null){
					_AlphaFromG = Shader.Find("PRIDALIN/Special/Color_AlphaFromG");
				}
				return _AlphaFromG;
			}
		}
		
		private Shader _AlphaFromB;
		public Shader AlphaFromB{
			get{
				if(_AlphaFromB == null){
					_AlphaFromB = Shader.Find("PRIDALIN/Special/Color_AlphaFromB");
				}
				return _AlphaFromB;
			}
		}
		
		private Transform _myTransform;
		public Transform myTransform{
			get{
				if(!_myTransform){
					_myTransform = transform;
				}
				return _myTransform;
			}
		}
		
		void Start () {
			
		}
		
		/// <summary>
		/// Starts true, so the loader spins whenever the panel is active until a success or error
		/// state clears it.
		/// </summary>
		bool isProcessing = true;
		
		void Update(){
			if(isProcessing){
				// Spins the loader at 300 degrees per second around its facing axis.
				StatusImg.transform.Rotate(Vector3.forward * Time.deltaTime * 300);
			}
		}
		
		public void ShowProcessingHud(string processingText){
			gameObject.SetActive(true);
			RevertProcessingLoader();
			
			isProcessing = true;
			InputX.enabled = false;
			// Changing sharedMaterial alters the material asset itself, so every renderer using
			// that material switches shader too.
			StatusImg.sharedMaterial.shader 	= AlphaFromR;
			StatusTextMesh.text 				= PRIDALINLocalizationExtended.TranslateIfAvailable(processingText);
		}
		
		public void HideProcessingWithSuccess(string successText){
			RevertProcessingLoader();
			
			gameObject.SetActive(true);
			isProcessing = false;
			InputX.enabled = false;
			StatusImg.sharedMaterial.shader 	= AlphaFromG;
			StatusTextMesh.text 				= PRIDALINLocalizationExtended.TranslateIfAvailable(successText);
			// A hide pending from an earlier success or error is replaced, so each shows three seconds.
			CancelInvoke("HideSelf");
			Invoke("HideSelf",3f);
		}
		
		public void HideProcessingWithError(string errorText){
			RevertProcessingLoader();
			
			gameObject.SetActive(true);
			isProcessing = false;
			InputX.enabled = false;
			StatusImg.sharedMaterial.shader 	= AlphaFromB;
			StatusTextMesh.text 				= PRIDALINLocalizationExtended.TranslateIfAvailable(errorText);
			CancelInvoke("HideSelf");
			Invoke("HideSelf",3f);
		}
		
		
		void HideSelf(){
			gameObject.SetActive(false);
			InputX.enabled = true;
		}
		
		/// <summary>
		/// Resets the loader's scale and undoes the rotation that Update has built up, before each
		/// state is shown.
		/// </summary>
		void RevertProcessingLoader(){
			StatusImg.transform.localScale 		= Vector3.one * 0.5372483f;
			StatusImg.transform.localEulerAngles= Vector3.zero;
		}
	}
}
