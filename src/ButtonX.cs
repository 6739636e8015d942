/*
 * Animates a button's "_AnimationChild" between a rest pose captured in Start and a pressed pose
 * held in Target, and passes press and release on to other objects through Unity messaging.
 * ButtonOnClickEnter stores Caller and MethodToCall from its data, starts the pressed animation
 * and can send a touch-down message. ButtonOnClickExit starts the return animation, then after a
 * 0.02 s coroutine wait sends the release to a special scroll view, the assigned scroll view or
 * the caller. In the editor, OnDrawGizmos fits the child to its texture's aspect and realigns the
 * child and the BoxCollider when an anchor changes.
 */
using System;
using System.Collections;
using PRIDALIN;
using UnityEngine;

public class ButtonX : MonoBehaviour
{
	/// <summary>
	/// Each value is a sign that is multiplied by half the child's width to give its x offset: with
	/// IdealScale.x = 2, Left gives x = 1 and Right gives x = -1.
	/// </summary>
	public enum HorizontalAnchor
	{
		Center = 0,
		Left = 1,
		Right = -1
	}

	/// <summary>
	/// The value times 0.5 gives the child's y offset, so Up gives -0.5 and Down gives 0.5.
	/// </summary>
	public enum VerticalAnchor
	{
		Center = 0,
		Up = -1,
		Down = 1
	}

	public float AnimationLength = 0.5f;

	public bool CallFunctionByIndex;

	private MonoBehaviour Caller;

	private string MethodToCall;

	public PRIDALINAnimationCurve FromNormalToClickedAnimation;

	public Local_PositionEulersScale Target;

	public Vector3 DeviationIntensity = Vector3.one;

	public bool OverrideButtonClickSound;

	public bool doGetEventOfTouchDown;

	[HideInInspector]
	public PRIDALINScrollView scrollViewAssigned;

	public HorizontalAnchor horizontalAnchor;

	public VerticalAnchor verticalAnchor;

	/// <summary>
	/// Last anchor applied by OnDrawGizmos; it realigns only when the public anchor differs from
	/// this copy.
	/// </summary>
	[HideInInspector]
	public HorizontalAnchor _horizontalAnchor;

	[HideInInspector]
	public VerticalAnchor _verticalAnchor;

	[HideInInspector]
	public Vector3 IdealScale = Vector3.one;

	[HideInInspector]
	public Vector3 IdealPosition = Vector3.zero;

	[HideInInspector]
	public MonoBehaviour specialScrollViewIfAssigned;

	[HideInInspector]
	public Transform transformToMove;

	private Transform _myTransform;

	/// <summary>
	/// Rest pose read in Start; NormalColor animates back to it, so it stays unset if Start
	/// returned early.
	/// </summary>
	private Local_PositionEulersScale normalState;

	[HideInInspector]
	public bool DisableParentScaling;

	public bool DoRepositionAccordingToScreen;

	public bool DoScalingAccordingToScreen;

	[HideInInspector]
	public Transform myTransform
	{
		get
		{
			if (!_myTransform)
			{
				_myTransform = base.transform;
			}
			return _myTransform;
		}
	}

	private void OnDrawGizmos()
	{
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			if (!transformToMove)
			{
				transformToMove = base.transform.FindChild("_AnimationChild");
			}
			transformToMove.hideFlags = HideFlags.None;
			transformToMove.hideFlags = HideFlags.NotEditable;
			if (DisableParentScaling)
			{
				return;
			}
			// A missing renderer, material or texture throws and is swallowed, leaving IdealScale
			// unchanged; a 256x128 texture gives (2, 1, 1).
			try
			{
				Texture2D texture2D = transformToMove.GetComponent<Renderer>().sharedMaterial.mainTexture as Texture2D;
				float textureAspect = (float)texture2D.width / (float)texture2D.height;
				IdealScale = new Vector3(textureAspect, 1f, 1f);
			}
			catch
			{
			}
			// Outside play mode the child is forced back to the ideal pose on every gizmo pass.
			if (!Application.isPlaying)
			{
				transformToMove.localEulerAngles = Vector3.zero;
				transformToMove.localPosition = IdealPosition;
				transformToMove.localScale = IdealScale;
			}
			if (_horizontalAnchor != horizontalAnchor)
			{
				_horizontalAnchor = horizontalAnchor;
				Vector3 localPosition = transformToMove.localPosition;
				localPosition.x = (int)_horizontalAnchor * IdealScale.x * 0.5f;
				IdealPosition = localPosition;
				transformToMove.localPosition = localPosition;
				BoxCollider boxCollider = GetComponent<BoxCollider>();
				// The collider centre uses both anchors so it matches the child, and Target
				// follows it, so the pressed animation moves to that spot.
				boxCollider.center = new Vector3((int)_horizontalAnchor * IdealScale.x * 0.5f, (int)_verticalAnchor * 0.5f, 0f);
				boxCollider.size = new Vector3(IdealScale.x, IdealScale.y, 0.01f);
				Target.LocalPosition = boxCollider.center;
			}
			if (_verticalAnchor != verticalAnchor)
			{
				_verticalAnchor = verticalAnchor;
				Vector3 localPosition = transformToMove.localPosition;
				localPosition.y = (int)_verticalAnchor * 0.5f;
				IdealPosition = localPosition;
				transformToMove.localPosition = localPosition;
				BoxCollider boxCollider = GetComponent<BoxCollider>();
				boxCollider.center = new Vector3((int)_horizontalAnchor * IdealScale.x * 0.5f, (int)_verticalAnchor * 0.5f, 0f);
				boxCollider.size = new Vector3(IdealScale.x, IdealScale.y, 0.01f);
				Target.LocalPosition = boxCollider.center;
			}
		}
	}

	private void Start()
	{
		// Screen fitting is done only for buttons that are not in a scroll view.
		if (!scrollViewAssigned)
		{
			if (DoScalingAccordingToScreen)
			{
				// Only ever shrinks: aspect 1.5 against ideal 1.8 gives 0.833, while a wider
				// screen keeps scale 1.
				float scaleFactor = UI.aspectRatio / UI.idealAspectRatio;
				if (scaleFactor < 1f)
				{
					base.transform.localScale *= scaleFactor;
				}
			}
			if (DoRepositionAccordingToScreen)
			{
				// Left moves right and Right moves left, by 5 times the aspect shortfall: Left
				// with ideal 1.78 and actual 1.33 moves 2.25 units.
				base.transform.Translate(Vector3.right * 5f * (int)horizontalAnchor * (UI.idealAspectRatio - UI.aspectRatio));
			}
		}
		GeneralExtension.CorrectThePRIDALINCurve(FromNormalToClickedAnimation);
		// If the child is missing, Start returns before the Rigidbody and normalState are set up.
		transformToMove = base.transform.FindChild("_AnimationChild");
		if (transformToMove == null)
		{
			Debug.LogError("_AnimationChild in " + base.gameObject.name + " doesn't exist.");
			return;
		}
		if (!base.gameObject.GetComponent<Rigidbody>())
		{
			// A kinematic body is not moved by gravity or by forces.
			Rigidbody rigidbody = base.gameObject.AddComponent<Rigidbody>();
			rigidbody.isKinematic = true;
		}
		normalState = new Local_PositionEulersScale();
		normalState.LocalPosition = transformToMove.localPosition;
		normalState.LocalEulers = transformToMove.localEulerAngles;
		normalState.LocalScale = transformToMove.localScale;
	}

	private void SpecialColor()
	{
		if (!transformToMove)
		{
			Debug.LogError("Transform To move Not Found in " + base.name);
		}
		else
		{
			// Position, rotation and scale animate separately, with the same curve, length and
			// deviation.
			Animation2D.DoAnimate(transformToMove, Target.LocalPosition, Animation2D.AnimationMode.LocalPosition, false, 0f, FromNormalToClickedAnimation, AnimationLength, DeviationIntensity);
			Animation2D.DoAnimate(transformToMove, Target.LocalEulers, Animation2D.AnimationMode.LocalEulerAngles, false, 0f, FromNormalToClickedAnimation, AnimationLength, DeviationIntensity);
			Animation2D.DoAnimate(transformToMove, Target.LocalScale, Animation2D.AnimationMode.LocalScale, false, 0f, FromNormalToClickedAnimation, AnimationLength, DeviationIntensity);
		}
	}

	private void NormalColor()
	{
		if (!transformToMove)
		{
			Debug.LogError("Transform To move Not Found in " + base.name);
			return;
		}
		Animation2D.DoAnimate(transformToMove, normalState.LocalPosition, Animation2D.AnimationMode.LocalPosition, false, 0f, FromNormalToClickedAnimation, AnimationLength, DeviationIntensity);
		Animation2D.DoAnimate(transformToMove, normalState.LocalEulers, Animation2D.AnimationMode.LocalEulerAngles, false, 0f, FromNormalToClickedAnimation, AnimationLength, DeviationIntensity);
		Animation2D.DoAnimate(transformToMove, normalState.LocalScale, Animation2D.AnimationMode.LocalScale, false, 0f, FromNormalToClickedAnimation, AnimationLength, DeviationIntensity);
	}

	private void ButtonOnClickEnter(ButtonClickAnimationData data)
	{
		// Kept so that the exit coroutine can dispatch the click later.
		Caller = data.Caller;
		MethodToCall = data.MethodToCall;
		if (!OverrideButtonClickSound)
		{
			ButtonXExtension.PlayButtonClickSound();
		}
		SpecialColor();
		if (doGetEventOfTouchDown)
		{
			if (scrollViewAssigned != null)
			{
				scrollViewAssigned.LastHittedIfBtnDown = transformToMove;
				// Here MethodToCall must read "name$index"; the index goes to ButtonDownDone, and
				// a string without '$' throws.
				string[] nameAndIndex = MethodToCall.Split('$');
				scrollViewAssigned.SendMessage("ButtonDownDone", int.Parse(nameAndIndex[1]));
				return;
			}
			if (CallFunctionByIndex)
			{
				if (Caller == null)
				{
					Debug.LogError("Caller Not Assigned in " + base.name);
					return;
				}
				string[] nameAndIndex = MethodToCall.Split('$');
				Caller.SendMessage(nameAndIndex[0] + "_TouchDown", int.Parse(nameAndIndex[1]), SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				if (Caller == null)
				{
					Debug.LogError("Caller Not Assigned in " + base.name);
					return;
				}
				// The delay is 0.02 s multiplied by timeScale, so it is 0 when the game is paused.
				Caller.Invoke(MethodToCall + "_TouchDown", 0.02f * Time.timeScale);
			}
		}
	}

	private void ButtonOnClickExit(bool didClicked)
	{
		try
		{
			NormalColor();
			// The return animation starts at once; only the dispatch waits.
			StartCoroutine(ButtonExitDelay(didClicked));
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message + "\n\n" + ex.StackTrace);
		}
	}

	private IEnumerator ButtonExitDelay(bool didClicked)
	{
		yield return new WaitForSeconds(0.02f);
		try
		{
			// Branch order: special scroll view on a click, then touch-down mode, then a normal
			// click, otherwise a cancel.
			if (didClicked && specialScrollViewIfAssigned)
			{
				specialScrollViewIfAssigned.SendMessage("ActionCalled", this, SendMessageOptions.DontRequireReceiver);
			}
			else if (doGetEventOfTouchDown)
			{
				if (scrollViewAssigned != null)
				{
					scrollViewAssigned.SendMessage("ButtonUpDone");
					// Caller and MethodToCall are cleared only here and in the cancel branch, so
					// after a normal click they stay set.
					Caller = null;
					MethodToCall = null;
				}
			}
			else if (didClicked)
			{
				if (CallFunctionByIndex)
				{
					if (scrollViewAssigned != null)
					{
						scrollViewAssigned.LastHittedScrollElement = base.gameObject;
						scrollViewAssigned.LastHittedRenderer = base.transform.GetChild(0).GetComponent<Renderer>();
					}
					string[] nameAndIndex = MethodToCall.Split('$');
					// RequireReceiver makes Unity log an error if no method with that name takes
					// the index.
					Caller.SendMessage(nameAndIndex[0], int.Parse(nameAndIndex[1]), SendMessageOptions.RequireReceiver);
				}
				else
				{
					Caller.Invoke(MethodToCall, 0f);
				}
			}
			else
			{
				Caller = null;
				MethodToCall = null;
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message + "\n\n" + ex.StackTrace);
		}
	}
}
