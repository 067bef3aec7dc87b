// Stand-in for the game's ad service (not rebuilt): the banner is only a flag.
using UnityEngine;

public class AdManager
{
	public static bool bannerHidden = false;

	public static void HideAdmobBanner()
	{
		bannerHidden = true;
		Debug.Log("AdManager: banner hidden");
	}
}
