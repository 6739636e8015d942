/*
 * While the left button is held, casts a ray from AssignedUICamera through the pointer. When it
 * hits a listed source transform, it samples that object's main texture at the hit point and keeps
 * the colour if it is fully opaque. Other code reads the kept colour through
 * ColorOfLastValidHittedObject. Start seeds that colour from DefaultColor, and Instance finds and
 * caches the scene's component on first use.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PRIDALIN{
	public class ColorPickerManager : MonoBehaviour {
		private static ColorPickerManager _instance;
		
		public Color DefaultColor = Color.white;
		/// <summary>
		/// Only hits on transforms in this list are sampled; AddNewPickerSource skips a transform
		/// that is already listed.
		/// </summary>
		public List<Transform> ColorPickerSource;
		public Camera AssignedUICamera;

		public static ColorPickerManager Instance{
			get{
				if(!_instance){
					_instance = FindObjectOfType<ColorPickerManager>();
					if(!_instance){
						Debug.LogError("ColorPickerManager Prefab not Found!!!");
					}
				}
				return _instance;
			}
		}
		
		public bool isEnabled{
			get{
				return enabled;
			}
			set{
				enabled = value;
			}
		}

		public void AddNewPickerSource(Transform transf){
			if(!ColorPickerSource.Contains(transf)){
				ColorPickerSource.Add(transf);
			}
		}

		public void RemovePickerSource(Transform transf){
			if(ColorPickerSource.Contains(transf)){
				ColorPickerSource.Remove(transf);
			}
		}
		
		// Use this for initialization
		void Start () {
			enabled = isEnabled;
			SetDefaultColor();
		}
		 
		public void SetDefaultColor(){
			_colorOfLastValidHittedObject = DefaultColor;
		}
		
		Color _colorOfLastValidHittedObject;
		public Color ColorOfLastValidHittedObject{
			get{
				return _colorOfLastValidHittedObject;
			}
		}

		// Update is called once per frame
		void Update () {
			if(InputX.GetMouseButton(0) ){
				Vector2 pos 	= InputX.mousePosition;
				
				if(!AssignedUICamera){
					Debug.LogError("AssignedUICamera is null in ColorPickerManager!!!");
					return;
				}
				Ray ray 		= AssignedUICamera.ScreenPointToRay(pos);
				
				RaycastHit rayCastHit;
				
				// The ray reaches 100 world units, so objects farther away are never sampled.
				if(Physics.Raycast(ray ,out rayCastHit, 100)){
					Transform transf = rayCastHit.transform;
					if(ColorPickerSource.Contains(transf)){
						Vector3 worldHitPoint 	= rayCastHit.point;
						Vector3 localPos 		= transf.InverseTransformPoint(worldHitPoint);
						// Shifts the local coordinates by 0.5 to get UVs, which fits a unit quad
						// centred on its pivot: a local x of -0.25 becomes u 0.25.
						Vector2 localPosInUV 	= new Vector2(localPos.x + 0.5f,localPos.y + 0.5f);
						if(!transf.GetComponent<Renderer>()){
							Debug.LogError("ColorPickerManager:: No Renderer in ColorSource '"+transf.name+"'");
							return;
						}
						Texture2D tex 			= transf.GetComponent<Renderer>().sharedMaterial.mainTexture as Texture2D;
						if(!tex){
							Debug.LogError("ColorPickerManager:: No Texture Assigned in ColorSource Renderer '"+transf.name+"'");
							return;
						}
						// Only fully opaque texels replace the stored colour, so clicks on
						// transparent areas keep the previous pick.
						if(tex.GetPixelBilinear(localPosInUV.x,localPosInUV.y).a == 1){
							_colorOfLastValidHittedObject = tex.GetPixelBilinear(localPosInUV.x,localPosInUV.y);
						}
					}
				}
			}
		}
	}
}
