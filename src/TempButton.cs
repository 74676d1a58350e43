/*
 * Drives a hangar shop screen that shows one model from Units at a time, selected by the shared
 * index c.Cur. For that model, it fills the buy and rent text and the Start, Buy and Rent buttons
 * from its GlobalScript.HeliConfig entry and the player's silver and gold. Start loads the loader
 * scene when the config is missing; otherwise it draws the current model. Each click hides every
 * model, steps c.Cur forward or back with wraparound according to IterSigh, and redraws.
 */
using UnityEngine;
using System.Collections.Generic;

public class TempButton : MonoBehaviour
{
	/// <summary>
	/// Must hold at least one entry, since Do indexes it with c.Cur; each entry's IndexInShop
	/// indexes HeliConfig.
	/// </summary>
	public List<HangarModel> Units;

	public CameraAnim c;

	public GameObject StartButton;
	public GameObject BuyButton;
	public GameObject RentButton;

	public UILabel ModelPropLabel;

	public string BuyLine = "";
	public string RentLine = "";
	public string BuyFunds = "";
	public string RentFunds = "";

	/// <summary>
	/// A value of 1 steps forward on click; any other value steps backward.
	/// </summary>
	public int IterSigh = 1;

	/// <summary>
	/// Activates the current model, points c.c at its centre object and records its shop index
	/// globally. It then takes one of four cases: hidden, bought, rented with RentValid &gt;= 0, or
	/// neither (not owned, or a rent with negative RentValid). Every case sets all three buttons
	/// and all four text fields, so nothing from the previous model carries over.
	/// </summary>
	private void Do()
	{
		Units [c.Cur].gameObject.SetActive (true);
		c.c = Units [c.Cur].CenterGameObjectLink.transform;
		GlobalScript.InHangarModelID = Units [c.Cur].IndexInShop;

		// Hidden models skip every price check and show the unavailable text with all buttons off.
		if (GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].GlobalState != GlobalScript.GlobalState.Hidden) {

			// An owned model offers only Start, and every text except the purchased notice is
			// cleared.
			if (GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].State == GlobalScript.GlobalState.Buyed) {
				StartButton.SetActive (true);
				RentButton.SetActive (false);
				BuyButton.SetActive (false);

				BuyLine = Localize.Locales ["military unit purchased"];
				BuyFunds = "";
				RentLine = "";
				RentFunds = "";

			} else {
				if (GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].State == GlobalScript.GlobalState.Rented) {
					// A rent counts as active while RentValid is zero or more; a negative value
					// falls through to the not-owned offers below.
					if (GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].RentValid >= 0) {
						StartButton.SetActive (true);
						RentButton.SetActive (false);

						RentLine = Localize.Locales ["Rent military unit expires after"] + GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].RentValid + Localize.Locales [" hours"];
						RentFunds = "";

						// Price >= 0 selects the silver price; a negative Price sells the model
						// for Price2 gold. Example: Price -1, Price2 50 and GoldCoins 30 give the
						// gold cost line with the insufficient-funds text and Buy hidden.
						if (GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].Price >= 0) {
							// DepencModel -1 means no prerequisite; otherwise that model must
							// already be bought, or Buy stays hidden and no price is shown.
							if (GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].DepencModel != -1) {
								if (GlobalScript.HeliConfig [GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].DepencModel].State != GlobalScript.GlobalState.Buyed) {
									BuyLine = Localize.Locales ["For the purchase of military units, you must have"] + GlobalScript.HeliConfig [GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].DepencModel].ModelName;
									BuyFunds = "";
									BuyButton.SetActive (false);

									goto quitSt;
								}
							}

							if (GlobalScript.SilverCoins < GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].Price) {
                                BuyLine = Localize.Locales["The cost of a military unit "] + "{S}" + GlobalScript.HeliConfig[Units[c.Cur].IndexInShop].Price + " ";
								// The notice is wrapped in NGUI colour markup, which [-] closes.
								BuyFunds = "[00FF00][" + Localize.Locales["Insufficient funds"] + "][-]";

								BuyButton.SetActive (false);
							} else {
                                BuyLine = Localize.Locales["Available purchase"] + " {S}" + GlobalScript.HeliConfig[Units[c.Cur].IndexInShop].Price + " ";
								BuyFunds = "";

								BuyButton.SetActive (true);
							}

							quitSt:;
						} else {
							if (GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].DepencModel != -1) {
								if (GlobalScript.HeliConfig [GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].DepencModel].State != GlobalScript.GlobalState.Buyed) {
									BuyLine = Localize.Locales ["For the purchase of military units, you must have"] + GlobalScript.HeliConfig [GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].DepencModel].ModelName;
									BuyFunds = "";
									BuyButton.SetActive (false);
								
									goto quitGt;
								}
							}

							if (GlobalScript.GoldCoins < GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].Price2) {
                                BuyLine = Localize.Locales["The cost of a military unit "] + "{G}" + GlobalScript.HeliConfig[Units[c.Cur].IndexInShop].Price2 + " ";
								BuyFunds = "[00FF00][" + Localize.Locales["Insufficient funds"] + "][-]";

								BuyButton.SetActive (false);
							} else {
                                BuyLine = Localize.Locales["Available purchase"] + " {G}" + GlobalScript.HeliConfig[Units[c.Cur].IndexInShop].Price2 + " ";
								BuyFunds = "";

								BuyButton.SetActive (true);
                            }
						}

						quitGt:;

						// Skips the rent-offer code, so an active rent shows no rent price and
						// Rent stays hidden.
						goto quit;
					}
				}

                // Not owned: Start is hidden, and the 24-hour rent is always priced in silver
                // against RentPrice.
                StartButton.SetActive(false);

                if (GlobalScript.SilverCoins < GlobalScript.HeliConfig[Units[c.Cur].IndexInShop].RentPrice)
                {
                    RentLine = Localize.Locales["Rent for 24 hours"] + " {S}" + GlobalScript.HeliConfig[Units[c.Cur].IndexInShop].RentPrice + " ";
                    RentFunds = "[00FF00][" + Localize.Locales["Insufficient funds"] + "][-]";

                    RentButton.SetActive(false);
                }
                else
                {
                    RentLine = Localize.Locales["Available for rent for 24 hours"] + " {S}" + GlobalScript.HeliConfig[Units[c.Cur].IndexInShop].RentPrice + " ";
                    RentFunds = "";

                    RentButton.SetActive(true);
                }

                // Same silver-or-gold choice and prerequisite check as the rented case, now
                // alongside the rent offer.
                if (GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].Price >= 0) {
					if (GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].DepencModel != -1) {
						if (GlobalScript.HeliConfig [GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].DepencModel].State != GlobalScript.GlobalState.Buyed) {
							BuyLine = Localize.Locales ["For the purchase of military units, you must have"] + GlobalScript.HeliConfig [GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].DepencModel].ModelName;
							BuyFunds = "";
							BuyButton.SetActive (false);

							goto quitS;
						}
					}

					if (GlobalScript.SilverCoins < GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].Price) {
                        BuyLine = Localize.Locales["The cost of a military unit "] + "{S}" + GlobalScript.HeliConfig[Units[c.Cur].IndexInShop].Price + " ";
                        BuyFunds = "[00FF00][" + Localize.Locales["Insufficient funds"] + "][-]";

						BuyButton.SetActive (false);
					} else {
                        BuyLine = Localize.Locales["Available purchase"] + " {S}" + GlobalScript.HeliConfig[Units[c.Cur].IndexInShop].Price + " ";
                        BuyFunds = "";

						BuyButton.SetActive (true);
					}

					quitS:;
				} else {
					if (GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].DepencModel != -1) {
						if (GlobalScript.HeliConfig [GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].DepencModel].State != GlobalScript.GlobalState.Buyed) {
							BuyLine = Localize.Locales ["For the purchase of military units, you must have"] + GlobalScript.HeliConfig [GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].DepencModel].ModelName;
							BuyFunds = "";
							BuyButton.SetActive (false);

							goto quit;
						}
					}

					if (GlobalScript.GoldCoins < GlobalScript.HeliConfig [Units [c.Cur].IndexInShop].Price2) {
                        BuyLine = Localize.Locales["The cost of a military unit "] + "{G}" + GlobalScript.HeliConfig[Units[c.Cur].IndexInShop].Price2 + " ";
                        BuyFunds = "[00FF00][" + Localize.Locales["Insufficient funds"] + "][-]";

						BuyButton.SetActive (false);
					} else {
                        BuyLine = Localize.Locales["Available purchase"] + " {G}" + GlobalScript.HeliConfig[Units[c.Cur].IndexInShop].Price2 + " ";
                        BuyFunds = "";

						BuyButton.SetActive (true);
					}
				}
			}
			quit:;

			// Buy text, a line break, then rent text.
			ModelPropLabel.text = BuyLine + BuyFunds + System.Environment.NewLine + 
				RentLine + RentFunds;
		} else {
            BuyLine = Localize.Locales["Combat units temporarily unavailable"];
			BuyFunds = "";
			RentLine = "";
			RentFunds = "";

			ModelPropLabel.text = BuyLine + BuyFunds + System.Environment.NewLine + 
				RentLine + RentFunds;

			BuyButton.SetActive(false);
			RentButton.SetActive(false);
			StartButton.SetActive(false);
    	}
	}

	void Start()
	{
		// Every lookup in Do needs HeliConfig, so without it the loader scene is loaded and Do is
		// skipped.
		if (GlobalScript.HeliConfig == null)
		{
			Application.LoadLevel("SimpleLoader");
			return;
		}
		Do ();
	}

	void Update()
	{
	}

	private void OnClick()
	{
		// Hides every model first, so only the one Do re-activates stays visible.
		for (int i = 0; i < Units.Count; i++)
		{
				Units [i].gameObject.SetActive (false);
		}

			if (IterSigh == 1) {
				// Example with 3 units: forward from Cur 2 tests 3 > 3, which fails, so Cur wraps
				// to 0; backward from 0 wraps to 2.
				if (Units.Count > c.Cur + 1) {
					c.Cur++;
				} else {
					c.Cur = 0;
				}
			} else {	
				if (c.Cur == 0) {
					c.Cur = Units.Count - 1;
				}
				else
				{
					c.Cur--;
				}
			}
		Do ();
	}
}
