// Prefabs of the UI rows the game instantiates: quest rows, knife buttons, product buttons, product icons.
// Button listeners are method groups of the row's own components, so a clone's button calls the clone.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

static partial class Content
{
    static void BuildRows()
    {
        QuestRow = BuildQuestRow();
        KnifeRow = BuildKnifeRow();
        ProductRow = BuildProductRow();
        ProductIcon = B.Ui("ProductIcon", null);
        B.Add<Image>(ProductIcon);
    }

    static GameObject BuildQuestRow()
    {
        GameObject row = B.Ui("QuestRow", null);
        Transform t = row.transform;
        GameObject barGo = B.Ui("Bar", t);
        var fill = (RectTransform)B.Image(barGo.transform, "Fill").transform;
        var bar = B.Add<MyBar>(barGo, "barRect", fill);
        var stars = new EnableDisableStar[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject star = B.Ui("Star" + i, t);
            GameObject on = B.Image(star.transform, "On", null, false).gameObject;
            GameObject off = B.Image(star.transform, "Off").gameObject;
            stars[i] = B.Add<EnableDisableStar>(star, "enabledStar", on, "disabledStar", off);
        }
        GameObject rewardParent = B.Ui("Reward", t);
        Button reward = B.Button(rewardParent.transform, "RewardButton", null);
        var rewardText = B.Label(reward.transform, "Prize", "");
        GameObject completed = B.Ui("Completed", t, false);
        B.Label(completed.transform, "Text", "@UI/quest_completed");
        GameObject locked = B.Ui("Locked", t, false);
        var questButton = B.Add<QuestUiButton>(row, "bar", bar, "title", B.Label(t, "Title", ""), "description", B.Label(t, "Description", ""),
            "progress", B.Label(t, "Progress", ""), "miniature", B.Image(t, "Miniature"), "stars", stars,
            "rewardButton", reward, "rewardParent", rewardParent, "completedParent", completed, "rewardText", rewardText,
            "getPrizeParticles", B.Particles(t, "PrizeParticles", 20, 0.8f), "borderSelect", B.Ui("Border", t, false),
            "buttonParticles", B.Ui("ButtonParticles", t, false), "locked", locked);
        reward.onClick.AddListener(questButton.GivePrize);
        return row;
    }

    static GameObject BuildKnifeRow()
    {
        GameObject row = B.Ui("KnifeButton", null);
        Transform t = row.transform;
        B.Add<Image>(row);
        GameObject lockGo = B.Image(t, "Lock").gameObject;
        var knife = B.Add<KnifeUIButton>(row, "knifeImage", B.Image(t, "Knife"), "lockImage", lockGo,
            "price", B.Label(lockGo.transform, "Price", ""));
        B.Add<Button>(row).onClick.AddListener(knife.OnClick);
        return row;
    }

    static GameObject BuildProductRow()
    {
        GameObject row = B.Ui("ProductButton", null);
        Transform t = row.transform;
        Button buy = B.Button(t, "Buy", "@UI/buy");
        Button play = B.Button(t, "PlayProduct", "@UI/play");
        var product = B.Add<SliceableBuyButton>(row, "productImage", B.Image(t, "Product"), "buySprite", B.Sprite("Buy", 1, 1),
            "buyButton", buy.gameObject, "price", B.Label(buy.transform, "Price", ""),
            "highScore", B.Label(play.transform, "Best", ""), "switchButton", play.gameObject);
        buy.onClick.AddListener(product.Buy);
        play.onClick.AddListener(product.Buy);
        return row;
    }
}
