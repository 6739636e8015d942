/*
 * Keeps the best score, time and stars for each of 200 levels, saves them as JSON through
 * PlayerPrefsX, and uploads a compact score array when logged in. Awake copies saved records into
 * AllData. WaitAndGetData then clears stars and star icons for levels not yet completed, and
 * recomputes stars for completed levels from score and ring count. Execute, run for the current
 * level, grades the score, raises the bests, uploads the ToDummy array and saves the full JSON.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using PRIDALIN;
using Newtonsoft.Json;

/// <summary>
/// Record for one level; Execute only ever raises these values, and WaitAndGetData overwrites
/// BestStars.
/// </summary>
[System.Serializable]
public class DemoAllStarConditions{
    public int BestScore;
    public float  BestTime;
    public int BestStars;
    public DemoAllStarConditions()
   {}
}

[System.Serializable]
public class DemoFinalStars{
	
    /// <summary>
    /// Indexed by level number minus one; StarSystem reads and writes 200 entries.
    /// </summary>
    public DemoAllStarConditions[] MainClass;
	
    public DemoFinalStars()
    { }

    /* Converts the great data into a dummy storage class for serializing
     */
    public DummyFinalScore ToDummy()
    {
        var returner = new DummyFinalScore();

        var tempList = new System.Collections.Generic.List<int>();

        for (var i = 0; i < MainClass.Length; i++)
        {
            // Negative scores become 0. The array holds one slot per level plus the
            // completed-level count at the end, e.g. 201 ints for 200 levels.
            tempList.Add(MainClass[i].BestScore > 0 ? MainClass[i].BestScore : 0);
        }

	
    	//number of levels to balance
	tempList.Add(LevelScreenScript.LevelCompleteInt);

        returner.s = tempList.ToArray();
        tempList.Clear();

        return returner;
    }

    /// <summary>
    /// Same shape as ToDummy but all zeros: MainClass.Length zeros plus a zero count.
    /// </summary>
    public DummyFinalScore ToEmpty()
    {
        var returner = new DummyFinalScore();

        var tempList = new System.Collections.Generic.List<int>();

        for (var i = 0; i < MainClass.Length; i++)
        {
            tempList.Add(0);
        }

        tempList.Add(0);

        returner.s = tempList.ToArray();
        tempList.Clear();

        return returner;
    }

}


public class StarSystem : MonoBehaviour {
    // This object is called StarSystem, due to later changes in design, this is
    // more than a star system. From now on, this script is the main object for game wide
    // related storages and connections.
    public static StarSystem Instance;

    /// <summary>
    /// Saved values are copied into the existing entries rather than replacing the object, so
    /// MainClass must already hold 200 entries.
    /// </summary>
    public DemoFinalStars AllData;
    public int Stars;
	public ScoreCounter ScoreCounterScript;
	public BGLoader  BgScript;

	string LevelStarData;
	/// <summary>
	/// Ring count per level, filled by RingsLevel; star thresholds in getStarFromScore scale with
	/// it.
	/// </summary>
	public int[] RingsInLevel;
	public bool RingsInLevelsBool;
    void Awake()
    {
        // Here comes the savedata
        Instance = this;

		PRIDALIN.PlayerPrefsX.Init();
		if(PlayerPrefs.HasKey("LevelStarsPlayerPref"))
		{
			// Copies three fields for the first 200 levels, so the stored JSON must hold at least
			// 200 entries.
			if(PRIDALIN.PlayerPrefsX.GetString("LevelStarsPlayerPref", out LevelStarData))
			{
				DemoFinalStars CurrentJSON = JsonConvert.DeserializeObject<DemoFinalStars>(LevelStarData);
				for(int i= 0 ; i<200;i++)
				{
					AllData.MainClass[i].BestStars = CurrentJSON.MainClass[i].BestStars;
					AllData.MainClass[i].BestTime  = CurrentJSON.MainClass[i].BestTime;
					AllData.MainClass[i].BestScore = CurrentJSON.MainClass[i].BestScore;
				}
			}
		}
		else
		{
			Stars= 0;
		}
		Invoke("WaitAndGetData",0.5f);
    }
	void OnDrawGizmos()
	{
		// Editor hook: setting RingsInLevelsBool runs RingsLevel once during gizmo drawing and
		// then clears the flag.
		if(RingsInLevelsBool)
		{
			RingsLevel();
			RingsInLevelsBool = false;
		}
	}
	void RingsLevel()
	{
		for(int i= 0 ; i<200;i++)
		{
			// Sets the shared LevelNo for each level, reruns BgScript.Start and copies its ring
			// count, leaving LevelNo at 200.
			LevelScreenScript.LevelNo = i+1;
			BgScript.Start();
			RingsInLevel[i] = BgScript.RingsInTheLevel[i];
		}
	}
	public void CountStars()
	{
		Invoke("WaitAndGetData",0.5f);
	}
	public void WaitAndGetData()
	{
		// A saved completed count overrides LevelCompleteInt when present.
		if(PlayerPrefs.HasKey("levelcompleted"))
		{
			int level;
			PlayerPrefsX.GetInt("levelcompleted",out level);
			LevelScreenScript.LevelCompleteInt = level;
		}
		// Levels from the completed count upward get zero stars and all three star icons set to
		// alpha 0.
		for(int i= LevelScreenScript.LevelCompleteInt; i<200;i++)
		{
			for(int j=0; j<3; j++)
			{
				AllData.MainClass[i].BestStars =0;
				LevelScreenScript.Instance.Levels[i].GetChild(2).transform.GetChild(j).GetComponent<Renderer>().material.color = new Color(1,1,1,0);
			}
		}
		// Stars for completed levels are recomputed from the best score, not taken from the saved
		// BestStars.
		for(int i=0; i<LevelScreenScript.LevelCompleteInt; i++)
		{
			AllData.MainClass[i].BestStars = getStarFromScore(AllData.MainClass[i].BestScore,i);
		}
	}
	public int getStarFromScore(int score,int level)
	{
		int star;
		// Thresholds scale with ring count: with 10 rings, a score above 700 gives 3, above 500
		// gives 2, and anything lower, including 0, gives 1.
		if(score>RingsInLevel[level]*70)
		{
			star = 3;
		}
		else if(score>RingsInLevel[level]*50)
		{
			star = 2;
		}
		else if(score>RingsInLevel[level]*20)
		{
			star = 1;
		}
		else
		{
			star = 1;
		}
		return star;
	}
    public void Execute()
    {

		// Same grading as getStarFromScore, but with BgScript's ring counts; LevelNo is 1-based,
		// hence the -1.
		if(ScoreCounterScript.Score > BgScript.RingsInTheLevel[LevelScreenScript.LevelNo-1]*70)
		{
			Stars = 3;
		}
		else if(ScoreCounterScript.Score > BgScript.RingsInTheLevel[LevelScreenScript.LevelNo-1]*50)
		{
			Stars = 2;
		}
		else if(ScoreCounterScript.Score > BgScript.RingsInTheLevel[LevelScreenScript.LevelNo-1]*20)
		{
			Stars = 1;
		}
		else
		{
			Stars =1;
		}

		if(ScoreCounterScript.Score > AllData.MainClass[LevelScreenScript.LevelNo-1].BestScore)
		{
			AllData.MainClass[LevelScreenScript.LevelNo-1].BestScore = ScoreCounterScript.Score;
		}

		// BestTime keeps the largest countdown value seen.
		if(ScoreCounterScript.countdown > AllData.MainClass[LevelScreenScript.LevelNo-1].BestTime)
			AllData.MainClass[LevelScreenScript.LevelNo-1].BestTime = ScoreCounterScript.countdown;

		if(Stars >AllData.MainClass[LevelScreenScript.LevelNo-1].BestStars)
			AllData.MainClass[LevelScreenScript.LevelNo-1].BestStars = Stars;
		
		// The upload is the compact array from ToDummy, sent only when logged in with network
		// reachable; its callback ignores the result.
		LevelStarData = SerializeScore();
		
		if(PRIDALINMultiplayerSocialManager.Instance.isLoggedIn &&
		   Application.internetReachability != NetworkReachability.NotReachable)
			PRIDALINMultiplayerSocialManager.Instance.UploadScore(LevelStarData, success => { });
		
		// The local save is the full AllData JSON, the form Awake reads back.
		LevelStarData = JsonConvert.SerializeObject(AllData);
		PRIDALIN.PlayerPrefsX.SetString("LevelStarsPlayerPref", LevelStarData);
		PRIDALIN.PlayerPrefsX.Save();
    }
    
    /* Deletes the player's scores on Facebook */
    public void uploadResetScore()
    {

		string data = JsonConvert.SerializeObject(AllData.ToEmpty());

		if(PRIDALINMultiplayerSocialManager.Instance.isLoggedIn &&
		   Application.internetReachability != NetworkReachability.NotReachable)
		{
			// Sends DELETE to /me/scores through FB.API; FbDeleted receives the result.
			FB.API("/me/scores", Facebook.HttpMethod.DELETE, FbDeleted);
        }
    }

	public void FbDeleted(FBResult r)
	{
	}



    /* Converts the whole data to a serialized string
     */
    public string SerializeScore()
    {
        return JsonConvert.SerializeObject(AllData.ToDummy());
    }

    /* Gets a serialized string and returns it as a dummy
     */
    public DummyFinalScore DeserializeScore(string data)
    {
        return JsonConvert.DeserializeObject<DummyFinalScore>(data);
    }
}
