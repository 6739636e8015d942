/*
 * Moves one ring and keeps the score as it lands on and leaves pins. FixedUpdate makes the body
 * kinematic unless ScoreScript's timing or LevelComplete flag is set. While timing, it adds lift,
 * bomb and tilt or key forces, and pulls free rings toward a pin after a bomb or under the magnet.
 * The trigger handlers update RingInsidePin, the static ScoreCounter counters and the counter
 * text, using IsRingInside so each stay on a pin counts once. Every trigger entry and exit
 * disables InputX and schedules CallThisFunc 0.3 s later.
 */
using UnityEngine;
using PRIDALIN;
public class AquaPhysics : MonoBehaviour {

	public float floatHeight = 2;
	public float bounceDamp = 0.05f;
	public float waterLevel;
	public Vector3 buoyancyCentreOffset;
	public float throwaway;
	float forceFactor;
	public Vector3[] actionPoint;
	public Vector3 uplift;
	public Transform button;
	public ScoreCounter ScoreScript;
	Rigidbody Rigidbodyforthis;
	/// <summary>
	/// Set on the first counted landing and cleared when the ring exits a pin or is enabled; while
	/// set, the ring gets no lift, no magnet or post-bomb pull, no bounds nudge and no recount.
	/// </summary>
	public bool IsRingInside;
	float x;

	void Awake () {
		Rigidbodyforthis=GetComponent<Rigidbody> ();



	}
	void TagChangeToBlack()
	{
		transform.tag = "BlackRing";
	}
	void OnEnable()
	{
		// A ring enabled with the BlackRing tag is retagged as ordinary right away and gets
		// BlackRing back 3 s later, so landings in those first seconds are counted like any other
		// ring.
		if (transform.tag == "BlackRing") {
			Invoke ("TagChangeToBlack",3f);
		}
		transform.tag = "RING_For_FluidMechanics";
		GetComponent<Rigidbody> ().drag = 1f;
		GetComponent<Rigidbody> ().angularDrag = 1f;
		x = Random.Range (0f, 2f);
		IsRingInside = false;
	}
	void FixedUpdate () {

		// Kinematic whenever neither flag is set, so the ring stays where it is outside a timed
		// round or a completed level.
		if (ScoreScript.timing || ScoreScript.LevelComplete) {
			Rigidbodyforthis.isKinematic = false;
		} else {
			Rigidbodyforthis.isKinematic = true;
		}

		if (ScoreScript.timing) {

			if (ScoreScript.Applyforce)
			{  
				// A lift of 30 is pushed each physics step while Applyforce is set, but only above
				// y = -7 and only for rings not on a pin, which get a zero force instead.
				if (Rigidbodyforthis.position.y > -7) {
					if (IsRingInside) {
						Rigidbodyforthis.AddForceAtPosition (new Vector3 (0, 0, 0), new Vector3 (0, Rigidbodyforthis.position.y, 0));
					} else {
						Rigidbodyforthis.AddForceAtPosition (new Vector3 (0, 30, 0), new Vector3 (0, Rigidbodyforthis.position.y, 0));
					}
				}
			
			}

			if (ScoreScript.BombUsed) {
				// The ring's local position plus offsets becomes the force itself: a ring above y
				// = 2 at local (1, 3, 0) gets (3, 18, 0) at world point (-2, 10, 0); lower rings
				// get (x, y + 15, z) at (0, 10, 0).
				if (Rigidbodyforthis.position.y > 2){
					
				Rigidbodyforthis.AddForceAtPosition (new Vector3 (Rigidbodyforthis.transform.localPosition.x+2f, Rigidbodyforthis.transform.localPosition.y+15, Rigidbodyforthis.transform.localPosition.z), new Vector3 (-2f, 10, 0));
				}else{
				Rigidbodyforthis.AddForceAtPosition (new Vector3 (Rigidbodyforthis.transform.localPosition.x, Rigidbodyforthis.transform.localPosition.y+15, Rigidbodyforthis.transform.localPosition.z), new Vector3 (0, 10, 0));
				}
			}

			if (ScoreScript.BombEffectEnded && !IsRingInside) 
			{
				// The lerp factor is the step time, so with a 0.02 s step the ring covers 2% of
				// the gap to 2 units above pin 0 each step.
				Rigidbodyforthis.position = Vector3.Lerp (Rigidbodyforthis.position, ScoreScript.BGLoaderScript.Pin[0].position + new Vector3(0,2,0), Time.deltaTime);
			}

			if (ScoreScript.timing && ScoreScript.MagnetUsed)
			{
				int Pinnumber = 0;
				// Starts past any distance, so with the first pin hidden the nearest shown pin wins.
				float Distancemin = float.MaxValue; 
				if (ScoreScript.BGLoaderScript.Pin [0].gameObject.activeSelf)
				{
					Distancemin = Vector3.Distance(ScoreScript.BGLoaderScript.Pin [0].position + new Vector3 (-0.5f, 2, 0) , Rigidbodyforthis.position);
					Pinnumber = 0;
				}
				if (ScoreScript.BGLoaderScript.Pin [1].gameObject.activeSelf)
				{
					float Distance1 = 0f;
					Distance1 = Vector3.Distance(ScoreScript.BGLoaderScript.Pin [1].position + new Vector3 (-0.5f, 2, 0) , Rigidbodyforthis.position);
					// Strict less-than, so a tie leaves the pull on the lower-numbered pin.
					if (Distance1 < Distancemin) {
						Distancemin = Distance1;
						Pinnumber = 1;
					}
				}
				if (ScoreScript.BGLoaderScript.Pin [2].gameObject.activeSelf)
				{
					float Distance2 = Vector3.Distance(ScoreScript.BGLoaderScript.Pin [2].position + new Vector3 (-0.5f, 2, 0) , Rigidbodyforthis.position);
					if (Distance2 < Distancemin) {
						Distancemin = Distance2;
						Pinnumber =2;
					}
				}

				// The target is 0.5 left of and 2 above the chosen pin; with no pin shown, index 0
				// is still used.
				if (!IsRingInside) 
				{
					Rigidbodyforthis.position = Vector3.Lerp (Rigidbodyforthis.position, ScoreScript.BGLoaderScript.Pin[Pinnumber].position + new Vector3(-0.5f,2,0), Time.deltaTime * 0.7f);
				}
			}	
		

			Vector3 dir = Vector3.zero;
			dir.x = Input.acceleration.x;  
			dir.y = Input.acceleration.y;

			// Tilt beyond ±0.4 on x or the D/A keys push 3.7 sideways, with right checked first;
			// tilt over 0.2 on y or W pushes 4.7 up, and there is no downward input.
			if (dir.x > 0.4f || InputX.GetKey (KeyCode.D)) {
				Rigidbodyforthis.AddForce(new Vector3(3.7f,0,0));		
			}else if(dir.x<-0.4f ||  InputX.GetKey (KeyCode.A)){
				Rigidbodyforthis.AddForce(new Vector3(-3.7f,0,0));
			}

			if (dir.y > 0.2f ||  InputX.GetKey (KeyCode.W)) {
				Rigidbodyforthis.AddForce(new Vector3(0,4.7f,0));
			}

		}

	
	}

	void OnTriggerEnter(Collider Counter)
	{

		// Touching a collider whose name holds Ring or Bounds nudges a free ring 0.1 away from
		// that collider's centre; z is zeroed after normalising, so the step is shorter when the
		// centres differ in depth.
		if (Counter.name.Contains ("Ring") || Counter.name.Contains ("Bounds")) {

			if (!IsRingInside) {
				Vector3 D_Pos = transform.position;
				Vector3 C_Pos = Counter.transform.position;
				Vector3 direc = D_Pos - C_Pos;
				direc = Vector3.Normalize (direc);
				direc.z = 0;
				Rigidbodyforthis.position += direc * 0.1f;
			}
		}

		if (Counter.CompareTag ("Pin1") || Counter.CompareTag ("Pin2") || Counter.CompareTag ("Pin3")) {

			// True when the ring is more than 2.4 below the pin's origin: with the pin at y 5 and
			// the ring at 2.5 the sum is 0, so the ring is pushed 1 unit sideways instead of being
			// counted.
			if ( Rigidbodyforthis.position.y - Counter.transform.position.y + 2.5f < 0.1f) {
				Vector3 D_Pos = transform.position;
				Vector3 C_Pos = Counter.transform.position;
				C_Pos.y = D_Pos.y;
				Vector3 direc = D_Pos - C_Pos;
				direc = Vector3.Normalize (direc);
				direc.z = 0;
				Rigidbodyforthis.position += direc * 1f;
			} else {	

				if (Counter.CompareTag ("Pin1")) {
					
					Rigidbodyforthis.drag = 1.5f;
				}
				if (Counter.CompareTag ("Pin2")) {
				
					Rigidbodyforthis.drag = 1.5f;
				}
				if (Counter.CompareTag ("Pin3")) {
					
					Rigidbodyforthis.drag = 1.5f;
				}

				if (Rigidbodyforthis.CompareTag ("BlackRing")) {
					// A black ring landing on a pin lowers the count by one. Its exit raises the
					// count again and refreshes the text.
					ScoreCounter.RingsInsideCounter--;
					ScoreScript.RingsInsideCounterTxt.text = ScoreCounter.RingsInsideCounter + " / " + ScoreScript.BGLoaderScript.RingsInTheLevel[LevelScreenScript.LevelNo-1];
					Animation2D.DoAnimate (ScoreScript.RingsInsideCounterTxt.transform, new Vector3 (-18.5f, 0, 0), Animation2D.AnimationMode.LocalPosition, false, 0.0f, ScoreScript.animCurve, 1, new Vector3 (1f,1f,1f));
					Animation2D.DoAnimate (ScoreScript.RingsInsideCounterTxt.transform, new Vector3 (-18.5f, -6, 0), Animation2D.AnimationMode.LocalPosition, false, 1.5f, ScoreScript.animCurve, 1, new Vector3 (1f,1f,1f));
				} else {
				

					// IsRingInside keeps a second entry, such as into another pin's trigger, from
					// counting again until an exit clears it.
					if (!IsRingInside) {
						if (Counter.CompareTag ("Pin1")) {
							ScoreScript.RingInsidePin [0]++;
						} else if (Counter.CompareTag ("Pin2")) {
							ScoreScript.RingInsidePin [1]++;
						} else if (Counter.CompareTag ("Pin3")) {
							ScoreScript.RingInsidePin [2]++;
						}

						ScoreCounter.RingsInsideCounter++;
						IsRingInside = true;
						ScoreScript.RingsInsideCounterTxt.text = ScoreCounter.RingsInsideCounter + " / " + ScoreScript.BGLoaderScript.RingsInTheLevel[LevelScreenScript.LevelNo-1];
						Animation2D.DoAnimate (ScoreScript.RingsInsideCounterTxt.transform, new Vector3 (-18.5f, 0, 0), Animation2D.AnimationMode.LocalPosition, false, 0.0f, ScoreScript.animCurve, 1, new Vector3 (1f,1f,1f));
						Animation2D.DoAnimate (ScoreScript.RingsInsideCounterTxt.transform, new Vector3 (-18.5f, -6, 0), Animation2D.AnimationMode.LocalPosition, false, 1.5f, ScoreScript.animCurve, 1, new Vector3 (1f,1f,1f));
					}

					// Each ring name is added to RingsInsideNames once, between commas, and a name is
					// only ever added. So the 100 points and the sound are given once per ring, even
					// if it slides off and lands again.
					if (!ScoreCounter.RingsInsideNames.Contains("," + Rigidbodyforthis.gameObject.name + ","))
					{
						AllSoundController.instance.UISource.Stop ();
						AllSoundController.instance.UISource.loop = false;
						AllSoundController.instance.UISource.PlayOneShot (AllSoundController.instance.PinInside);
						// The int overload excludes 3, so one of the first three point texts is
						// picked.
						int RandomPointsTxt = Random.Range (0, 3);
						Animation2D.StopAndRemoveAllAnimations (ScoreScript.pointstext [RandomPointsTxt].transform);
						Animation2D.DoAnimate (ScoreScript.pointstext [RandomPointsTxt].transform, new Vector3 (-17f, 0, 0), Animation2D.AnimationMode.LocalPosition, false, 0.0f, ScoreScript.animCurve, 1, new Vector3 (1f,1f,1f));
						Animation2D.DoAnimate (ScoreScript.pointstext [RandomPointsTxt].transform, new Vector3 (-17, -6, 0), Animation2D.AnimationMode.LocalPosition, false, 1.5f, ScoreScript.animCurve, 1, new Vector3 (1f,1f,1f));

						ScoreCounter.RingsInsideNames = ScoreCounter.RingsInsideNames + "," + Rigidbodyforthis.gameObject.name + ",";
						ScoreScript.Score = ScoreScript.Score + 100;
						ScoreScript.Score_counter.text = "" + ScoreScript.Score;
					}
				}
			
			}
		} 
		// Runs for every collider entered, pin or not; each call schedules its own CallThisFunc
		// rather than replacing a pending one.
		Invoke ("CallThisFunc", 0.3f);
		InputX.enabled = false; 
	}
	void CallThisFunc()
	{
		// Re-enables the input the trigger handlers turned off, then hands over to LevelCompleted
		// once LevelComplete is set, so the level ends 0.3 s after a trigger event.
		InputX.enabled = true;
		if (ScoreScript.LevelComplete)
		{
			ScoreScript.LevelCompleted ();
		}

	}

	void OnTriggerExit (Collider Counter)
	{
		// Mirror of the entry band: exits with the ring above it restore drag to 1 and undo the
		// landing, while exits at exactly 0.1 or below change nothing here.
		if ( Rigidbodyforthis.position.y - Counter.transform.position.y + 2.5f > 0.1f) {
			Rigidbodyforthis.drag = 1f;

			// While RetryBool is set, leaving a pin changes no counts.
			if (!ScoreScript.RetryBool) {
				if (Counter.CompareTag ("Pin1") || Counter.CompareTag ("Pin2") || Counter.CompareTag ("Pin3")) {

					if (Rigidbodyforthis.CompareTag ("BlackRing")) {
						// A black ring leaving a pin gives back the count it took on entry, with
						// no counter animation.
						ScoreCounter.RingsInsideCounter++;
						ScoreScript.RingsInsideCounterTxt.text = ScoreCounter.RingsInsideCounter + " / " + ScoreScript.BGLoaderScript.RingsInTheLevel[LevelScreenScript.LevelNo-1];
					} else {


						if (Counter.CompareTag ("Pin1")) {
							ScoreScript.RingInsidePin [0]--;
						} else if (Counter.CompareTag ("Pin2")) {
							ScoreScript.RingInsidePin [1]--;
						} else if (Counter.CompareTag ("Pin3")) {
							ScoreScript.RingInsidePin [2]--;
						}

						ScoreCounter.RingsInsideCounter--;
						ScoreScript.RingsInsideCounterTxt.text = ScoreCounter.RingsInsideCounter + " / " + ScoreScript.BGLoaderScript.RingsInTheLevel[LevelScreenScript.LevelNo-1];
						Animation2D.DoAnimate (ScoreScript.RingsInsideCounterTxt.transform, new Vector3 (-18.5f, 0, 0), Animation2D.AnimationMode.LocalPosition, false, 0.0f, ScoreScript.animCurve, 1, new Vector3 (1f,1f,1f));
						Animation2D.DoAnimate (ScoreScript.RingsInsideCounterTxt.transform, new Vector3 (-18.5f, -6, 0), Animation2D.AnimationMode.LocalPosition, false, 1.5f, ScoreScript.animCurve, 1, new Vector3 (1f,1f,1f));
					}
				}
			}
		}
		Invoke ("CallThisFunc", 0.3f);
		InputX.enabled = false; 

		// Cleared after the checks above when the ring leaves a pin, so a later pin entry can count
		// this ring again.
		if (Counter.CompareTag ("Pin1") || Counter.CompareTag ("Pin2") || Counter.CompareTag ("Pin3")) {
			IsRingInside = false;
		}
	}
}
