/*
 * Animates a camera toward a target size and position over a given time, using a hidden singleton
 * component that persists across scenes. Init enables the component, stores per-second speeds and
 * schedules StopScript to disable it after timeLength. Update then steps toward the targets,
 * scaled by TimeX.timeScale[0]. Only orthographic cameras are moved, and the camera's z position
 * is left as it is.
 */
using UnityEngine;

namespace PRIDALIN{
	public static class PRIDALINZoomExtended{
		public static void DoZoom(this Camera cam, float toSize, Vector3 ToWorldPosition, float timeLength)
		{
			PRIDALINZoom.Instance.Init(cam, toSize, ToWorldPosition, timeLength);
		}
		public static void StopZoom(this Camera cam)
		{
			PRIDALINZoom.Instance.enabled = false;
			PRIDALINZoom.Instance.CancelInvoke();
		}
	}
	
	public class PRIDALINZoom : MonoBehaviour {
		
		#region singelton
		
		private static PRIDALINZoom instance;
		public static PRIDALINZoom Instance{
			get{
				if(instance == null){
					GameObject go = new GameObject("PRIDALINZoom");
					go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
					DontDestroyOnLoad(go);
					instance = go.AddComponent<PRIDALINZoom>();
					// Disabled at creation, so Update does not run before Init supplies a camera.
					instance.enabled = false;
				}
				return instance;
			}
		}
		#endregion
		
		void StopScript(){
			enabled = false;
		}
		
		Camera _camera;
		
		public float 	toSizeTarget;
		public Vector3 	ToWorldPosition;
		public float 	currentSize;
		
		float sizeChangeLerpSpeed;
		Vector3 positionLerpSpeed;
		
		Transform cameraTransform;
		
		public void Init(Camera cam, float toSize, Vector3 ToPosition, float timeLength){
			enabled = true;
			
			_camera = cam;
			toSizeTarget 			= toSize;
			cameraTransform			= _camera.transform;
			ToWorldPosition 		= ToPosition;
			// Keeps the camera's own depth, so only x and y change.
			ToWorldPosition.z 		= cameraTransform.position.z;
			
			if(cam.orthographic){
				currentSize = cam.orthographicSize;
			}else{
				currentSize = cam.fieldOfView;
			}
			
			// Speeds are per second: a size change from 10 to 5 over 2 seconds gives -2.5, so a
			// 0.02 second frame at time scale 1 moves the size by -0.05.
			sizeChangeLerpSpeed 	= InverseFLerp(currentSize, toSize			, timeLength);
			positionLerpSpeed 		= InverseFlerpVector3(cameraTransform.position, ToWorldPosition	, timeLength);
			
			
			// An earlier zoom's pending stop would cut this one short.
			CancelInvoke("StopScript");
			Invoke("StopScript",timeLength);
		}
		
		void Update(){
			if(_camera.orthographic){
				_camera.orthographicSize 	= FLerp(_camera.orthographicSize	, toSizeTarget	, Time.deltaTime * TimeX.timeScale[0]*sizeChangeLerpSpeed	);
				cameraTransform.position	= FlerpVector3ZRestricted(cameraTransform.position	, ToWorldPosition, positionLerpSpeed * Time.deltaTime * TimeX.timeScale[0] );
			}
		}
		
		float InverseFLerp(float from, float to, float time){
			return (to-from)/time;
		}
		
		/// <summary>
		/// Steps from by a signed speed and snaps to the target once within one step, so it does
		/// not step past the target.
		/// </summary>
		float FLerp(float from, float to, float speed){
			float towards = 0;
			float diff = Mathf.Abs(from - to);
			float mod_speed = Mathf.Abs(speed);
			if(diff <= mod_speed){
				towards = to;
			}else{
				towards = from + speed;
			}
			return towards;
		}
		
		Vector2 InverseFlerpVector2(Vector2 from, Vector2 to, float time){
			return new Vector2(InverseFLerp(from.x, to.x, time), InverseFLerp(from.y, to.y, time));
		}
		
		Vector2 FlerpVector2(Vector2 from, Vector2 to, Vector2 speed){
			return new Vector2(FLerp(from.x, to.x, speed.x), FLerp(from.y, to.y, speed.y));
		}
		
		/// <summary>
		/// The Vector2 return drops the z speed; the position step keeps z unchanged, so it is not
		/// needed.
		/// </summary>
		Vector2 InverseFlerpVector3(Vector3 from, Vector3 to, float time){
			return new Vector3(InverseFLerp(from.x, to.x, time), InverseFLerp(from.y, to.y, time), InverseFLerp(from.z, to.z, time));
		}
		
		Vector3 FlerpVector3(Vector3 from, Vector3 to, Vector3 speed){
			return new Vector3(FLerp(from.x, to.x, speed.x), FLerp(from.y, to.y, speed.y), FLerp(from.z, to.z, speed.z));
		}
		
		Vector3 FlerpVector3ZRestricted(Vector3 from, Vector3 to, Vector3 speed){
			return new Vector3(FLerp(from.x, to.x, speed.x), FLerp(from.y, to.y, speed.y), from.z);
		}
	}
}
