/*
 * Shows one of four relive option panels, chosen from the first comma-separated field of SDK
 * string replies, and forwards the relive and close buttons to SDK calls. The same selection runs
 * in Start and in OnEnable, so it is redone each time the object is activated.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using LitJson;
using UnityEngine.SceneManagement;

public class GameRelive : MonoBehaviour
{
    public GameObject jifeiBai, ad, jifeiHei,adVideo;
    // Use this for initialization
    void Start()
    {
        // A first-query 1 shows only adVideo. Otherwise the second query picks the panel, and a
        // first-query 3 also picks jifeiHei. These are separate ifs, so a later match wins: first
        // query 3 with second query 1 shows ad. A second-query value outside 0 to 3 with no
        // first-query 3 leaves the panels as they were.
        string ss = UnityCallSDK.U3dCallSDKReturnString("51", new string[] { "51" });
        string[] parsess = ss.Split(',');
        if (parsess[0] == "1")
        {
            jifeiBai.SetActive(false);
            jifeiHei.SetActive(false);
            ad.SetActive(false);
            adVideo.SetActive(true);
        }
        else
        {
            string jifei = UnityCallSDK.U3dCallSDKReturnString("1", new string[] { "1" });
            string[] parsejifei = jifei.Split(',');
            if (parsejifei[0] == "2" || parsejifei[0] == "3" || parsess[0] == "3")
            {
                jifeiBai.SetActive(false);
                jifeiHei.SetActive(true);
                ad.SetActive(false);
                adVideo.SetActive(false);
            }
            if (parsejifei[0] == "1")
            {
                jifeiBai.SetActive(false);
                jifeiHei.SetActive(false);
                ad.SetActive(true);
                adVideo.SetActive(false);
            }

            if (parsejifei[0] == "0")
            {
                jifeiBai.SetActive(true);
                jifeiHei.SetActive(false);
                ad.SetActive(false);
                adVideo.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        // Repeats Start's selection; on first activation OnEnable runs before Start, so both
        // evaluate it.
        string ss = UnityCallSDK.U3dCallSDKReturnString("51", new string[] { "51" });
        string[] parsess = ss.Split(',');
        if (parsess[0] == "1")
        {
            jifeiBai.SetActive(false);
            jifeiHei.SetActive(false);
            ad.SetActive(false);
            adVideo.SetActive(true);
        }
        else
        {
            string jifei = UnityCallSDK.U3dCallSDKReturnString("1", new string[] { "1" });
            string[] parsejifei = jifei.Split(',');
            if (parsejifei[0] == "2" || parsejifei[0] == "3" || parsess[0] == "3")
            {
                jifeiBai.SetActive(false);
                jifeiHei.SetActive(true);
                ad.SetActive(false);
                adVideo.SetActive(false);
            }
            if (parsejifei[0] == "1")
            {
                jifeiBai.SetActive(false);
                jifeiHei.SetActive(false);
                ad.SetActive(true);
                adVideo.SetActive(false);
            }

            if (parsejifei[0] == "0")
            {
                jifeiBai.SetActive(true);
                jifeiHei.SetActive(false);
                ad.SetActive(false);
                adVideo.SetActive(false);
            }
        }
    }

    public void GetRelive()
    {
        // When query 51 answers 3, the purchase goes through code 51; any other answer sends it
        // through code 1.
        if (UnityCallSDK.U3dCallSDKReturnString("51", new string[] { "51" }).Split(',')[0] == "3")
        {
            UnityCallSDK.U3dCallSDK("51", new string[] { "购买道具" });
        }
        else
        {
            UnityCallSDK.U3dCallSDK("1", new string[] { "购买道具" });
        }
    }
    public void GetVideoRelive()
    {
        UnityCallSDK.U3dCallSDK("51", new string[] { "购买道具" });
    }

    public void ClosePackage()
    {
        // Sends close notice 700 tagged with the code behind the paid panel: 1 when that query
        // answers 2 or 3, else 51 when it answers 3, and nothing otherwise.
        if (UnityCallSDK.U3dCallSDKReturnString("1", new string[] { "1" }).Split(',')[0] == "2" ||
            UnityCallSDK.U3dCallSDKReturnString("1", new string[] { "1" }).Split(',')[0] == "3")
        {
            UnityCallSDK.U3dCallSDK("700", new string[] { "1" });
        }
        else if (UnityCallSDK.U3dCallSDKReturnString("51", new string[] { "51" }).Split(',')[0] == "3")
        {
            UnityCallSDK.U3dCallSDK("700", new string[] { "51" });
        }
    }
}
