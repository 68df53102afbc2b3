/*
 * Builds Google Analytics collect URLs for event and exception hits and hands each one to
 * IAS_Manager.Instance.ProcessRequest. The constructor caches the screen size, the language and
 * URL-escaped tracking, bundle and version values, so IAS_Manager.Instance must exist before an
 * instance is created.
 */
using UnityEngine;

public class IAS_Analytics
{
	string SWH;
	string DID;
	string PID;
	string BID;
	string AVR;
	string SLA;

	/// <summary>
	/// Screen size is read once here, so hits sent after a resolution change still carry the old
	/// size.
	/// </summary>
	public IAS_Analytics()
	{
		SWH = Screen.width + "x" + Screen.height;
		DID = string.Empty;
		PID = WWW.EscapeURL("YOUR_GA_TRACKING_ID");
		BID = WWW.EscapeURL(IAS_Manager.Instance.BundleID);
		AVR = WWW.EscapeURL(IAS_Manager.Instance.AppVersion);
		SLA = Application.systemLanguage.ToString().ToLower();
	}

	/// <summary>
	/// C, A and L are escaped and sent as the event category, action and label, and V is sent as
	/// the event value, which defaults to 0.
	/// </summary>
	public void LogEvent(string C, string A, string L = null, int V = 0)
	{
		C = WWW.EscapeURL(C);
		A = WWW.EscapeURL(A);
		L = WWW.EscapeURL(L);
		string URL = string.Empty;
		URL += "http://www.google-analytics.com/collect?v=1";
		URL += "&ul="+SLA;
		URL += "&t=event";
		URL += "&sr="+SWH;
		URL += "&an="+BID;
		URL += "&tid="+PID;
		URL += "&aid="+BID;
		URL += "&cid="+DID;
		URL += "&_u=.sB";
		URL += "&av="+AVR;
		URL += "&_v=ma1b3";
		URL += "&ec="+C;
		URL += "&ea="+A;
		URL += "&ev="+V;
		URL += "&el="+L;
		URL += "&qt=2500";
		URL += "&z=185";
		IAS_Manager.Instance.ProcessRequest(URL);
	}


	/// <summary>
	/// F is sent as exf=1 or exf=0.
	/// </summary>
	public void LogError(string D, bool F = false)
	{
		D = WWW.EscapeURL(D);
		string URL = string.Empty;
		URL += "http://www.google-analytics.com/collect?v=1";
		URL += "&ul="+SLA;
		URL += "&t=exception";
		URL += "&sr="+SWH;
		URL += "&an="+BID;
		URL += "&tid="+PID;
		URL += "&aid="+BID;
		URL += "&cid="+DID;
		URL += "&_u=.sB";
		URL += "&av="+AVR;
		URL += "&_v=ma1b3";
		URL += "&exd="+D;
		URL += "&exf="+(F?1:0);
		URL += "&qt=2500";
		URL += "&z=185";
		IAS_Manager.Instance.ProcessRequest(URL);
	}
}
