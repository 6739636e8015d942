using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// One request through the engine's WWW: SendData starts a SOAP POST with the body built by
/// PRIDALINRequestBuilder; without SendData, GetResponse fetches the URL with a GET (photos).
/// </summary>
public class PRIDALINHttpClient
{
	public delegate void OnResponse(WWW www,bool success);

	public string ContentType = "text/xml; charset=utf-8";

	string url;
	WWW www;

	public PRIDALINHttpClient(string url)
	{
		this.url = url;
	}

	/// <summary>
	/// Posts the envelope at once. SOAPAction is the service namespace plus the name of the method
	/// element inside the body, quoted as SOAP 1.1 asks.
	/// </summary>
	public void SendData(byte[] data)
	{
		XmlDocument envelope = new XmlDocument();
		envelope.Load(new MemoryStream(data));
		XmlNode call = envelope.GetElementsByTagName("Body",PRIDALINRequestBuilder.SoapNamespace)[0].FirstChild;

		Dictionary<string,string> headers = new Dictionary<string,string>();
		headers["Content-Type"] = ContentType;
		headers["SOAPAction"] = "\"" + call.NamespaceURI + call.LocalName + "\"";

		www = new WWW(url,data,headers);
	}

	/// <summary>
	/// Calls back once the request is done; success means WWW reported no error. The wait runs as
	/// a coroutine of the social manager.
	/// </summary>
	public void GetResponse(OnResponse onResponse)
	{
		if(www == null)
		{
			// No body: a GET, still sending the Content-Type the caller chose.
			Dictionary<string,string> headers = new Dictionary<string,string>();
			headers["Content-Type"] = ContentType;
			www = new WWW(url,null,headers);
		}
		PRIDALINMultiplayerSocialManager.Instance.StartCoroutine(WaitForResponse(www,onResponse));
	}

	IEnumerator WaitForResponse(WWW request,OnResponse onResponse)
	{
		yield return request;

		onResponse(request,string.IsNullOrEmpty(request.error));
	}
}
