/*
 * Lists pending social requests: showing the screen fetches them asynchronously and adds one frame
 * per request to the grid, and hiding destroys the frames and clears both lists. AcceptRequest
 * splits the requests into send and ask groups and accepts each group through the SDK request
 * center.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class RequestScreen : View
{
	public GameObject requestFramePrefab;
	public UIGrid grid;

	private List<Request> requestList = new List<Request>();

	private List<GameObject> frameRefList = new List<GameObject>();

	public override void OnShowEvent()
	{
		base.OnShowEvent();

		LoadMessages();
	}

	public override void OnHideEvent()
	{
		base.OnHideEvent();

		Reset();
	}

	private void Reset()
	{
		foreach(GameObject go in frameRefList)
		{
			GameObject.Destroy(go);
		}

		frameRefList.Clear();
		requestList.Clear();
	}

	private void LoadMessages()
	{
		PPLSDK.RequestCenter.GetMessage((List<Request> reqs)=>{
		
			requestList = reqs;
			foreach(Request req in requestList)
			{
				// Each frame's label joins the action type and item type as "Action:<action>|
				// Item:<item>".
				GameObject go = CreateFrame(req.fromSocialId, "Action:" + req.actionType + "| Item:" + req.itemType);

				frameRefList.Add(go);
			}

		});
		
	}

	private GameObject CreateFrame(string socialID, string description)
	{
		GameObject go = (GameObject)Instantiate(requestFramePrefab, Vector3.zero, Quaternion.identity);

		grid.AddChild(go.transform, true);
		
		go.transform.localScale = new Vector3(3f, 0.8f, 1f);
		UILabel label = go.GetComponentInChildren<UILabel>();
		label.text = description;

		return go;
	}

	public void AcceptRequest()
	{
		List<Request> sendList = requestList.Where((Request m) => m.actionType == Request.RequestActionType.Send).ToList();    

		List<Request> askList = requestList.Where((Request m) => m.actionType == Request.RequestActionType.Ask).ToList();

		Debug.Log(sendList.Count.ToString()+"|"+askList.Count.ToString());

		// An empty group is not sent, and only the ask group's result clears the screen.
		if(sendList.Count != 0)
		{
			PPLSDK.RequestCenter.AcceptSendRequest(sendList, (bool success)=>{

				if(success)
				{
					Debug.Log ("Accepted All send Request!");
				}
			});
		}

		if(askList.Count != 0)
		{
			PPLSDK.RequestCenter.AcceptAskRequest(askList, (bool success)=>{
				if(success)
				{
					Debug.Log ("Accepted All ask Request!");
					Reset();
				}
			});
		}
		else
		{
			// With no ask requests the frames are cleared right away, without waiting for the send
			// result.
			Reset();
		}

	}

}
