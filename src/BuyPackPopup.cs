/*
 * Fills a purchase popup's texts with the selected pack's name and price, the price of the bundle
 * with id "all", and the bundle's percentage saving, then buys either one through a child-lock
 * gate. Init first decides whether store data is available. Without it, both prices fall back to a
 * localized placeholder and the objects in disableIfOffline are hidden. A successful purchase
 * closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPackPopup : UIPopup {
	private bool online = false;
	public string[] textTags = new string[0];
	public Text[] screenTexts = new Text[0];
	public GameObject[] disableIfOffline = new GameObject[0];
	public string infoNameKey = "%pname%", infoValueKey = "%pvalue%", infoAllValueKey = "%allvalue%", infoAllDiscKey = "%alldiscount%";

	protected override void Init()
	{
		ThemePack pack = ThemePackController.instance.GetPackage(GameSettings.selectedPacks);
		ThemePack all = ThemePackController.instance.GetPackage("all");

		// Store data counts as present only when both the selected pack and the "all" bundle have
		// product metadata.
		if((pack.product != null && pack.product.metadata != null) && (all.product != null && all.product.metadata != null))
		{
			online = true;
		}

		string price, all_price, all_discount;
		if(online)
		{
			price = pack.product.metadata.localizedPriceString;
			all_price = all.product.metadata.localizedPriceString;

			// The reference total sums the prices of the packs that have a product, leaving out
			// the bundle itself and packs that start unlocked.
			decimal all_ref = 0;
			for(var i = 0; i < ThemePackController.instance.packList.Count; i++)
			{
				if(ThemePackController.instance.packList[i].product != null && ThemePackController.instance.packList[i].id != "all" && !ThemePackController.instance.packList[i].startsUnlocked)
				{
					all_ref += ThemePackController.instance.packList[i].product.metadata.localizedPrice;
				}
			}
			// Saving as a whole percent: packs summing to 8.00 and a bundle at 4.00 give 1 - 0.5 =
			// 0.5, floored to 50. A result under 1 or over 100 hides the discount and its objects.
			float all_disc_val = (float)all.product.metadata.localizedPrice / (float)all_ref;
			all_disc_val = 1f - all_disc_val;
			all_disc_val = Mathf.Floor(all_disc_val * 100);
			if(all_disc_val < 1 || all_disc_val > 100)
			{
				all_discount = string.Empty;
				for(int i = 0;  i < disableIfOffline.Length; i++)
				{
					disableIfOffline[i].SetActive(false);
				}
			} else {
				all_discount = all_disc_val.ToString("###0");
			}
		} else {
			price = LanguageManager.GetWord("missingprice");
			all_price = LanguageManager.GetWord("missingprice");
			all_discount = string.Empty;
			for(int i = 0;  i < disableIfOffline.Length; i++)
			{
				disableIfOffline[i].SetActive(false);
			}
		}

		// textTags needs at least as many entries as screenTexts, since each text is built from
		// the tag at the same index.
		for(int i = 0; i < screenTexts.Length; i++)
		{
			string temp = LanguageManager.GetWord(textTags[i]);
			temp = temp.Replace(infoNameKey, pack.packName);
			temp = temp.Replace(infoValueKey, price);
			temp = temp.Replace(infoAllValueKey, all_price);
			temp = temp.Replace(infoAllDiscKey, all_discount + "%");
			screenTexts[i].text = temp;
		}

		base.Init();
	}

	public void BuyAll()
	{
		ChildLockPopup.CallChildLock(() => {

			ThemePackController.instance.Purchase("all", BuyResult);

		});
	}

	public void Buy()
	{
		// The purchase starts only once the child-lock puzzle is solved. BuyResult closes the
		// popup on success and leaves it open on failure.
		ChildLockPopup.CallChildLock(() => {

			ThemePackController.instance.Purchase(GameSettings.selectedPacks, BuyResult);


		});
	}

	public void BuyResult(bool result)
	{
		if(result)
		{
			End();
		}
	}
}
