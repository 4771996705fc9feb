/*
 * Shop window that lists heart, gold and diamond items in a scrollable grid of WindowUi_ShopItem
 * rows. Init stores the tab to open, and OnWindowPrevShow calls Refresh, which may lock the gold
 * tab, sets the toggles and fills the grid through SelectItemType. Rows report clicks back through
 * SelectItem, which moves the highlight and enables Buy only for affordable items. Cash items are
 * paid through Billing, other items from the player's currencies, and BuyDoneSelectedItem grants
 * the goods.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowUi_Shop : WindowUi
{
    //---------- Static Values,Fields,Properties.




    //---------- Values,Fields,Properties.
    public UIButton buyButton;
    public GameObject selectSprite;
    public UIToggle typeUi_heart;
    public UIToggle typeUi_gold;
    public UIToggle typeUi_diamond;
    public UIScrollView scrollView;
    public UIGrid scrollGrid;
    public GameObject itemPrefab;
    public GameObject purchasingObj;

    /// <summary>
    /// Null whenever no row is highlighted; BuySelectedItem returns early in that case.
    /// </summary>
    private ShopItemData.ItemInfo selectedItem;
    /// <summary>
    /// Pool of row UIs that only grows; rows beyond the current tab's item count are deactivated,
    /// not destroyed.
    /// </summary>
    private List<WindowUi_ShopItem> itemUis = new List<WindowUi_ShopItem>();
    /// <summary>
    /// Read by Refresh on each show, which may switch it from Gold to Diamond.
    /// </summary>
    private ShopItemData.ItemType itemTypeOnStart;
    private bool firstTimeShow = true;

    /// <summary>
    /// Takes effect on the next Refresh, which runs in OnWindowPrevShow.
    /// </summary>
    public void Init(ShopItemData.ItemType itemTypeOnStart)
    {
        this.itemTypeOnStart = itemTypeOnStart;
    }

    void Refresh()
    {
        UnSelectItem();

        var gold_box = typeUi_gold.gameObject.GetComponent<BoxCollider>();
        if (gold_box != null)
        {
            // Gold is locked while the next level is below the tutorial threshold. With
            // clearedLevel 2 and a threshold of 5, 2 + 1 = 3 < 5, so the gold collider is
            // disabled, the tab is dimmed to half alpha, and a Gold start tab falls back to
            // Diamond.
            if (MonoSingleton<MyPlayerInfo>.Instance.clearedLevel + 1 < MonoSingleton<GameData>.Instance.gameSetting.worldMap_ShowTutorialLevl)
            {
                gold_box.enabled = false;
                typeUi_gold.value = false;
                if (itemTypeOnStart == ShopItemData.ItemType.Gold)
                    itemTypeOnStart = ShopItemData.ItemType.Diamond;
                SetAlphaTo(typeUi_gold.gameObject, 0.5f);
            }
            else
            {
                gold_box.enabled = true;
                typeUi_gold.value = true;
                SetAlphaTo(typeUi_gold.gameObject, 1);
            }
        }

        // NGUI's startsActive flags are written once, from the start tab, on the first show only.
        if (firstTimeShow)
        {
            typeUi_heart.startsActive = (itemTypeOnStart == ShopItemData.ItemType.Heart);
            typeUi_gold.startsActive = (itemTypeOnStart == ShopItemData.ItemType.Gold);
            typeUi_diamond.startsActive = (itemTypeOnStart == ShopItemData.ItemType.Diamond);
            firstTimeShow = false;
        }

        // Turning on the start toggle each show reopens that tab even if the player switched tabs
        // last time.
        switch (itemTypeOnStart)
        {
            case ShopItemData.ItemType.Heart: typeUi_heart.value = true; break;
            case ShopItemData.ItemType.Gold: typeUi_gold.value = true; break;
            case ShopItemData.ItemType.Diamond: typeUi_diamond.value = true; break;
        }

        SelectItemType(itemTypeOnStart);
    }

    void SetAlphaTo(GameObject obj, float alpha)
    {
        // Covers every active UIWidget under obj, since inactive children are not returned by this
        // call.
        var uis = obj.GetComponentsInChildren<UIWidget>();
        foreach (var ui in uis)
        {
            ui.alpha = alpha;
        }
    }

    void SelectItemType(ShopItemData.ItemType itemType)
    {
        List<ShopItemData.ItemInfo> itemInfos = MonoSingleton<GameData>.Instance.shopItemData.FindItemInfos(itemType);

        // Only missing rows are created. With 3 pooled rows and 5 items, needCount is 2. With 5
        // rows and 2 items it is negative and nothing is added.
        int needCount = itemInfos.Count - itemUis.Count;
        for (int i = 0; i < needCount; i++)
        {
            var obj = NGUITools.AddChild(scrollGrid.gameObject, itemPrefab);
            var ui = obj.GetComponent<WindowUi_ShopItem>();
            ui.Init(this);
            var drag = obj.GetComponent<UIDragScrollView>();
            drag.scrollView = scrollView;
            itemUis.Add(ui);
        }

        for (int i = 0; i < itemUis.Count; i++)
        {
            var ui = itemUis[i];
            // Rows past the item count are hidden; with 5 rows and 2 items, rows at index 2 to 4
            // are deactivated.
            bool active = i < itemInfos.Count;

            ui.gameObject.SetActive(active);
            if (!active)
                continue;

            ui.SetItem(itemInfos[i]);
        }

        // After activation changes, the grid is repositioned and the scroll view reset. The
        // highlight is then cleared because the rows now show other items.
        scrollGrid.Reposition();
        scrollView.ResetPosition();
        UnSelectItem();
    }

    bool CanBuyItem(ShopItemData.ItemInfo item)
    {
        // Cash items count as buyable here because payment is settled by the store purchase. Other
        // price types need the player's balance to cover the price, truncated to int.
        if (item.priceType == ConstTable.PriceType.Cash)
        {
            return true;
        }
        else
        {
            return MonoSingleton<MyPlayerInfo>.Instance.CanPayThePrice(item.priceType, (int)item.price);
        }
    }

    void UnSelectItem()
    {
        selectSprite.SetActive(false);
        buyButton.isEnabled = false;
        selectedItem = null;
    }

    /// <summary>
    /// Called by name through SendMessage from WindowUi_ShopItem.OnClick, so renaming it breaks row
    /// selection without a compile error. The highlight sprite is reparented under the row and
    /// centred on it.
    /// </summary>
    void SelectItem(WindowUi_ShopItem item)
    {
        selectSprite.transform.parent = item.transform;
        selectSprite.transform.localPosition = Vector3.zero;
        selectSprite.SetActive(true);

        selectedItem = item.itemInfo;
        buyButton.isEnabled = CanBuyItem(selectedItem);
    }

    void BuySelectedItem()
    {
        if (selectedItem == null)
            return;

        // Cash items go through the asynchronous store purchase. Other items are paid at once, and
        // goods are granted only when PayThePrice reports success.
        if (selectedItem.priceType == ConstTable.PriceType.Cash)
        {
            PayTheCash(selectedItem.productId);
        }
        else if (MonoSingleton<MyPlayerInfo>.Instance.PayThePrice(selectedItem.priceType, (int)selectedItem.price))
        {
            BuyDoneSelectedItem();
        }
        else
        {
            Debug.LogWarning("Buy Item> need more money..");
        }
    }

    void PayTheCash(string productId)
    {
        purchasingObj.SetActive(true);
        MonoSingleton<Billing>.Instance.Purchase(productId, PurchaseResult);
    }

    void PurchaseResult(bool isSuccess, PurchasableItem item)
    {
        // The purchasing overlay is hidden on both outcomes before the result is handled.
        purchasingObj.SetActive(false);
        if (isSuccess)
            BuyDoneSelectedItem();
        else
            MonoSingleton<InformMessage>.Instance.Show(MonoSingleton<StringTable>.Instance.Get("popup_shop_alert_buyfail"), 0);
    }

    void BuyDoneSelectedItem()
    {
        // Relies on selectedItem still being set, so UnSelectItem must stay after the grants
        // below.
        Debug.Log(string.Format("Buy Item> price type: {0}, price:{1}", selectedItem.priceType.ToString(), selectedItem.price));

        MonoSingleton<InformMessage>.Instance.Show(MonoSingleton<StringTable>.Instance.Get("popup_shop_alert_buyok"), 0);

        // itemCount is added to the matching currency. Any other item type grants nothing but
        // still shows the success message and fires the buy event.
        if (selectedItem.itemType == ShopItemData.ItemType.Heart)
        {
            MonoSingleton<MyPlayerInfo>.Instance.AddHeart(selectedItem.itemCount, false, "Shop-Buy");
        }
        else if (selectedItem.itemType == ShopItemData.ItemType.Gold)
        {
            MonoSingleton<MyPlayerInfo>.Instance.AddGold(selectedItem.itemCount);
        }
        else if (selectedItem.itemType == ShopItemData.ItemType.Diamond)
        {
            MonoSingleton<MyPlayerInfo>.Instance.AddDiamond(selectedItem.itemCount);
        }

        GlobalPlayEvent.ItemBuy(selectedItem.itemType);
        UnSelectItem();

        // MonsterManager.ExitAtClick 에서 exit될  copy된 monster에 대해서 Recover를 시키는 이슈가 있어서 추가해 놓음
        if (MonsterManager.obj != null)
            MonsterManager.obj.GainItem_Set();
    }

    #region - WindowUis's methods -
    protected override void OnWindowInit()
    {
        typeUi_heart.value = false;
        typeUi_gold.value = false;
        typeUi_diamond.value = false;
    }

    protected override void OnWindowPrevShow()
    {
        purchasingObj.SetActive(false);
        Refresh();
    }

    protected override void OnWindowShow()
    {

    }

    protected override void OnWindowPrevHide()
    {
        // Hiding drops the selection, so a reopened shop starts with Buy disabled.
        UnSelectItem();
    }

    protected override void OnWindowHide()
    {

    }

    protected override void OnAlphaChanged(float alpha)
    {

    }
    #endregion


    /// <summary>
    /// Tab handlers reload the rows without changing itemTypeOnStart, so the next show still opens
    /// on the tab given to Init.
    /// </summary>
    void OnItemTypeClicked_Heart(GameObject obj)
    {
        SelectItemType(ShopItemData.ItemType.Heart);
    }

    void OnItemTypeClicked_Gold(GameObject obj)
    {
        SelectItemType(ShopItemData.ItemType.Gold);
    }

    void OnItemTypeClicked_Diamond(GameObject obj)
    {
        SelectItemType(ShopItemData.ItemType.Diamond);
    }

    void OnBuyClicked(GameObject obj)
    {
        BuySelectedItem();
    }
}
