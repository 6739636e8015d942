using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player group of this game and its members, as listed by GetAllGroupsIBelong.
/// </summary>
public class PRIDALINGroupEnvelop
{
	public string GroupID;
	public string GroupName;
	public string GameID;
	public bool isMainUserAdmin;

	public PRIDALINUserEnvelope[] Members = new PRIDALINUserEnvelope[0];

	/// <summary>
	/// Asks the game server for the group's members (GetAllMembersByGroupID, answered with a JSON
	/// list of {"UserName": ...}) and replaces Members when the answer arrives. A failed call keeps
	/// the members known before.
	/// </summary>
	public void LoadAllMembers()
	{
		PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"GetAllMembersByGroupID");
		request.AddData("GroupID",GroupID);

		PRIDALINHttpClient client = new PRIDALINHttpClient(PRIDALINMultiplayerSocialManager.WebServiceURL);
		client.SendData(request.EncodeToBytes());
		client.GetResponse((www,success)=>{
			if(success)
			{
				try{
					string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"GetAllMembersByGroupIDResult");

					List<object> jsonResults = (List<object>)ANMiniJSON.Json.Deserialize(result);
					PRIDALINUserEnvelope[] members = new PRIDALINUserEnvelope[jsonResults.Count];

					for(int i = 0; i < jsonResults.Count; i++)
					{
						Dictionary<string,object> jsonItem = (Dictionary<string,object>)jsonResults[i];
						members[i] = new PRIDALINUserEnvelope((string)jsonItem["UserName"]);
					}

					Members = members;
				}catch(Exception e){
					Debug.Log(e.Message + "\n" + e.StackTrace);
				}
			}

			www.Dispose();
		});
	}
}
