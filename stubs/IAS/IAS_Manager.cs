// Stand-in for IAS_Manager of the outside IAS ad/analytics package: not its code. It holds the app's
// settings and prints each request URL instead of sending it.
using UnityEngine;

public class IAS_Manager {

	public static IAS_Manager Instance = new IAS_Manager();

	public string BundleID = "com.example.game";
	public string AppVersion = "1.0";

	public void ProcessRequest(string url) {
		Debug.Log("request: " + url);
	}
}
