/*
 * A shop modal with two tabs: a gold tab that buys coin packs through MgrNative.Purchase, and an
 * item tab that spends coins on item bundles. OnInit fills the six coin slots and two item slots
 * from SHOP_PRODUCT once. OnEnter resets the tab to gold, refreshes the coin and owned-item
 * labels, and clears any close action; a close action set with setMethod afterwards runs when the
 * frame leaves. Purchases update UserData, refresh the labels and notify the root with
 * UPDATE_USER_INFO or UPDATE_ITEM_INFO.
 */
using UnityEngine;
using System;
using devpotLib;
public class FrameModalShop : FrameBase {
    Action closeCallback;

    Transform panel_gold;
    Transform panel_item;

    public GameObject contents;
    void Awake()
    {
        if (PlatformToolsManager.Instance.isiPhoneXDevice)
            contents.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
    }
    public override void OnInit(RootBase root)
    {
        base.OnInit(root);
        m_Name = FRAME_NAME.ModalShop;
        m_Type = FRAME_TYPE.Modal;

        // The panels are cached here and used by onTap and the purchase handlers, so those depend
        // on OnInit running first.
        panel_gold = transform.FindChild("contents/panel_gold");
        panel_item = transform.FindChild("contents/panel_item");

        // The six coin slots named item_0 to item_5 map to index i in the SHOP_PRODUCT gold
        // arrays.
        for (int i = 0; i < 6; ++i)
        {
            Transform t = panel_gold.FindChild("item_" + i);
            t.FindChild("sprite_product").GetComponent<UISprite>().spriteName = "ui_shop_img_coin"+i;
            t.FindChild("label_price").GetComponent<UILabel>().text = SHOP_PRODUCT.PRODUCT_PRICE_GOLD[i];

            // When the store price string is null, empty, "Error", "-200" or "0.99 $", the label
            // falls back to PRODUCT_LOCAL_PRICE_GOLD[i]; any other string is shown as is.
            if (SHOP_PRODUCT.PRODUCT_PRICE_GOLD[i] == null 
                || SHOP_PRODUCT.PRODUCT_PRICE_GOLD[i] == "0.99 $"
                || SHOP_PRODUCT.PRODUCT_PRICE_GOLD[i] == string.Empty
                || SHOP_PRODUCT.PRODUCT_PRICE_GOLD[i] == @""
                || SHOP_PRODUCT.PRODUCT_PRICE_GOLD[i] == "Error"
                || SHOP_PRODUCT.PRODUCT_PRICE_GOLD[i] == "-200")
            {
                t.FindChild("label_price").GetComponent<UILabel>().text = SHOP_PRODUCT.PRODUCT_LOCAL_PRICE_GOLD[i].ToString();
            }
            else
            {
                t.FindChild("label_price").GetComponent<UILabel>().text = SHOP_PRODUCT.PRODUCT_PRICE_GOLD[i].ToString();
            }

        }

        // There are two item slots; the amount label shows the bundle size and the price label its
        // coin cost.
        for (int i = 0; i < 2; ++i)
        {
            Transform t = panel_item.FindChild("item_" + i);
            t.FindChild("sprite_product").GetComponent<UISprite>().spriteName = "ui_game_shop_item_" + i;
            t.FindChild("label_amount").GetComponent<UILabel>().text = SHOP_PRODUCT.PRODUCT_AMOUNT_ITEM[i].ToString();
            t.FindChild("label_price").GetComponent<UILabel>().text = SHOP_PRODUCT.PRODUCT_PRICE_ITEM[i].ToString();
            t.FindChild("label_own_title").GetComponent<UILabel>().text = StringTable.SHOP_ITEM_OWN;
        }

        panel_item.FindChild("label_description_0").GetComponent<UILabel>().text = StringTable.SHOP_ITEM_TIP_0;
        panel_item.FindChild("label_description_1").GetComponent<UILabel>().text = StringTable.SHOP_ITEM_TIP_1;
    }
    public override void OnEnter()
    {
        base.OnEnter();
        // Scale grows with aspect ratio: 4:3 gives 1 * 0.68 = 0.68, and 16:9 gives (1.778 - 1.333
        // + 1) * 0.68 = 0.98.
        transform.localScale = Vector3.one * ((float)Screen.width / (float)Screen.height - 1.333333f + 1f) * 0.68f;
        // Because this is cleared here, setMethod must be called after the frame is entered for
        // the action to survive.
        closeCallback = null;
        onTap(0);
        updateGoldText();
        updateItemOwnText();
    }
    public override void OnLeave()
    {
        base.OnLeave();
        if (closeCallback != null)
        {
            closeCallback();
        }
    }
    public void setMethod(Action _closeCallback)
    {
        closeCallback = _closeCallback;
    }
    public void onClickClose()
    {
        MgrSound.instance.PlayFX("sn2");
        m_Root.DetachFrame(m_Name);
    }
    public void onClickItemProduct(GameObject obj)
    {
        MgrSound.instance.PlayFX("sn1");

        // The product index is the last underscore-separated part of the clicked object's name, so
        // a name ending in _1 gives 1.
        string[] sArray = obj.name.Split("_".ToCharArray());
        int index = int.Parse(sArray[sArray.Length - 1]);

        long own = UserData.instance.getCoin();
        long price = SHOP_PRODUCT.PRODUCT_PRICE_ITEM[index];

        // With too few coins nothing is bought, and the alert's action switches to the gold tab.
        if (own < price)
        {
            Action act = () =>
            {

                onTap(0);
            };
            m_Root.ShowAlert(StringTable.NOT_ENOUGH_GOLD, AlertButtonType.OK, act, null, 0);
            return;
        }

        // Items are added before coins are deducted; own and price are longs taken from getCoin
        // and the price table.
        UserData.instance.setItemCount(index, UserData.instance.getItemCount(index) + SHOP_PRODUCT.PRODUCT_AMOUNT_ITEM[index]);
        UserData.instance.setCoin(own - price);

        updateGoldText();
        updateItemOwnText();
        m_Root.Notify(NOTIFICATION_TYPE.UPDATE_USER_INFO, null, null);
        m_Root.Notify(NOTIFICATION_TYPE.UPDATE_ITEM_INFO, null, null);
    }
    public void onClickGoldProduct(GameObject obj)
    {
        MgrSound.instance.PlayFX("sn1");

        string[] sArray = obj.name.Split("_".ToCharArray());
        int index = int.Parse(sArray[sArray.Length - 1]);

        // The coin grant runs only from onComplete, and the string that onComplete receives is
        // ignored.
        Action success = () =>
        {
            m_Root.ShowLoading(false,false);

            UserData.instance.setCoin(UserData.instance.getCoin()+SHOP_PRODUCT.PRODUCT_AMOUNT_GOLD[index]);
            updateGoldText();

            m_Root.Notify(NOTIFICATION_TYPE.UPDATE_USER_INFO, null, null);
        };

        Action<string> onComplete = (data) =>
        {
            success();
        };
        // A failed purchase only removes the loading overlay, without changing coins.
        Action<string> onFail = (error) =>
        {
            m_Root.ShowLoading(false,false);
        };

        m_Root.ShowLoading(true,false);
        MgrNative.instance.Purchase(SHOP_PRODUCT.PRODUCT_SKU_GOLD[index], onComplete, onFail);
    }
    public void onClickTap(GameObject obj)
    {
        MgrSound.instance.PlayFX("sn1");

        if (obj.name.Equals("button_gold"))
        {
            onTap(0);
        }
        else if (obj.name.Equals("button_item"))
        {
            onTap(1);
        }
    }
    /// <summary>
    /// 0 shows gold, and 1 shows items with refreshed counts; any other value changes nothing.
    /// </summary>
    public void onTap(int index = 0)
    {
        if (index == 0)
        {
            panel_gold.gameObject.SetActive(true);
            panel_item.gameObject.SetActive(false);
        }
        if (index == 1)
        {
            panel_gold.gameObject.SetActive(false);
            panel_item.gameObject.SetActive(true);

            updateItemOwnText();
        }
    }
    private void updateGoldText()
    {
        // The coin count is drawn with comma grouping by UtilString.CommaFormat.
        transform.FindChild("contents/panel_userCoin/label_coin").GetComponent<UILabel>().text = devpotLib.UtilString.CommaFormat(UserData.instance.getCoin().ToString());
    }
    private void updateItemOwnText()
    {
        for (int i = 0; i < 2; ++i)
        {
            transform.FindChild("contents/panel_item/item_" + i + "/label_own").GetComponent<UILabel>().text = UserData.instance.getItemCount(i).ToString();
        }
    }
}
