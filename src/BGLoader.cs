/*
 * Sets up one level of a ring-and-pin scene from the static LevelScreenScript.LevelNo. On Start it
 * first hides every ring, fish, optional pin and second black ring. It then places the pins from
 * per-level position tables, gives them materials from per-level colour indices and enables one of
 * eight backgrounds. Finally, for each band of ten levels, it sets an instruction text, a ring
 * count and the rings, pins, popups and black rings that band uses. The position and colour tables
 * are filled in the editor through OnDrawGizmos, where inspector flags act as one-shot triggers.
 * RandomMovement is a public coroutine, not started in this class, that moves one fish to random
 * on-screen points while ScoreScript.timing is true.
 */
using UnityEngine;
using System.Collections;

public class BGLoader : MonoBehaviour {

	/// <summary>
	/// Start deactivates indices 0 to 7 and then turns on one background for each block of 25
	/// levels.
	/// </summary>
	public GameObject[] BGToLoad;
	/// <summary>
	/// Indexed by the colour values 0 to 6 that PinColor stores in Pin1Color, Pin2Color and
	/// Pin3Color.
	/// </summary>
	public Material[] PinToLoad;
	/// <summary>
	/// Start uses three entries: Pin[0] is always shown, Pin[1] from level 11 upward except the
	/// 51-60 and 71-80 bands, and Pin[2] from level 121 upward.
	/// </summary>
	public Transform[] Pin;
	/// <summary>
	/// Seven plain rings; a level shows the first N of them, and match levels read only their
	/// positions while keeping them hidden.
	/// </summary>
	public GameObject[] Rings;
	/// <summary>
	/// One ring set per colour value; match levels walk children 0 to 6, so each set needs at least
	/// seven children.
	/// </summary>
	public GameObject[] ExtraRings;
	public GameObject[] RingToLerp;
	public GameObject BlackRing;
	public GameObject ExtraBlackRing;
	public GameObject BlackLerp;
	public GameObject ExtraBlackRingLerp;
	/// <summary>
	/// Per-level pin positions read by Start at index LevelNo - 1 and filled from the children of
	/// p1 and p2; each array must be at least as long as its parent's child count.
	/// </summary>
	public Vector3[] position_p1;
	public Vector3[] position_p2;
	/// <summary>
	/// Inspector switch read by OnDrawGizmos, like InstantiateOff and RandomColor; each runs its
	/// step once and is then cleared, so ticking it again repeats the step.
	/// </summary>
	public bool isExecute=false;
	public GameObject p1;
	public GameObject p2;
	public bool InstantiateOff= false;
	public bool RandomColor=false;
	/// <summary>
	/// Template copied 200 times under p1 and 200 times under p2 by instantiateobjects.
	/// </summary>
	public GameObject temp;
	/// <summary>
	/// Ring count per level, written by Start at index LevelNo - 1.
	/// </summary>
	public int[] RingsInTheLevel;
	/// <summary>
	/// Colour index 0 to 6 per level; PinColor writes the first 200 entries of all three arrays, so
	/// each needs at least 200.
	/// </summary>
	public int[] Pin1Color;
	public int[] Pin2Color;
	public int[] Pin3Color;
	/// <summary>
	/// Start sets this only in the any-one-pin, left/right-pin and match bands; in the other bands
	/// it keeps whatever value it already held.
	/// </summary>
	public int RingCounterForOnlyOnePin;
	public ScoreCounter ScoreScript;
	public Transform[] Fishes;
	public MainScreenScript MainScreen;
	/// <summary>
	/// Local positions given to BlackRing and ExtraBlackRing at the top of Start, before any band
	/// decides whether to show them.
	/// </summary>
	public Vector3 BlackPos;
	public Vector3 ExtraBlackPos;

	/// <summary>
	/// Hides the avoid-black popup together with the black ring and its lerp object, for bands that
	/// have no black ring.
	/// </summary>
	private void BlackOff()
	{
		ScoreScript.AvoidBlackPopUp.gameObject.SetActive(false);
		BlackRing.SetActive(false);
		BlackLerp.SetActive(false);
	}
	/// <summary>
	/// Shows the same three objects; bands that also call ExtraBlackOn simply activate the popup
	/// twice.
	/// </summary>
	private void BlackOn()
	{
		ScoreScript.AvoidBlackPopUp.gameObject.SetActive(true);
		BlackRing.SetActive(true);
		BlackLerp.SetActive(true);
	}
	/// <summary>
	/// Shows the second black ring and its lerp object; otherwise they stay hidden because Start
	/// deactivates them before the level branches.
	/// </summary>
	private void ExtraBlackOn()
	{
		ScoreScript.AvoidBlackPopUp.gameObject.SetActive(true);
		ExtraBlackRing.SetActive(true);
		ExtraBlackRingLerp.SetActive(true);
	}

	/// <summary>
	/// Runs in the editor whenever gizmos are drawn, which turns the inspector flags into buttons.
	/// Each flag is cleared after its step so the work is not repeated on every redraw. Position
	/// fetching runs before instantiation in the same call, so setting both flags together reads
	/// only the children that already existed.
	/// </summary>
	void OnDrawGizmos()
	{
		if (isExecute) {
			positions_fetching (p1);
			positions_fetching2 (p2);
			isExecute = false;
		}

		if (InstantiateOff) {
			instantiateobjects();
			InstantiateOff=false;
		}

		if (RandomColor) {
			PinColor();
			RandomColor = false;
		}
	}

	/// <summary>
	/// Adds 200 children under p1 and 200 under p2, named "0" to "199", without removing earlier
	/// ones. p1 children get x in [-2.45, -0.3] and p2 children x in [0.3, 2.5], both with y
	/// between -1.5 and 2 and a fixed z. Position is set after parenting, so these are world
	/// coordinates.
	/// </summary>
	private void instantiateobjects()
	{
		for (int i = 0; i <200; i++) {
			GameObject candidatePin = Instantiate (temp);
			candidatePin.name = "" + i;
			candidatePin.transform.parent = p1.transform;
			candidatePin.transform.position=new Vector3(Random.Range(-2.45f,-0.3f),Random.Range(2f,-1.5f),0.053f);
		}

		for (int i = 0; i <200; i++) {
			GameObject candidatePin = Instantiate (temp);
			candidatePin.name = "" + i;
			candidatePin.transform.parent = p2.transform;
			candidatePin.transform.position=new Vector3(Random.Range(0.3f,2.5f),Random.Range(2f,-1.5f),0.053f);
		}
	}
	/// <summary>
	/// Copies the world position of each child of g into position_p1 in child order, clamping x to
	/// [-1.7, 1.7]. For example, a child at x = -2.2 is stored at x = -1.7 while y and z pass
	/// through. p1 children are generated with x down to -2.45, so part of them land on the clamp.
	/// </summary>
	private void positions_fetching(GameObject g)
	{
		int childCount = g.transform.childCount;
		for (int j=0; j<childCount; j++) {
			position_p1[j] = g.transform.GetChild(j).position;
			if (position_p1[j].x < -1.7f) {
				position_p1[j] = new Vector3(-1.7f, position_p1[j].y, position_p1[j].z);
			}
			if (position_p1[j].x >1.7f) {
				position_p1[j] = new Vector3(1.7f,position_p1[j].y, position_p1[j].z);
			}
		}
	}
	/// <summary>
	/// Same as positions_fetching but into position_p2; p2 children generated with x above 1.7, up
	/// to 2.5, are stored at x = 1.7.
	/// </summary>
	private void positions_fetching2(GameObject g)
	{
		
		int childCount = g.transform.childCount;
		for (int j=0; j<childCount; j++) {
			position_p2[j] = g.transform.GetChild(j).position;
			if (position_p2[j].x < -1.7f) {
				position_p2[j] = new Vector3(-1.7f, position_p2[j].y, position_p2[j].z);
			}
			if (position_p2[j].x >1.7f) {
				position_p2[j] = new Vector3(1.7f,position_p2[j].y, position_p2[j].z);
			}
		}
	}
	/// <summary>
	/// Integer Random.Range excludes its upper bound, so each roll is 0 to 999 and taking it mod 7
	/// gives 0 to 6, e.g. 998 % 7 = 4. Each pin is rolled separately, so two pins of a level can
	/// share a colour.
	/// </summary>
	private void PinColor()
	{
		for (int i = 0; i < 200; i++) {
			Pin1Color [i] = Random.Range (0,1000) % 7;
			Pin2Color [i] = Random.Range (0,1000) % 7;
			Pin3Color [i] = Random.Range (0,1000) % 7;
		}
	}
	/// <summary>
	/// Xbound is the half-width of the orthographic camera view (aspect times orthographicSize),
	/// and Ybound is its half-height. Targets are kept 2 units in from each edge. Example: size 5
	/// and aspect 1.6 give Xbound 8, so x lies in [-6, 6] and y in [-3, 3].
	/// </summary>
	public IEnumerator RandomMovement(int index)
	{
		float Xbound=PRIDALIN.UI.aspectRatio*(ScoreScript.main_ui_cam.orthographicSize);
		float Ybound=(ScoreScript.main_ui_cam.orthographicSize);
		Vector3 target;
		// Only x and y are re-rolled each pass; z stays fixed for every target.
		target.z=-0.74f;
		// Seconds per unit of distance: a 4-unit leg takes 4 seconds.
		float InvSpeed=1f;

		// One-second delay before the first leg.
		yield return new WaitForSeconds(1);
		// The flag is checked only after each wait, so the current leg and pause finish before the
		// loop ends.
		while(ScoreScript.timing)
		{
			// A fish on the right half turns to yaw 0 and one on the left to yaw 180, over 1.5
			// seconds, before the new target is chosen.
			if(Fishes[index].position.x>0)
			{
				PRIDALIN.Animation2D.DoAnimate(Fishes[index],Vector3.zero,PRIDALIN.Animation2D.AnimationMode.LocalEulerAngles,false,0,ScoreScript.animSimple,1.5f,new Vector3(1,1,1));
			}
			else
			{
				PRIDALIN.Animation2D.DoAnimate(Fishes[index],new Vector3(0,180,0),PRIDALIN.Animation2D.AnimationMode.LocalEulerAngles,false,0,ScoreScript.animSimple,1.5f,new Vector3(1,1,1));
			}
			
			PRIDALIN.Animation2D.DoAnimate(Fishes[4],new Vector3(0,90,0),PRIDALIN.Animation2D.AnimationMode.LocalEulerAngles,false,0,ScoreScript.animSimple,1.5f,new Vector3(1,1,1));
			target.x=Random.Range(-Xbound+2f,Xbound-2f);
			target.y=Random.Range(-Ybound+2f,Ybound-2f);
			// Leg length sets the animation time, so speed stays constant whatever the distance.
			float dist = Vector3.Distance(target,Fishes[index].localPosition);
			PRIDALIN.Animation2D.DoAnimate(Fishes[index],target,PRIDALIN.Animation2D.AnimationMode.Position,false,0,new PRIDALIN.PRIDALINAnimationCurve(),dist*InvSpeed,Vector3.one);
			
			// Waits for the move plus a one-second pause; a 3-unit leg waits 4 seconds.
			yield return new WaitForSeconds(dist*InvSpeed + 1);
		}
	}
	/// <summary>
	/// LevelNo must be at least 1, because every table is read at LevelNo - 1 and level 1 reads
	/// index 0. Everything is hidden first, and each band then only turns things on or calls
	/// BlackOff, so any object a band does not mention stays hidden.
	/// </summary>
	public void Start()
	{
		BlackRing.transform.localPosition = BlackPos;
		ExtraBlackRing.transform.localPosition = ExtraBlackPos;
		PRIDALIN.InputX.enabled = true;
		// Hidden here; the bands from level 71 upward, except 121-130, turn it back on.
		ScoreScript.AvoidFishPopUp.gameObject.SetActive (false);

		// Rings and ExtraRings must each have at least seven entries.
		for (int i = 0; i < 7; i++)
		{
			Rings[i].SetActive(false);
			ExtraRings[i].SetActive(false);
		}
		// All five fishes are hidden and their parents are moved to one fixed point.
		for (int i = 0; i < 5; i++)
		{
			Fishes[i].gameObject.SetActive(false);
			Fishes[i].parent.position=new Vector3(-16,0,5);
		}

		Pin[0].position=position_p1[LevelScreenScript.LevelNo-1];
		Pin[1].position=position_p2[LevelScreenScript.LevelNo-1];
		// Pin[1] starts hidden; most bands from level 11 upward enable it.
		Pin[1].gameObject.SetActive(false);
		// For example, Pin1Color[0] = 4 gives level 1's first pin the material PinToLoad[4].
		Pin[0].GetComponent<Renderer>().material=PinToLoad[Pin1Color[LevelScreenScript.LevelNo-1]];
		Pin[1].GetComponent<Renderer>().material=PinToLoad[Pin2Color[LevelScreenScript.LevelNo-1]];
		Pin[2].GetComponent<Renderer>().material=PinToLoad[Pin3Color[LevelScreenScript.LevelNo-1]];
		Pin[2].gameObject.SetActive(false);
		ExtraBlackRing.SetActive (false);
		ExtraBlackRingLerp.SetActive (false);

		// Hide all eight backgrounds, then enable one per 25 levels: 1-25 use index 0, 26-50 index
		// 1, and so on up to 176 and above using index 7. Level 60 uses index 2.
		for (int i = 0; i < 8; i++) {
			BGToLoad[i].SetActive(false);
		}
		if (LevelScreenScript.LevelNo < 26) {
			BGToLoad[0].SetActive(true);
		} else if (LevelScreenScript.LevelNo > 25 && LevelScreenScript.LevelNo < 51) {
			BGToLoad[1].SetActive(true);
		} else if (LevelScreenScript.LevelNo > 50 && LevelScreenScript.LevelNo < 76) {
			BGToLoad[2].SetActive(true);
		} else if (LevelScreenScript.LevelNo > 75 && LevelScreenScript.LevelNo < 101) {
			BGToLoad[3].SetActive(true);
		} else if (LevelScreenScript.LevelNo > 100 && LevelScreenScript.LevelNo < 126) {
			BGToLoad[4].SetActive(true);
		} else if (LevelScreenScript.LevelNo > 125 && LevelScreenScript.LevelNo < 151) {
			BGToLoad[5].SetActive(true);
		} else if (LevelScreenScript.LevelNo > 150 && LevelScreenScript.LevelNo < 176) {
			BGToLoad[6].SetActive(true);
		} else if (LevelScreenScript.LevelNo > 175) {
			BGToLoad[7].SetActive(true);
		}


		//Instructions for each level are set here and rings activated accordingly

		if (LevelScreenScript.LevelNo < 11) {

			// Each band of ten levels splits into two halves; here the split is 1-4 versus 5-10,
			// and both halves show two rings on Pin[0] alone.
			if (LevelScreenScript.LevelNo <5) {
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 2 rings in the Pin...!");
				// The ring count for this level is stored where the level's other per-level data
				// lives, at LevelNo - 1.
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=2;
				for (int i = 0; i < 2; i++)
				{
					Rings[i].SetActive(true);
				}
			} else {
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 2 rings in the Pin...!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=2;
				for (int i = 0; i < 2; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			BlackOff();
		}
		else if (LevelScreenScript.LevelNo > 10 && LevelScreenScript.LevelNo < 21)
		{

			// Levels 11-20 add Pin[1] and show three rings; the halves are 11-14 and 15-20.
			if(LevelScreenScript.LevelNo <15)
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 3 rings in these Pins...!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=3;
				for (int i = 0; i <3; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			else
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 3 rings in these Pins...!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=3;
				for (int i = 0; i <3; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			Pin[1].gameObject.SetActive(true);
			BlackOff();
		}
		else if (LevelScreenScript.LevelNo > 20 && LevelScreenScript.LevelNo < 31)
		{
			
			// Levels 21-30 also set RingCounterForOnlyOnePin to the ring count of 4.
			if(LevelScreenScript.LevelNo <26)
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 4 rings in any one Pin...!");
				RingCounterForOnlyOnePin=4;
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=4;
				for (int i = 0; i <4; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			else
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 4 rings in any one Pin...!");
				RingCounterForOnlyOnePin=4;
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=4;

				for (int i = 0; i <4; i++)
				{
					Rings[i].SetActive(true);
				}
			}

			BlackOff();
			Pin[1].gameObject.SetActive(true);
		}

		else if (LevelScreenScript.LevelNo > 30 && LevelScreenScript.LevelNo < 41)
		{

			// Levels 31-35 show three rings and 36-40 show five, with both pins.
			if(LevelScreenScript.LevelNo <36)
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 3 rings, as each pin contain 1 ring..!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=3;
				for (int i = 0; i < 3; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			else
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 5 rings, as each pin contain 1 ring..!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=5;
				for (int i = 0; i < 5; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			Pin[1].gameObject.SetActive(true);
			BlackOff();
		}
		else if (LevelScreenScript.LevelNo > 40 && LevelScreenScript.LevelNo < 51)
		{
			
			// The split here is 41-44 versus 45-50; the halves differ only in the text, naming the
			// left or right pin, and both use four rings.
			if(LevelScreenScript.LevelNo <45)
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour all the rings in the left pin..!");
				RingCounterForOnlyOnePin=4;
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=4;
				for (int i = 0; i < 4; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			else
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour all the rings in the right pin..!");
				RingCounterForOnlyOnePin=4;
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=4;

				for (int i = 0; i < 4; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			Pin[1].gameObject.SetActive(true);
			BlackOff();

		}
		else if (LevelScreenScript.LevelNo > 50 && LevelScreenScript.LevelNo < 61)
		{

			// Levels 51-60 bring in the black ring; this band never enables Pin[1], so it stays
			// hidden.
			if(LevelScreenScript.LevelNo <55)
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 3 rings in these Pins...!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=3;
				for (int i = 0; i < 3; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			else
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 5 rings in these Pins...!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=5;
				for (int i = 0; i < 5; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			BlackOn();

		}
		else if (LevelScreenScript.LevelNo > 60 && LevelScreenScript.LevelNo < 71)
		{

			// Match bands show a coloured ring set instead of the plain rings; in 61-64 the set is
			// chosen by Pin1Color with three rings, and in 65-70 by Pin2Color with five.
			ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Match ring - pin, pour accordingly..!");

			if(LevelScreenScript.LevelNo <65)
			{
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=3;
				RingCounterForOnlyOnePin=3;
				// Example: level 61 with Pin1Color[60] = 3 activates ExtraRings[3], hides its
				// seven children and then shows children 0 to 2 at the positions of Rings[0] to
				// Rings[2].
				ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].SetActive(true);
				for (int j=0; j < 7; j++)
				{
					// All seven children are hidden first so that only the first N end up visible.
					ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(false);
				}
				
				for (int j=0; j < 3; j++)
				{
					ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(true);
					ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).position = Rings[j].transform.position;
					// Children are renamed "Ring0", "Ring1" and so on by position, whatever their
					// names were before.
					ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).name = "Ring"+j;
				}
			}
			else
			{
				RingCounterForOnlyOnePin=5;
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=5;
				ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].SetActive(true);

				for (int j=0; j < 7; j++)
				{
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(false);
				}
				
				for (int j=0; j < 5; j++)
				{
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(true);
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).position = Rings[j].transform.position;
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).name = "Ring"+j;
				}	
			}
		Pin[1].gameObject.SetActive(true);
		BlackOff();
		}



		else if (LevelScreenScript.LevelNo > 70 && LevelScreenScript.LevelNo <81)
		{
			// Levels 71-80 show the fish popup and the black ring with Pin[0] only; 71-75 use
			// three rings and 76-80 use five.
			ScoreScript.AvoidFishPopUp.gameObject.SetActive(true);
			if(LevelScreenScript.LevelNo <76)
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 3 rings in these Pins...!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=3;
				for (int i = 0; i < 3; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			else
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 5 rings in these Pins...!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=5;
				for (int i = 0; i < 5; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			BlackOn();
		}


		else if (LevelScreenScript.LevelNo > 80 && LevelScreenScript.LevelNo < 91)
		{
			// Levels 81-90 use two pins, no black ring, and three or five rings.
			ScoreScript.AvoidFishPopUp.gameObject.SetActive(true);
			if(LevelScreenScript.LevelNo <86)
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 3 rings, each pin contain 1 ring..!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=3;
				for (int i = 0; i < 3; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			else
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 5 rings, each pin contain 1 ring..!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=5;
				for (int i = 0; i < 5; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			BlackOff();
			Pin[1].gameObject.SetActive(true);
		}


		else if (LevelScreenScript.LevelNo > 90 && LevelScreenScript.LevelNo < 101)
		{

			// Levels 91-95 match against Pin1Color with the black ring on; 96-100 match against
			// Pin2Color with it off. Both halves use three rings.
			ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Match ring - pin, pour accordingly..!");
			ScoreScript.AvoidFishPopUp.gameObject.SetActive(true);
			if(LevelScreenScript.LevelNo < 96){
				BlackOn();
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=3;
				RingCounterForOnlyOnePin=3;
				ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].SetActive(true);
				for (int j=0; j < 7; j++)
				{
					ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(false);
				}
				
				for (int j=0; j < 3; j++)
				{
					ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(true);
					ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).position = Rings[j].transform.position;
					ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).name = "Ring"+j;
				}
			}
			else{
				RingCounterForOnlyOnePin=3;
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=3;
				ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].SetActive(true);
				
				for (int j=0; j < 7; j++)
				{
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(false);
				}
				
				for (int j=0; j < 3; j++)
				{
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(true);
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).position = Rings[j].transform.position;
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).name = "Ring"+j;
				}	
				BlackOff();
			}
			Pin[1].gameObject.SetActive(true);
		}


		else if (LevelScreenScript.LevelNo > 100 && LevelScreenScript.LevelNo < 111)
		{
			// Levels 101-110 ask for four or six rings in any one pin, with the counter matching
			// the ring count.
			ScoreScript.AvoidFishPopUp.gameObject.SetActive(true);
			if(LevelScreenScript.LevelNo <106)
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 4 rings in any one Pin...!");
				RingCounterForOnlyOnePin=4;
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=4;
				for (int i = 0; i < 4; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			else
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 6 rings in any one Pin...!");
				RingCounterForOnlyOnePin=6;
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=6;
				for (int i = 0; i < 6; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			BlackOff();
			Pin[1].gameObject.SetActive(true);
		}


		else if (LevelScreenScript.LevelNo > 110 && LevelScreenScript.LevelNo < 121)
		{
			// Here the first half (111-115) uses Pin2Color with four rings, and the second half
			// (116-120) uses Pin1Color with five.
			ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Match ring - pin, pour accordingly..!");
			ScoreScript.AvoidFishPopUp.gameObject.SetActive(true);
			if(LevelScreenScript.LevelNo <116)
			{
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=4;
				RingCounterForOnlyOnePin=4;
				ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].SetActive(true);
				for (int j=0; j < 7; j++)
				{
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(false);
				}
				
				for (int j=0; j < 4; j++)
				{
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(true);
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).position = Rings[j].transform.position;
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).name = "Ring"+j;
				}
			}
			else
			{
				RingCounterForOnlyOnePin=5;
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=5;
				ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].SetActive(true);

				for (int j=0; j < 7; j++)
				{
					ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(false);
				}
				
				for (int j=0; j < 5; j++)
				{
					ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(true);
					ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).position = Rings[j].transform.position;
					ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).name = "Ring"+j;
				}	
			}
			BlackOff();
			Pin[1].gameObject.SetActive(true);
		}

			
		else if (LevelScreenScript.LevelNo > 120 && LevelScreenScript.LevelNo < 131)
		{
			// Levels 121-130 add the third pin at a fixed spot; this band does not re-enable the
			// fish popup, so it stays hidden from earlier in Start.
			if(LevelScreenScript.LevelNo <126)
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 3 rings, each pin contain 1 ring..!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=3;
				for (int i = 0; i < 3; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			else
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 6 rings, each pin contain 1 ring..!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=6;
				for (int i = 0; i < 6; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			Pin[1].gameObject.SetActive(true);
			Pin[2].gameObject.SetActive(true);
			// Set after activation; the third pin's position for this band is fixed rather than
			// rolled.
			Pin[2].position=new Vector3(2.1f,1.282713f,0);
			BlackOn();
		}



		
		
		
		else if (LevelScreenScript.LevelNo > 130 && LevelScreenScript.LevelNo < 141)
		{
			// Levels 131-140 use three pins, the fish popup and the black ring, with three or four
			// rings.
			ScoreScript.AvoidFishPopUp.gameObject.SetActive(true);
			if(LevelScreenScript.LevelNo <136)
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 3 rings, each pin contain 1 ring..!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=3;
				for (int i = 0; i < 3; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			else
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 4 rings, each pin contain 1 ring..!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=4;
				for (int i = 0; i <4; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			Pin[1].gameObject.SetActive(true);
			Pin[2].gameObject.SetActive(true);
			// The third pin gets a random x in [-1, 2.1] at a fixed y, rolled again on each Start.
			Pin[2].position=new Vector3(Random.Range(-1f,2.1f),-3.876313f,0);
			BlackOn();
		}
		
		
		else if (LevelScreenScript.LevelNo > 140 && LevelScreenScript.LevelNo < 151)
		{
			
			// Levels 141-145 match against Pin2Color with three rings; 146-150 match against
			// Pin3Color, the third pin's colour, with five.
			ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Match ring - pin, pour accordingly..!");
			ScoreScript.AvoidFishPopUp.gameObject.SetActive(true);
			if(LevelScreenScript.LevelNo <146)
			{
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=3;
				RingCounterForOnlyOnePin=3;
				ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].SetActive(true);
				for (int j=0; j < 7; j++)
				{
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(false);
				}
				
				for (int j=0; j < 3; j++)
				{
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(true);
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).position = Rings[j].transform.position;
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).name = "Ring"+j;
				}
			}
			else
			{
				RingCounterForOnlyOnePin=5;
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=5;
				ExtraRings[Pin3Color[LevelScreenScript.LevelNo-1]].SetActive(true);

				for (int j=0; j < 7; j++)
				{
					ExtraRings[Pin3Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(false);
				}
				
				for (int j=0; j < 5; j++)
				{
					ExtraRings[Pin3Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(true);
					ExtraRings[Pin3Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).position = Rings[j].transform.position;
					ExtraRings[Pin3Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).name = "Ring"+j;
				}	
			}
			Pin[1].gameObject.SetActive(true);
			Pin[2].gameObject.SetActive(true);
			Pin[2].position=new Vector3(Random.Range(-1f,2.1f),-3.876313f,0);
			BlackOn();
		}
		
		




		else if (LevelScreenScript.LevelNo > 150 && LevelScreenScript.LevelNo < 161)
		{
			// Levels 151-160 ask for five or seven rings in any one of three pins, with no black
			// ring.
			ScoreScript.AvoidFishPopUp.gameObject.SetActive(true);
			if(LevelScreenScript.LevelNo <156)
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 5 rings in any one Pin...!");
				RingCounterForOnlyOnePin=5;
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=5;
				for (int i = 0; i < 5; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			else
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 7 rings in any one Pin...!");
				RingCounterForOnlyOnePin=7;
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=7;
				for (int i = 0; i < 7; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			Pin[1].gameObject.SetActive(true);
			Pin[2].gameObject.SetActive(true);
			Pin[2].position=new Vector3(Random.Range(-1f,2.1f),-3.876313f,0);
			BlackOff();
		}

	
		
		else if (LevelScreenScript.LevelNo > 160 && LevelScreenScript.LevelNo <171)
		{
			// Levels 161-170 are the same shape as 151-160 but use six or seven rings and turn the
			// black ring on.
			ScoreScript.AvoidFishPopUp.gameObject.SetActive(true);
			if(LevelScreenScript.LevelNo <166)
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 6 rings in any one Pin...!");
				RingCounterForOnlyOnePin=6;
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=6;
				for (int i = 0; i <6; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			else
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 7 rings in any one Pin...!");
				RingCounterForOnlyOnePin=7;
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=7;
				for (int i = 0; i <7; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			Pin[1].gameObject.SetActive(true);
			Pin[2].gameObject.SetActive(true);
			Pin[2].position=new Vector3(Random.Range(-1f,2.1f),-3.876313f,0);
			BlackOn();
		}

		else if (LevelScreenScript.LevelNo > 170 && LevelScreenScript.LevelNo <181)
		{
			// Levels 171-180 match with five rings against Pin2Color, then Pin3Color, and show
			// both black rings.
			ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Match ring - pin, pour accordingly..!");
			ScoreScript.AvoidFishPopUp.gameObject.SetActive(true);
			if(LevelScreenScript.LevelNo < 176)
			{
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=5;
				RingCounterForOnlyOnePin=5;
				ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].SetActive(true);
				for (int j=0; j < 7; j++)
				{
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(false);
				}
				
				for (int j=0; j < 5; j++)
				{
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(true);
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).position = Rings[j].transform.position;
					ExtraRings[Pin2Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).name = "Ring"+j;
				}
			}
			else
			{
				RingCounterForOnlyOnePin=5;
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=5;
				ExtraRings[Pin3Color[LevelScreenScript.LevelNo-1]].SetActive(true);
				
				for (int j=0; j < 7; j++)
				{
					ExtraRings[Pin3Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(false);
				}
				
				for (int j=0; j < 5; j++)
				{
					ExtraRings[Pin3Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(true);
					ExtraRings[Pin3Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).position = Rings[j].transform.position;
					ExtraRings[Pin3Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).name = "Ring"+j;
				}	
			}
			Pin[1].gameObject.SetActive(true);
			Pin[2].gameObject.SetActive(true);
			Pin[2].position=new Vector3(Random.Range(-1f,2.1f),-3.876313f,0);
			ExtraBlackOn();
			BlackOn();

		}

		else if (LevelScreenScript.LevelNo > 180 && LevelScreenScript.LevelNo <191)
		{
			// Levels 181-190 put the third pin at a fixed spot and show both black rings, with
			// five or seven rings.
			ScoreScript.AvoidFishPopUp.gameObject.SetActive(true);
			if(LevelScreenScript.LevelNo <186)
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 5 rings, each pin contain 1 ring..!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=5;
				for (int i = 0; i < 5; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			else
			{
				ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Pour 7 rings, each pin contain 1 ring..!");
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=7;
				for (int i = 0; i <7; i++)
				{
					Rings[i].SetActive(true);
				}
			}
			Pin[1].gameObject.SetActive(true);
			Pin[2].gameObject.SetActive(true);
			Pin[2].position=new Vector3(2f,1.282713f,0);
			ExtraBlackOn();
			BlackOn();

		}
		
		else if (LevelScreenScript.LevelNo > 190)
		{
			// From level 191 upward all seven children of the chosen set are shown, so no hide
			// pass is needed. Levels 191-195 use Pin1Color and 196 upward use Pin3Color.
			ScoreScript.DetailPopUp.text=PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Match ring - pin, pour accordingly..!");
			ScoreScript.AvoidFishPopUp.gameObject.SetActive(true);
			if(LevelScreenScript.LevelNo <196)
			{
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=7;
				RingCounterForOnlyOnePin=7;
				ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].SetActive(true);
				for (int j=0; j < 7; j++)
				{
					ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(true);
					ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).position = Rings[j].transform.position;
					ExtraRings[Pin1Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).name = "Ring"+j;
				}
			}
			else
			{
				RingCounterForOnlyOnePin=7;
				RingsInTheLevel[LevelScreenScript.LevelNo-1]=7;
				ExtraRings[Pin3Color[LevelScreenScript.LevelNo-1]].SetActive(true);
				
				for (int j=0; j < 7; j++)
				{
					ExtraRings[Pin3Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).gameObject.SetActive(true);
					ExtraRings[Pin3Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).position = Rings[j].transform.position;
					ExtraRings[Pin3Color[LevelScreenScript.LevelNo-1]].transform.GetChild(j).name = "Ring"+j;
				}	
			}
			Pin[1].gameObject.SetActive(true);
			Pin[2].gameObject.SetActive(true);
			// The third pin's random x range here is [-1, 2].
			Pin[2].position=new Vector3(Random.Range(-1f,2f),-3.876313f,0);
			ExtraBlackOn();
			BlackOn();
		}
		
	 }
}
