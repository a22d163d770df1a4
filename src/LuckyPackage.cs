/*
 * Shows the lucky offer with an ad or a paid layout, chosen from the first comma-separated field
 * of the SDK reply to query 4, and forwards the buy and close buttons to SDK calls. The choice
 * runs in both Start and OnEnable, so each activation, such as GameController enabling it after a
 * win, asks the SDK again.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;

public class LuckyPackage : MonoBehaviour
{
    public GameObject jifei, ad, price, adVideo;
    // Use this for initialization
    void Start()
    {
        string luckPackage = UnityCallSDK.U3dCallSDKReturnString("4", new string[] { "4" });
        string[] parseluckPackage = luckPackage.Split(',');
        // A reply of 0 or an unlisted value deactivates this object; 1 shows the ad layout, and 2
        // or 3 the paid layout with price. Unlike OnEnable, this pass leaves adVideo as it is.
        if (parseluckPackage[0] == "0")
        {
            gameObject.SetActive(false);
        }
        else if (parseluckPackage[0] == "1")
        {
            jifei.SetActive(false);
            ad.SetActive(true);
            price.SetActive(false);
        }
        else if (parseluckPackage[0] == "2" || parseluckPackage[0] == "3")
        {
            jifei.SetActive(true);
            ad.SetActive(false);
            price.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        string luckPackage = UnityCallSDK.U3dCallSDKReturnString("4", new string[] { "4" });
        string[] parseluckPackage = luckPackage.Split(',');
        if (parseluckPackage[0] == "0")
        {
            gameObject.SetActive(false);
        }
        else if (parseluckPackage[0] == "1")
        {
            jifei.SetActive(false);
            ad.SetActive(true);
            price.SetActive(false);
            adVideo.SetActive(false);
        }
        else if (parseluckPackage[0] == "2" || parseluckPackage[0] == "3")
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
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void GetPackage()
    {
        UnityCallSDK.U3dCallSDK("4", new string[] { "购买道具" });
    }

    public void ClosePackage()
    {
        string luckPackage = UnityCallSDK.U3dCallSDKReturnString("4", new string[] { "4" });
        string[] parseluckPackage = luckPackage.Split(',');
        // Only a paid layout, 2 or 3, sends close notice 700 tagged 4.
        if (parseluckPackage[0] == "2" || parseluckPackage[0] == "3")
        {
            UnityCallSDK.U3dCallSDK("700", new string[] { "4" });
        }
    }
}
