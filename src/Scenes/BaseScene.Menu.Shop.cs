/*
 * Builds the shop part of the dock. MenuBuildShopList creates a ShopManager from ShopConfig and
 * gives it the list as its item holder, an effects holder on the canvas, two font assets and a row
 * prefab from MenuShopBar. It also adds a crystal explosion emitter on the canvas.
 * MenuBuildPayloadPanel puts six payload animations under one panel and hides them all; the panel
 * itself starts hidden and fully transparent. MenuCoinShower builds both of its coin showers.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The Shop list of the dock, the shop manager with its row prefab, and the payload panel.</summary>
public static partial class BaseScene
{
    static void MenuBuildShopList(RectTransform list)
    {
        // The manager is built with SceneKit.Obj and a null parent, unlike the UI pieces, which go
        // under the canvas or the prefabs.
        ShopManager = SceneKit.Obj<ShopManager>("ShopManager", null);
        ShopManager.Config = ShopConfig;
        ShopManager.shopItemHolder = list;
        ShopManager.effectsHolder = SceneKit.Ui("ShopEffects", Canvas.transform);
        ShopManager.calibiriAsset = new TMP_FontAsset("Calibri SDF");
        ShopManager.anitaAsset = new TMP_FontAsset("Anita SDF");

        // The row prefab is stored in ShopItemBar and the same object is handed to the manager as
        // shopStripPrefab.
        ShopItemBar = MenuShopBar("ShopStrip", menuPrefabs);
        ShopManager.shopStripPrefab = ShopItemBar;

        // The crystal explosion sits on the canvas, is set to CurrencyType.Crystal, and gets its
        // own particle child.
        ShopManager.crystalExplosionEffect = SceneKit.Ui<ImplodingEmitter>("CrystalExplosion", Canvas.transform);
        ShopManager.crystalExplosionEffect.Currency = CurrencyType.Crystal;
        ShopManager.crystalExplosionEffect.particles = MenuParticles("Particles", ShopManager.crystalExplosionEffect.transform);
    }

    /// <summary>A shop row: icon, name, description and the buy button with its price.</summary>
    static ShopItemBar MenuShopBar(string name, Transform parent)
    {
        ShopItemBar bar = SceneKit.Ui<ShopItemBar>(name, parent);
        Transform t = bar.transform;
        // The buy button calls BuyItem; its Cost and Label texts are children of the button
        // itself.
        bar.ActionButton = SceneKit.Button("BuyBtn", t, bar.BuyItem);
        MenuWire(bar, "bg", SceneKit.Image("Background", t), "icon", SceneKit.Image("Icon", t),
            "nameTxt", SceneKit.Text("Name", t), "descTxt", SceneKit.Text("Description", t),
            "costTxt", SceneKit.Text("Cost", bar.ActionButton.transform), "buyTxt", SceneKit.Text("Label", bar.ActionButton.transform));
        return bar;
    }

    /// <summary>
    /// The full-screen animation after a crystal item is bought, one animation per item; the item's
    /// effect fires from it.
    /// </summary>
    static void MenuBuildPayloadPanel()
    {
        PayloadPanel = SceneKit.Ui<PayloadPanel>("PayloadPanel", Canvas.transform);
        Transform t = PayloadPanel.transform;
        // The CanvasGroup's alpha is set to 0, so the panel is fully transparent until something
        // raises it.
        CanvasGroup group = PayloadPanel.gameObject.AddComponent<CanvasGroup>();
        // The background is an Image added straight to the panel object, using the
        // PayloadBackground sprite.
        PayloadPanel.gameObject.AddComponent<Image>().sprite = SceneKit.Sprite("PayloadBackground");
        group.alpha = 0f;

        Boost boost = SceneKit.Ui<Boost>("Boost", t);
        MenuWire(boost, "gauge", SceneKit.Image("Gauge", boost.transform));
        // The coin shower and the gold buff are built by the same helper and differ only in object
        // name.
        CoinShower coinShower = MenuCoinShower("CoinShower", t);
        PayloadBox box = SceneKit.Ui<PayloadBox>("GoldShipment", t);
        MenuWire(box, "box", SceneKit.Image("Box", box.transform).rectTransform, "openEffect", MenuParticles("OpenEffect", box.transform));
        OneShotKill kill = SceneKit.Ui<OneShotKill>("OneShotKill", t);
        MenuWire(kill, "skull", SceneKit.Image("Skull", kill.transform));
        RefreshTimer timer = SceneKit.Ui<RefreshTimer>("RefreshTimer", t);
        MenuWire(timer, "needle", SceneKit.Image("Needle", timer.transform).transform);
        CoinShower goldBuff = MenuCoinShower("GoldBuff", t);

        // All six animations are handled through their shared PayloadAnim type so that one loop
        // can hide them.
        PayloadAnim[] anims = { boost, coinShower, box, kill, timer, goldBuff };
        foreach (PayloadAnim anim in anims)
        {
            anim.gameObject.SetActive(false);
        }

        // Each animation is wired to its own field, along with the CanvasGroup as cnvGrp.
        MenuWire(PayloadPanel, "cnvGrp", group, "boostUI", boost, "coinShowerUI", coinShower, "goldShipmentUI", box,
            "oneShotKillUI", kill, "refreshTimerUI", timer, "goldBuffUI", goldBuff);
        // The panel starts both inactive and at alpha 0.
        PayloadPanel.gameObject.SetActive(false);
    }

    static CoinShower MenuCoinShower(string name, Transform parent)
    {
        // Each shower gets a Coins particle child wired as its coins field.
        CoinShower shower = SceneKit.Ui<CoinShower>(name, parent);
        MenuWire(shower, "coins", MenuParticles("Coins", shower.transform));
        return shower;
    }
}
