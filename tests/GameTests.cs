/*
 * Checks purchase crediting, ad status and zombie animation by driving the stub engine's frames.
 * xUnit makes a new instance per test: field initializers start a receipt server, the constructor
 * resets the static state the scripts and stubs keep and captures console output, and Dispose
 * unloads the scene and stops the server. A test loads the scene, runs frames until idle, makes a
 * call, then runs frames again so the billing stub's posted answers and the receipt check complete
 * before asserting. PlayerPrefs is never reset, so credit checks compare against totals read at
 * the test's start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

// The scripts keep static state: the tests run one at a time (one class), each on a fresh scene.
public class GameTests : IDisposable
{
	ReceiptServer server = Scene.StartReceiptServer();
	Scene scene;
	StringWriter log = new StringWriter();
	/// <summary>
	/// The GAManager singleton outlives scene unloads, so all tests share this one list, cleared in
	/// the constructor.
	/// </summary>
	List<string> gaEvents = SingeltonBase<GAManager>.Instance.events;

	public GameTests()
	{
		// Reset by reflection because the field is private and static; otherwise it would keep the
		// value an earlier test left.
		typeof(InAppHandler).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		InAppHandler.areAdsDisabled = false;
		AdManager.bannerHidden = false;
		GoogleIAB.purchasesPaid = false;
		GoogleIAB.ownedPurchases.Clear();
		gaEvents.Clear();
		// Captures Debug.Log output so tests can search the log text.
		Console.SetOut(log);
	}

	public void Dispose()
	{
		if (scene != null)
			scene.Unload();
		server.Stop();
	}

	void startUp()
	{
		scene = Scene.Load(server.url);
		Engine.RunUntilIdle();
	}

	/// <summary>
	/// Paid and approve are set only after startup, and the purchase runs outside Engine.Run, so an
	/// exception from it fails the test.
	/// </summary>
	void buyPaid(Action purchase, bool approve)
	{
		startUp();
		GoogleIAB.purchasesPaid = true;
		server.approve = approve;
		purchase();
		Engine.RunUntilIdle();
	}

	static void own(string productId)
	{
		GoogleIAB.ownedPurchases.Add(new GooglePurchase { productId = productId });
	}

	[Fact]
	public void StartUpConsumesOwnedCoinsAndReportsAdsShown()
	{
		own(InAppHandler.InAppID_Coins3);
		startUp();
		Assert.Empty(GoogleIAB.ownedPurchases);
		Assert.Contains("Ad Status = False", log.ToString());
		Assert.False(AdManager.bannerHidden);
	}

	[Fact]
	public void ApprovedPaidPurchasesCreditCoinsAndCash()
	{
		int coins = PreferenceManager.getPlayerCoins();
		int cash = PreferenceManager.getPlayerCash();
		List<int> purchased = new List<int>();
		InAppHandler.CashPurchased += purchased.Add;
		try
		{
			buyPaid(InAppHandler.Purchase_Coins1, true);
			InAppHandler.Purchase_Cash3();
			Engine.RunUntilIdle();
		}
		finally
		{
			// Removed in finally so the static event does not keep this list alive for later
			// tests.
			InAppHandler.CashPurchased -= purchased.Add;
		}
		Assert.Equal(coins + InAppHandler.Coins1, PreferenceManager.getPlayerCoins());
		Assert.Equal(cash + InAppHandler.Cash3, PreferenceManager.getPlayerCash());
		Assert.Equal(new List<int>{InAppHandler.Coins1, InAppHandler.Cash3}, purchased);
		Assert.Equal(PreferenceManager.getPlayerCoins().ToString(), scene.coins.text);
		Assert.Equal(PreferenceManager.getPlayerCash().ToString(), scene.cash.text);
		Assert.Contains("Design IAPScreen:AddGold:BuyGold30:Success", gaEvents);
		Assert.Contains("Business Store:IAP:Success: USD 199", gaEvents);
		// Both purchases end up consumed, leaving nothing owned.
		Assert.Empty(GoogleIAB.ownedPurchases);
	}

	[Fact]
	public void RefusedOrUnansweredReceiptCreditsNothing()
	{
		int coins = PreferenceManager.getPlayerCoins();
		buyPaid(InAppHandler.Purchase_Coins1, false);
		// The first receipt is refused ("002"); with the server stopped, the second receipt POST
		// gets no answer, so approve no longer matters and Coins1 and Coins2 both stay owned:
		// count 2.
		server.Stop();
		server.approve = true;
		InAppHandler.Purchase_Coins2();
		Engine.RunUntilIdle();
		Assert.Equal(coins, PreferenceManager.getPlayerCoins());
		Assert.Equal(2, GoogleIAB.ownedPurchases.Count);
	}

	[Fact]
	public void UnpaidPurchaseIsCanceledAndLogged()
	{
		bool canceled = false;
		startUp();
		InAppHandler.InAppCanceled += delegate { canceled = true; };
		// Unpaid, the billing stub answers with a user-canceled failure on the next frame.
		InAppHandler.Purchase_Coins1();
		Engine.RunUntilIdle();
		Assert.True(canceled);
		Assert.Contains("Design IAPScreen::Fail", gaEvents);
		Assert.Empty(GoogleIAB.ownedPurchases);
	}

	[Fact]
	public void ItemAlreadyOwnedRequeriesAndConsumes()
	{
		startUp();
		// Owned only after startup, so the startup inventory never saw it and the purchase fails
		// as Item Already Owned.
		own(InAppHandler.InAppID_Cash2);
		InAppHandler.Purchase_Cash2();
		Engine.RunUntilIdle();
		Assert.Empty(GoogleIAB.ownedPurchases);
	}

	[Theory]
	[InlineData("Purchase_AdRemoval")]
	[InlineData("restorePurchase")]
	[InlineData("RestorePurchases")]
	public void BuyingOrRestoringAdRemovalDisablesAds(string call)
	{
		startUp();
		// Clears startup output so only ad-status lines from this call are checked.
		log.GetStringBuilder().Clear();
		// Buying needs a paid, approved purchase; the restore calls need the product already
		// owned.
		if (call == "Purchase_AdRemoval")
			GoogleIAB.purchasesPaid = server.approve = true;
		else
			own(InAppHandler.InAppID_AdRemoval);
		Engine.Run(delegate { typeof(InAppHandler).GetMethod(call).Invoke(scene.handler, null); });
		Engine.RunUntilIdle();
		Assert.True(InAppHandler.areAdsDisabled);
		Assert.True(AdManager.bannerHidden);
		Assert.Contains("Ad Status = True", log.ToString());
		Assert.DoesNotContain("Ad Status = False", log.ToString());
	}

	[Fact]
	public void ShowCustomInAppCreditsItsProduct()
	{
		int coins = PreferenceManager.getPlayerCoins();
		buyPaid(delegate { InAppHandler.showCustomInApp(InAppHandler.InAppID_Coins3); }, true);
		Assert.Equal(coins + InAppHandler.Coins3, PreferenceManager.getPlayerCoins());
		Assert.Equal(PreferenceManager.getPlayerCoins().ToString(), scene.coins.text);
	}

	[Theory]
	[InlineData(ZombieAnimationHandler.AnimState.Running, 0)]
	[InlineData(ZombieAnimationHandler.AnimState.fire_pose, 1)]
	[InlineData(ZombieAnimationHandler.AnimState.death_standing, 2)]
	[InlineData(ZombieAnimationHandler.AnimState.Hit, 3)]
	[InlineData(ZombieAnimationHandler.AnimState.fire0, 4)]
	[InlineData(ZombieAnimationHandler.AnimState.fire, 4)]
	public void PlayAnimationSetsAnimValue(ZombieAnimationHandler.AnimState state, int anim)
	{
		startUp();
		Animator animator = scene.zombie.GetComponent<Animator>();
		// Seeded with 7 so even the expected 0 for Running proves playAnimation wrote the value.
		animator.SetInteger("Anim", 7);
		scene.zombie.GetComponent<ZombieAnimationHandler>().playAnimation(state);
		Assert.Equal(anim, animator.GetInteger("Anim"));
	}

	[Fact]
	public void PlayAnimationBeforeStartChangesNothing()
	{
		// Frames are not run, so the handler's queued Start has not happened yet.
		scene = Scene.Load(server.url);
		scene.zombie.GetComponent<ZombieAnimationHandler>().playAnimation(ZombieAnimationHandler.AnimState.Hit);
		Assert.Equal(0, scene.zombie.GetComponent<Animator>().GetInteger("Anim"));
	}

	[Fact]
	public void RecoverHitPlaysIdle()
	{
		startUp();
		scene.zombie.SendMessage("recoverHit");
		Assert.Equal("idle", scene.zombie.GetComponent<Animation>().clip.name);
	}

	[Fact]
	public void CalculateMD5HashOfKnownText()
	{
		startUp();
		// MD5 of "abc" as uppercase hex.
		Assert.Equal("900150983CD24FB0D6963F7D28E17F72", scene.handler.CalculateMD5Hash("abc"));
	}
}
