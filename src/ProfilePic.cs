using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on a level marker and shows the photos of the friends who reached that level on the
/// marker's renderer. With several friends on one level the photos take turns.
/// </summary>
public class ProfilePic : MonoBehaviour {

	public List<Texture> pics;

	int current;

	/// <summary>
	/// Shows the photo added last, and when more than one friend shares the level, moves to the
	/// next photo every 2 s.
	/// </summary>
	public void check()
	{
		current = pics.Count - 1;
		ShowCurrent();
		CancelInvoke("NextPic");
		if(pics.Count > 1)
		{
			InvokeRepeating("NextPic", 2f, 2f);
		}
	}

	void NextPic()
	{
		current = (current + 1) % pics.Count;
		ShowCurrent();
	}

	void ShowCurrent()
	{
		GetComponent<Renderer>().material.mainTexture = pics[current];
	}
}
