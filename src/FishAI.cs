/*
 * Swims a fish around inside the area covered by a renderer's bounds. Movement loops without end:
 * it turns toward a randomly picked point for 2 to 6 seconds, pauses, swims toward that point for
 * 2 to 7 seconds, then starts itself again as a new coroutine. RandomlyChangeSpeed runs alongside
 * and sets the speed that the swimming phase reads.
 */
using UnityEngine;
using System.Collections;

public class FishAI : MonoBehaviour {


	
	public Renderer renderBounds;
	private Bounds bounds;
	float TargetZ;

	Transform myTransform;

	float speedOfFish = 0.1f;
	// Use this for initialization
	void Start () {



			bounds = renderBounds.bounds;
			// Zeroing the centre makes random points span plus or minus the extents around the
			// local origin, at the fish's starting depth.
			bounds.center = Vector3.zero; 
	
			TargetZ = transform.position.z;
		
			myTransform = transform;

			StartCoroutine(Movement());
			StartCoroutine(RandomlyChangeSpeed());
			
	}

	private Vector3 GetRandomPoint()
	{


		return new Vector3(Random.Range(-bounds.extents.x, bounds.extents.x), Random.Range(-bounds.extents.y, bounds.extents.y), TargetZ);
	}

	IEnumerator RandomlyChangeSpeed()
	{
		while(true)
		{
			speedOfFish = Random.Range(0.1f, 2.0f);
			yield return new WaitForSeconds(Random.Range(2.0f, 7.0f));
		}
	}
	
	IEnumerator Movement()
	{

		Vector3 target = Vector3.zero;
		float TimeStarted = Time.time;

		float totalTime = Random.Range(2.0f, 6.0f);

		//Do Slerp here
		while(Time.time - TimeStarted < totalTime)
		{

			// A one-in-ten chance per frame to pick a new target; until one is picked, the target
			// stays at the local origin.
			if(Random.Range(0, 10) == 0)
			{ 


				target = Vector3.zero;
				float angle = 0.0f;

				Vector3 myPos = myTransform.localPosition;
				do
				{
					target =  GetRandomPoint();
					yield return new WaitForEndOfFrame();
					// Converts the slope to degrees and redraws any point more than 45 degrees off
					// horizontal. For example, dx 4 and dy 3 give about 37 degrees and the point
					// is kept, while dx 1 and dy 3 give about 72 degrees and the point is redrawn.
					angle = Mathf.Atan(Mathf.Abs(target.y-myPos.y)/ Mathf.Abs(target.x-myPos.x))*57.29578f;
					
				} while (angle > 45);


			} 


			Quaternion rotation = Quaternion.LookRotation(target - myTransform.localPosition);
			myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, rotation, Time.deltaTime * 0.5f);

			yield return new WaitForEndOfFrame();

		} 

		yield return new WaitForSeconds(Random.Range(0.4f, 5.0f));



		TimeStarted = Time.time;
		totalTime = Random.Range(2.0f, 7.0f);
		while(Time.time - TimeStarted < totalTime)
		{	
			// Moves at speedOfFish units per second, so the 0.1 to 2.0 range set by
			// RandomlyChangeSpeed applies here.
			myTransform.localPosition = Vector3.MoveTowards(myTransform.localPosition, target , Time.deltaTime * speedOfFish);

			yield return new WaitForEndOfFrame();
		} 
		


		StartCoroutine(Movement());
		
	}

}
