/*
 * Sends crystal-pack purchases to one of two in-app billing back ends, chosen once by init. init
 * reads the text asset "isAmazon". If the text is "YES" it sets isAmazon and requests item data
 * for the five Amazon SKUs; otherwise it initializes the Android billing plugin. Each Buy method
 * first checks network reachability and GameManager's _billingSupported flag. It then passes its
 * pack's product id to whichever store isAmazon selects, or shows a "Could not Connect to Store"
 * box. The five Buy methods differ only in their product ids.
 */
using System;
using UnityEngine;

public static class CrystalBuyer
{
    /// <summary>
    /// Stays false until init sees "YES", so until then every Buy method takes the Android billing
    /// branch.
    /// </summary>
    public static bool isAmazon = false;
	public static void init ()
    {
        TextAsset amazonCheck = (TextAsset)AssetLoader.Load("isAmazon", typeof(TextAsset));
        Debug.Log("IS AMAZON MODE: "+ amazonCheck.text);
        // string.Equals is exact and case-sensitive, so "yes" or "YES" followed by a newline
        // selects the Android path.
        if (amazonCheck.text.Equals("YES"))
        {
            isAmazon = true;
            // The Amazon SKUs here have no "legendsofloot." prefix; the Android product ids passed
            // in the Buy methods do.
            AmazonIAP.initiateItemDataRequest(new string[] { "crystals.5", "crystals.10", "crystals.25", "crystals.50", "crystals.100" });
        }
        else
        {
            string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
            IABAndroid.init(key);
        }
	}

    //these are all buttons you press to buy crystals
    public static void BuyFiveCrystals()
    {
        // Being offline is checked first; in that case only the message box is shown and init is
        // not re-run.
        if (!Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            // When billing is reported unsupported, the message is shown and init runs again, so
            // store setup is repeated before the next tap.
            if (GameManager.GetInstance()._billingSupported)
            {
                if (!isAmazon)
                {
                    IABAndroid.purchaseProduct("legendsofloot.crystals.5");
                }
                else
                {
                    AmazonIAP.initiatePurchaseRequest("crystals.5");
                }
            }
            else
            {
                MessageBox newBox = MessageBox.CreateMessageBox("Could not Connect to Store", string.Empty, "ok");
                // Disabling yes leaves a single-button box whose only option is "ok".
                newBox.SetYesEnabled(false);
                init();
            }
        }
        else
        {
            MessageBox newBox = MessageBox.CreateMessageBox("Could not Connect to Store", string.Empty, "ok");
            newBox.SetYesEnabled(false);
        }
    }
    public static void BuyTenCrystals()
    {
        if (!Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            if (GameManager.GetInstance()._billingSupported)
            {
                if (!isAmazon)
                {
                    // This pack's Android id ends in "ten" while the others end in digits. Store
                    // product ids must match exactly, so each string is paired with its own
                    // listing.
                    IABAndroid.purchaseProduct("legendsofloot.crystals.ten");
                }
                else
                {
                    AmazonIAP.initiatePurchaseRequest("crystals.10");
                }
            }
            else
            {
                MessageBox newBox = MessageBox.CreateMessageBox("Could not Connect to Store", string.Empty, "ok");
                newBox.SetYesEnabled(false);
                init();
            }
        }
        else
        {
            MessageBox newBox = MessageBox.CreateMessageBox("Could not Connect to Store", string.Empty, "ok");
            newBox.SetYesEnabled(false);
        }
    }
    /// <summary>
    /// Same flow as the five-crystal pack, using the 25-crystal ids.
    /// </summary>
    public static void BuyTwentyFiveCrystals()
    {
        if (!Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            if (GameManager.GetInstance()._billingSupported)
            {
                if (!isAmazon)
                {
                    IABAndroid.purchaseProduct("legendsofloot.crystals.25");
                }
                else
                {
                    AmazonIAP.initiatePurchaseRequest("crystals.25");
                }
            }
            else
            {
                MessageBox newBox = MessageBox.CreateMessageBox("Could not Connect to Store", string.Empty, "ok");
                newBox.SetYesEnabled(false);
                init();
            }
        }
        else
        {
            MessageBox newBox = MessageBox.CreateMessageBox("Could not Connect to Store", string.Empty, "ok");
            newBox.SetYesEnabled(false);
        }
    }
    /// <summary>
    /// Same flow, using the 50-crystal ids.
    /// </summary>
    public static void BuyFiftyCrystals()
    {
        if (!Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            if (GameManager.GetInstance()._billingSupported)
            {
                if (!isAmazon)
                {
                    IABAndroid.purchaseProduct("legendsofloot.crystals.50");
                }
                else
                {
                    AmazonIAP.initiatePurchaseRequest("crystals.50");
                }
            }
            else
            {
                MessageBox newBox = MessageBox.CreateMessageBox("Could not Connect to Store", string.Empty, "ok");
                newBox.SetYesEnabled(false);
                init();
            }
        }
        else
        {
            MessageBox newBox = MessageBox.CreateMessageBox("Could not Connect to Store", string.Empty, "ok");
            newBox.SetYesEnabled(false);
        }
    }
    /// <summary>
    /// Same flow, using the 100-crystal ids.
    /// </summary>
    public static void BuyOneHundredCrystals()
    {
        if (!Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            if (GameManager.GetInstance()._billingSupported)
            {
                if (!isAmazon)
                {
                    IABAndroid.purchaseProduct("legendsofloot.crystals.100");
                }
                else
                {
                    AmazonIAP.initiatePurchaseRequest("crystals.100");
                }
            }
            else
            {
                MessageBox newBox = MessageBox.CreateMessageBox("Could not Connect to Store", string.Empty, "ok");
                newBox.SetYesEnabled(false);
                init();
            }
        }
        else
        {
            MessageBox newBox = MessageBox.CreateMessageBox("Could not Connect to Store", string.Empty, "ok");
            newBox.SetYesEnabled(false);
        }
    }
}
