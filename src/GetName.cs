/*
 * In the editor, ticking Execute renames each child whose name contains "Level" by removing every
 * character with code 16 from it, then clears itself so this runs once per tick.
 */
using UnityEngine;

public class GetName : MonoBehaviour {

	public bool Execute;
	void Start () 
	{
	
	}

	void OnDrawGizmos()
	{
		if(Execute)
		{

			Execute = false;
			int count = transform.childCount;

			for(int i=0;i<count;i++)
			{

				Transform t = transform.GetChild(i);

				if(t.name.Contains("Level"))
				{
					t.name = t.name.Replace(((char)16).ToString(), string.Empty);

				}


			}

		}
	}
}
