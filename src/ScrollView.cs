/*
 * Drags a row or column of leaderboard panels with the pointer and springs it back inside its
 * scroll bounds. Start parents each panel under this object, spaces them distBetweenScreen apart
 * and hides them. After the object is enabled, CallthisLater shows panels according to the friend
 * count, picks the right scroll limit from that count and moves the FB button, and findRect sets
 * the touch rectangle after 2.1 s. Update links press, drag and release through startTouchPos,
 * sourcePos and diff. A release inside the bounds triggers ComeToOriginalPos, which reads the last
 * diff and temporaryPos.
 */
using UnityEngine;

public class ScrollView : MonoBehaviour {
	public Camera camera;
	public GameObject[] scrollScreen;
	/// <summary>
	/// World point the raycast hit when a press began inside touchRect; drag offsets are measured
	/// from it.
	/// </summary>
	Vector3 startTouchPos;
	/// <summary>
	/// Local position at press time; each drag frame targets this plus the current offset, so
	/// offsets don't pile up across frames.
	/// </summary>
	Vector3 sourcePos;
	/// <summary>
	/// Latest drag offset in world units; it keeps its value after release, and ComeToOriginalPos
	/// reads its sign.
	/// </summary>
	Vector3 diff;
	public PRIDALIN.PRIDALINAnimationCurve curve;
	public float animLength = 0.3f;
	bool isLast01;
	bool isLast02;
	public bool isHorizontal;
	public bool isVertical;

	public float screenWidth;
	public float screenHeight;
	
	float xVal;
	float yVal;
	public float distBetweenScreen = 5;
	Vector3 temporaryPos;
	public float x_dist_from_origin;
	public float y_dist_from_origin;
	/// <summary>
	/// Snap target when the content is released with local x above 0.
	/// </summary>
	public Vector3 leftTerminationPointDuringSwipe;
	/// <summary>
	/// Snap target when released past the far end; CallthisLater overwrites only its x with
	/// TerminationXPoint.
	/// </summary>
	public Vector3 rightTerminationPointDuringSwipe;

	public static ScrollView instance;
	public Transform forground;
	public Rect touchRect;
	public float TerminationXPoint;
	/// <summary>
	/// Set only when a press inside touchRect hit a collider, so a press that starts outside and
	/// then moves in doesn't scroll.
	/// </summary>
	bool touchBeganInside;

	void Awake()
	{
		instance= this;
	}
	void OnEnable()
	{
		// touchRect keeps its inspector value until findRect runs 2.1 s after enabling, well after
		// the 0.5 s leaderboard refresh.
		Invoke("findRect",2.1f);
		Invoke ("CallthisLater", 0.5f);
	}
	public void CallthisLater()
	{
		DemoLeaderBoard.Instance.OnEnable();

		// Logged out: every panel is hidden.
		if(!FB.IsLoggedIn)
		{
			for (int i = 0; i<scrollScreen.Length; i++)
				scrollScreen[i].SetActive(false);
		}
		else	
		{
			// Logged in: panels are shown per friend, up to ten, so scrollScreen needs at least
			// min(TotalFriends, 10) entries.
			for (int i = 0; i<LeaderBoardController.Instance.TotalFriends; i++)
			{
				if(LeaderBoardController.Instance.TotalFriends<10)	
				{
					scrollScreen[i].gameObject.SetActive(true);
				}
				else
				{
					for (int j = 0; j<10; j++)
					{
						scrollScreen[j].gameObject.SetActive(true);
					}
				}
			}
		}		
		// Up to 3 friends need no scrolling, 4 to 6 scroll to -3, and 7 or more (ten panels at most)
		// scroll to -5.43.
		if(LeaderBoardController.Instance.TotalFriends<4)	
		{
			TerminationXPoint=0;	
		}
		else if(LeaderBoardController.Instance.TotalFriends<7)
		{
			TerminationXPoint=-3;
		}
		else
		{
			TerminationXPoint=-5.43f;
		}
		// Only x of the right limit changes; with 8 friends it becomes -5.43, and a release left
		// of that snaps back to it.
		rightTerminationPointDuringSwipe.x=TerminationXPoint;
		Invoke("fb_btn",0.3f);
	}
	void fb_btn()
	{
		// The logged-out and logged-in positions differ only in y.
		if(!FB.IsLoggedIn)
		{
			ScoreCounter.instance.FbBtnTrans.localPosition=new Vector3(1.51598f,-3.30167f,-3.71701f);
		}
		else
		{
			ScoreCounter.instance.FbBtnTrans.localPosition=new Vector3(1.51598f,-1.468895f,-3.71701f);
		}
	}

	// Use this for initialization
	void Start () {
		// Single touch only, so one finger drives the drag.
		Input.multiTouchEnabled = false;
		for(int i = 0; i< scrollScreen.Length; i++)
		{
			scrollScreen[i].transform.parent = this.transform;
			scrollScreen[i].transform.localScale = new Vector3(screenWidth, screenHeight, 0.6261451f);
			if(isHorizontal)
			{
				
				// Panel i sits at x_dist_from_origin + i*distBetweenScreen, e.g. 0, 5, 10 with the
				// default spacing and zero origin. If both flags are set, the vertical branch runs
				// second and its position wins.
				scrollScreen[i].transform.localPosition= new Vector3(x_dist_from_origin + xVal, y_dist_from_origin ,-5);
				xVal += distBetweenScreen;
			}
			if(isVertical)
			{
				scrollScreen[i].transform.localPosition= new Vector3(x_dist_from_origin, y_dist_from_origin + yVal,-5);
				yVal +=distBetweenScreen;
			}			
			// Panels start hidden; CallthisLater decides which to show.
			scrollScreen[i].gameObject.SetActive(false);
		}
	}
	void findRect()
	{
		touchRect = PRIDALIN.UI.FindRectFromQuad(forground,camera);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Tested once per frame, so press, drag and release in one frame share the same answer.
		bool touchRectContains = touchRect.Contains(PRIDALIN.InputX.mousePosition);
		// Position before this frame's animation calls; release and ComeToOriginalPos test bounds
		// against it.
		temporaryPos = transform.localPosition;
		
		if(PRIDALIN.InputX.GetMouseButtonDown(0) && touchRectContains)
		{
			Ray ray = camera.ScreenPointToRay(PRIDALIN.InputX.mousePosition);
			RaycastHit hitInfo;
			if(Physics.Raycast(ray, out hitInfo, 20f))
			{
				startTouchPos = hitInfo.point;
				sourcePos = transform.localPosition;
				touchBeganInside = true;
			}
		}
		
		if(PRIDALIN.InputX.GetMouseButton(0) && touchRectContains && touchBeganInside)
		{
			
			Ray ray = camera.ScreenPointToRay(PRIDALIN.InputX.mousePosition);
			RaycastHit hitInfo;
			
			if(Physics.Raycast(ray, out hitInfo, 20f))
			{
				// On a miss, diff keeps its previous value and the drag holds its last offset.
				diff = hitInfo.point - startTouchPos;
			}
			if(isHorizontal)
			{			
				// Horizontal movement is twice the world offset: a 1-unit finger move targets
				// sourcePos.x + 2.
				PRIDALIN.Animation2D.DoAnimate(transform, sourcePos + new Vector3(diff.x*2, 0, 0), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0, curve, animLength, Vector3.one); 
			}
			if(isVertical)
			{			
				PRIDALIN.Animation2D.DoAnimate(transform, sourcePos + new Vector3(0, diff.y, 0), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0, curve, animLength, Vector3.one); 
			}
		}
		
		// Release clears touchBeganInside wherever the pointer is, then tests only x, even in
		// vertical mode.
		if(PRIDALIN.InputX.GetMouseButtonUp(0))
		{			
			touchBeganInside = false;
			// Past the start (x > 0) snaps left; beyond the right limit (e.g. -6 with limit -5.43)
			// snaps to that limit.
			if(temporaryPos.x > 0f )
			{
				PRIDALIN.Animation2D.DoAnimate(transform, leftTerminationPointDuringSwipe, PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0, curve, animLength, Vector3.one); 
			}
			else if(temporaryPos.x < rightTerminationPointDuringSwipe.x )
			{
				PRIDALIN.Animation2D.DoAnimate(transform, rightTerminationPointDuringSwipe, PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0, curve, animLength, Vector3.one); 
			}
			else 
			{				
				// Inside bounds: check again after animLength, by which time later Update frames
				// have refreshed temporaryPos.
				Invoke("ComeToOriginalPos", animLength);
			}
		}
	}

	/// <summary>
	/// Snaps only when the last drag direction matches the overshoot side; vertical mode reuses the
	/// same two limit points but compares y.
	/// </summary>
	void ComeToOriginalPos()
	{
		if(isHorizontal)
		{
			if(diff.x > 0f && temporaryPos.x>0f)
			{
				PRIDALIN.Animation2D.DoAnimate(transform, leftTerminationPointDuringSwipe, PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0, curve, animLength, Vector3.one); 
			}
			if(diff.x < 0f && temporaryPos.x<rightTerminationPointDuringSwipe.x)
			{
				PRIDALIN.Animation2D.DoAnimate(transform, rightTerminationPointDuringSwipe, PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0, curve, animLength, Vector3.one); 
			}
		}
		if(isVertical)
		{
			if(diff.y > 0f && temporaryPos.y>0f)
			{
				PRIDALIN.Animation2D.DoAnimate(transform, leftTerminationPointDuringSwipe, PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0, curve, animLength, Vector3.one); 
			}
			if(diff.y < 0f && temporaryPos.y<rightTerminationPointDuringSwipe.y)
			{
				PRIDALIN.Animation2D.DoAnimate(transform, rightTerminationPointDuringSwipe, PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0, curve, animLength, Vector3.one); 
			}
		}
	}
}
