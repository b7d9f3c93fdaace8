/*
 * Opens the shop from the lobby coin panel and checks gold packs bought through the store, items
 * bought with coins, the store price list, and the option menu's reward claim against
 * RewardServer. Store calls appear as "[store]" records; AndroidDevice.StoreAnswersPaid decides
 * whether a purchase is answered as paid. Coin labels are checked in both the shop and the lobby.
 */
using System.Linq;
using Servers;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	const string Gold = "FrameModalShop/contents/panel_gold/";
	const string Item = "FrameModalShop/contents/panel_item/";

	string Text(string path) { return Host.Find(path).GetComponent<UILabel>().text; }
	bool Active(string path) { GameObject go = Host.Find(path); return go != null && go.activeInHierarchy; }

	void OpenShop(long coins)
	{
		StartToLobby();
		// Coins are set before the shop opens so its labels read the new amount.
		UserData.instance.setCoin(coins);
		Run("tap FrameModalAttend/button_ok onClickOk", "tap FrameMainLobby/LeftAnchor/panel_userCoin onClickMenus");
	}

	[Fact]
	public void ShopShowsTheStorePricesAndTheItemsOwned()
	{
		OpenShop(0);
		Assert.Contains("[store] prices [\"$0.99\",\"$1.99\",\"$4.99\",\"$9.99\",\"$19.99\",\"$49.99\"]", Engine.Records);
		Assert.Equal("$4.99", Text(Gold + "item_2/label_price"));
		Assert.Equal("ui_shop_img_coin5", Host.Find(Gold + "item_5/sprite_product").GetComponent<UISprite>().spriteName);
		// The gold tab is shown first, so item rows are inactive.
		Assert.False(Active(Item + "item_0"));

		// The count is set before switching tabs so the owned label reads it.
		UserData.instance.setItemCount(1, 4);
		Run("tap FrameModalShop/contents/button_item onClickTap");
		Assert.False(Active(Gold + "item_0"));
		Assert.Equal("300", Text(Item + "item_1/label_price"));
		Assert.Equal("3", Text(Item + "item_1/label_amount"));
		Assert.Equal("4", Text(Item + "item_1/label_own"));
	}

	[Fact]
	public void UnpaidGoldAddsNoCoinsAndHidesTheLoading()
	{
		OpenShop(10);
		Run("tap " + Gold + "item_0 onClickGoldProduct");
		Assert.Contains("[store] purchase com.example.bounceballking1.gold0: unpaid", Engine.Records);
		Assert.Equal(10, UserData.instance.getCoin());
		// The loading panel must close even though no coins are added.
		Assert.False(Active("RootGame/2DCamera/panel_loading"));
		Assert.True(Active("FrameModalShop"));
	}

	[Fact]
	public void PaidGoldAddsThePackAndTheLobbyFollows()
	{
		OpenShop(10);
		AndroidDevice.StoreAnswersPaid = true;
		// The flag is static, so finally resets it and later tests get unpaid answers again.
		try { Run("tap " + Gold + "item_3 onClickGoldProduct"); }
		finally { AndroidDevice.StoreAnswersPaid = false; }
		Assert.Contains("[store] purchase com.example.bounceballking1.gold3: paid", Engine.Records);
		// 10 coins plus the gold3 pack gives 6510; both labels show it with a thousands separator.
		Assert.Equal(6510, UserData.instance.getCoin());
		Assert.Equal("6,510", Text("FrameModalShop/contents/panel_userCoin/label_coin"));
		Assert.Equal("6,510", Text("FrameMainLobby/LeftAnchor/panel_userCoin/label_coin"));
	}

	[Fact]
	public void EachGoldButtonAsksForItsOwnPack()
	{
		OpenShop(0);
		for (int i = 0; i < 6; i++) Run("tap " + Gold + "item_" + i + " onClickGoldProduct");
		string[] asked = Engine.Records.Where(r => r.StartsWith("[store] purchase")).ToArray();
		// Records follow tap order, so each of the six buttons maps to the SKU at its own index.
		Assert.Equal(SHOP_PRODUCT.PRODUCT_SKU_GOLD.Select(s => "[store] purchase " + s + ": unpaid"), asked);
	}

	[Fact]
	public void StorePriceListFillsThePacksInOrderAndErrorsShowTheLocalPrice()
	{
		StartToLobby();
		// A list of two prices fills only packs 0 and 1; pack 2 keeps its default.
		MgrNative.instance.OnPurchaseItemInfo("[\"1.200 €\",\"Error\"]");
		Assert.Equal("1.200 €", SHOP_PRODUCT.PRODUCT_PRICE_GOLD[0]);
		Assert.Equal("Error", SHOP_PRODUCT.PRODUCT_PRICE_GOLD[1]);
		Assert.Equal("$4.99", SHOP_PRODUCT.PRODUCT_PRICE_GOLD[2]);
		Run("tap FrameModalAttend/button_ok onClickOk", "tap FrameMainLobby/LeftAnchor/panel_userCoin onClickMenus");
		Assert.Equal("1.200 €", Text(Gold + "item_0/label_price"));
		// A price of "Error" shows the local price in the shop instead.
		Assert.Equal(SHOP_PRODUCT.PRODUCT_LOCAL_PRICE_GOLD[1], Text(Gold + "item_1/label_price"));
	}

	[Fact]
	public void ItemForCoinsTakesItsPrice()
	{
		OpenShop(300);
		Run("tap FrameModalShop/contents/button_item onClickTap", "tap " + Item + "item_1 onClickItemProduct");
		// 300 coins buy item 1 exactly, leaving 0, and give its amount of 3.
		Assert.Equal(0, UserData.instance.getCoin());
		Assert.Equal(3, UserData.instance.getItemCount(1));
		Assert.Equal("3", Text(Item + "item_1/label_own"));
		Assert.Equal("0", Text("FrameMainLobby/LeftAnchor/panel_userCoin/label_coin"));
	}

	[Fact]
	public void ItemWithTooFewCoinsChangesNothing()
	{
		// One coin short of the 300 price.
		OpenShop(299);
		Run("tap FrameModalShop/contents/button_item onClickTap", "tap " + Item + "item_0 onClickItemProduct");
		Assert.Equal(StringTable.NOT_ENOUGH_GOLD, Text("FrameModalAlert/contents/label_message"));
		Assert.Equal(299, UserData.instance.getCoin());
		Assert.Equal(0, UserData.instance.getItemCount(0));
		Run("tap FrameModalAlert/contents/button_ok OnOK");
		// After the alert the shop is back on the gold tab.
		Assert.True(Active(Gold + "item_0"));
	}

	void ClaimReward()
	{
		Run("tap FrameMainLobby/LeftAnchor/panel_menu_0/button_option onClickMenus",
			"tap FrameMainLobby/LeftAnchor/panel_menu_0/panel_option/panel_menu/contents/Grid/button_reward onClickOptionMenus",
			"tap FrameModalReward/contents/button_ok onClickButton");
	}

	[Fact]
	public void RewardGrantedToThisDeviceIsGivenOnce()
	{
		StartToLobby();
		Run("tap FrameModalAttend/button_ok onClickOk");
		long coins = UserData.instance.getCoin();
		// The grant is tied to this device's UUID.
		Servers.Part<RewardServer>().Grant(UserData.instance.UUID, 500);
		ClaimReward();
		Assert.Equal("500", Text("FrameModalAlert/contents/panel_reward/label"));
		Assert.Equal(StringTable.REWARD_MESSAGE_0, Text("FrameModalAlert/contents/label_message"));
		Run("tap FrameModalAlert/contents/button_ok OnOK");
		Assert.Equal(coins + 500, UserData.instance.getCoin());

		// The reward modal is still open; a second claim finds nothing left and adds no coins.
		Run("tap FrameModalReward/contents/button_ok onClickButton");
		Assert.Equal(StringTable.REWARD_MESSAGE_1, Text("FrameModalAlert/contents/label_message"));
		Run("tap FrameModalAlert/contents/button_ok OnOK");
		Assert.Equal(coins + 500, UserData.instance.getCoin());
	}

	[Fact]
	public void RewardWithoutAnAnswerGivesNothing()
	{
		StartToLobby();
		Run("tap FrameModalAttend/button_ok onClickOk");
		long coins = UserData.instance.getCoin();
		// Points the game at a local port with nothing listening, so the claim gets no answer.
		Set("GAME_SERVER", "http://127.0.0.1:" + LocalServers.FreePort());
		ClaimReward();
		Assert.Equal(StringTable.REWARD_MESSAGE_1, Text("FrameModalAlert/contents/label_message"));
		Run("tap FrameModalAlert/contents/button_ok OnOK");
		Assert.Equal(coins, UserData.instance.getCoin());
	}
}
