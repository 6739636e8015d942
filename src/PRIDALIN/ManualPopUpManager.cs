/*
 * Keeps one lazily made manager whose dialog is built from text meshes on the first show and
 * reused after, with only its texts and receiver replaced. Update watches for a left-button
 * release while the dialog shows, casts a ray from the main camera, and passes a hit on either
 * button text to Answer.
 */
using UnityEngine;

namespace PRIDALIN
{
	/// <summary>
	/// A two-button dialog in front of the main camera. A tap on a button sends
	/// ManualPopUp_LeftButtonEvent or ManualPopUp_RightButtonEvent to the object named when the
	/// dialog was shown; that receiver hides the dialog.
	/// </summary>
	public class ManualPopUpManager : MonoBehaviour
	{
		private static ManualPopUpManager instance;
		public static ManualPopUpManager Instance
		{
			get
			{
				// Unity's null check also catches a destroyed component, so a new manager is made
				// if the old one went with its scene.
				if (instance == null)
				{
					GameObject go = new GameObject("ManualPopUpManager");
					instance = go.AddComponent<ManualPopUpManager>();
				}
				return instance;
			}
		}

		private GameObject dialog;
		private TextMesh titleText;
		private TextMesh messageText;
		private TextMesh leftButtonText;
		private TextMesh rightButtonText;
		private string receiverName;

		public void ShowManualPopUp(string title, string message, string leftButton, string rightButton, string receiver)
		{
			if (dialog == null)
				BuildDialog();
			receiverName = receiver;
			titleText.text = title;
			messageText.text = message;
			leftButtonText.text = leftButton;
			rightButtonText.text = rightButton;
			Camera cam = Camera.main;
			if (cam)
			{
				// The dialog is placed one unit past the near clip plane, e.g. a 0.3 near plane
				// puts it 1.3 units ahead, and turned to face as the camera does.
				dialog.transform.position = cam.transform.position + cam.transform.forward * (cam.nearClipPlane + 1f);
				dialog.transform.rotation = cam.transform.rotation;
			}
			dialog.SetActive(true);
			Debug.Log(title + ": " + message + " [" + leftButton + "] [" + rightButton + "]");
		}

		public void HideManualPopUp()
		{
			if (dialog)
				dialog.SetActive(false);
		}

		void BuildDialog()
		{
			dialog = new GameObject("ManualPopUp");
			dialog.transform.parent = transform;
			titleText = AddText("ManualPopUp_Title", new Vector3(0f, 1f, 0f));
			messageText = AddText("ManualPopUp_Message", Vector3.zero);
			leftButtonText = AddText("ManualPopUp_Left", new Vector3(-1.5f, -1f, 0f));
			rightButtonText = AddText("ManualPopUp_Right", new Vector3(1.5f, -1f, 0f));
			// Only the two button texts get colliders, so they are the only parts of the dialog
			// the raycast in Update can hit.
			leftButtonText.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 0.1f);
			rightButtonText.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 0.1f);
		}

		TextMesh AddText(string objectName, Vector3 localPosition)
		{
			GameObject go = new GameObject(objectName);
			go.transform.parent = dialog.transform;
			go.transform.localPosition = localPosition;
			return go.AddComponent<TextMesh>();
		}

		void Update()
		{
			// InputX.GetMouseButtonUp is false while InputX is disabled, so no answer is sent
			// then.
			if (!dialog || !dialog.activeSelf || !InputX.GetMouseButtonUp(0) || !Camera.main)
				return;
			RaycastHit hit;
			if (!Physics.Raycast(Camera.main.ScreenPointToRay(InputX.mousePosition), out hit, 100))
				return;
			if (hit.collider.gameObject == leftButtonText.gameObject)
				Answer("ManualPopUp_LeftButtonEvent");
			else if (hit.collider.gameObject == rightButtonText.gameObject)
				Answer("ManualPopUp_RightButtonEvent");
		}

		void Answer(string buttonEvent)
		{
			// The receiver is found by name at tap time; if none is found, nothing is sent and the
			// dialog stays up.
			GameObject receiver = GameObject.Find(receiverName);
			if (receiver)
				receiver.SendMessage(buttonEvent, SendMessageOptions.DontRequireReceiver);
		}
	}
}
