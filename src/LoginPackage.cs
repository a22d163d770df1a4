/*
 * Shows a login offer, choosing between hidden, ad and paid layouts from the first comma-separated
 * field of the SDK reply to query 2, and forwards the buy and close buttons to SDK calls.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;

public class LoginPackage : MonoBehaviour
{
    public GameObject jifei, ad, price, adVideo;
    /// <summary>
    /// Static, so it keeps its value across scene loads; the first Start clears it on every path,
    /// so later instances hide themselves unless something sets it true again.
    /// </summary>
    public static bool setactive = true;
    // Use this for initialization
    void Start()
    {
        if (setactive)
        {
            string loginpackage = UnityCallSDK.U3dCallSDKReturnString("2", new string[] { "2" });
            string[] parseloginpackage = loginpackage.Split(',');
            // A first field of 0, or any unlisted value, hides the whole object; 1 shows the ad
            // layout; 2 or 3 shows the paid layout with its price.
            if (parseloginpackage[0] == "0")
            {
                gameObject.SetActive(false);
            }
            else if (parseloginpackage[0] == "1")
            {
                jifei.SetActive(false);
                ad.SetActive(true);
                price.SetActive(false);
                adVideo.SetActive(false);
            }
            else if (parseloginpackage[0] == "2" || parseloginpackage[0] == "3")
            {
                jifei.SetActive(true);
                ad.SetActive(false);
                price.SetActive(true);
                adVideo.SetActive(false);
            }
            else
            {
                gameObject.SetActive(false);
            }
            setactive = false;
        }
        else
        {
            gameObject.SetActive(false);
            setactive = false;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void GetPackage()
    {
        UnityCallSDK.U3dCallSDK("2", new string[] { "购买道具" });
    }

    public void ClosePackage()
    {
        string loginpackage = UnityCallSDK.U3dCallSDKReturnString("2", new string[] { "2" });
        string[] parseloginpackage = loginpackage.Split(',');
        // Sends close notice 700 tagged 2 only when the reply marks the paid layout, that is 2 or
        // 3.
        if (parseloginpackage[0] == "2" || parseloginpackage[0] == "3")
        {
            UnityCallSDK.U3dCallSDK("700", new string[] { "2" });
        }
    }

}
