// Stand-ins for two Android services that can't run here: AppsSavvyAndroid (ads) and HeyzapLib
// (check-ins). They show nothing and write one line each.
using UnityEngine;

public static class AppsSavvyAndroid
{
	public static void initAndShowAd(string appId, string path, string a, string b) { Engine.trace("ad requested: " + path); }
}

public static class HeyzapLib
{
	public static void checkin() { Engine.trace("check-in sent"); }
}
