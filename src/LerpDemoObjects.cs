/*
 * Makes an object ease toward its parent's position and rotation. This runs in LateUpdate, after
 * every Update, so it follows the parent's final pose for the frame.
 */
using UnityEngine;

public class LerpDemoObjects : MonoBehaviour {

	public Transform ThisTransform;
	public Transform DummyTransform;

	public static LerpDemoObjects Instance;

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () 
	{

		ThisTransform = transform;
		// Start overwrites both fields set in the Inspector; DummyTransform always becomes the
		// parent.
		DummyTransform = transform.parent;
	
	}

	void LateUpdate()
	{
		ThisTransform.position = Vector3.Lerp(ThisTransform.position, DummyTransform.position, Time.deltaTime * 5.0f);
		// At 60 fps the position closes about 8% of the gap each frame. The rotation factor of
		// about 1.67 is clamped to 1 by Quaternion.Lerp, so below 100 fps the rotation matches the
		// parent outright.
		ThisTransform.rotation = Quaternion.Lerp(ThisTransform.rotation, DummyTransform.rotation, Time.deltaTime * 100.0f);


	}
}
