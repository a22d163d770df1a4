/*
 * Connects the game to an Android Java plugin class for ads and rewards, and runs the timers that
 * decide when to ask it for ads. Outgoing calls go through three static methods that pass a
 * function id and exactly two string parameters to the plugin. SDKCallU3D, ThreadGetState and
 * ReceiveMsg each take a single string from outside and act on it. Awake and Start read
 * comma-separated config strings whose first field is a state, where "1" or "3" means enabled.
 * Update counts the interval-ad, banner and reward-cooldown timers against those values, while
 * SDKCallU3D credits cash through Prefs, hides UI found by name and restores Time.timeScale.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;


public class UnityCallSDK : MonoBehaviour
{
    /// <summary>
    /// Seconds the static timer is reset to after reward id "7" or "57". Start takes it from config
    /// 57, or else 7, and uses 120 when the configured value is "0".
    /// </summary>
    public float time;
    //全屏icon广告
    public static float timer=0;
    //是否开始计时，开始计时为true
    public static bool starttimer=true;
    //需要进入场景开始计时的敌人数量
    public static int enemiesnum=0;
    //50s通知广告，时间
    public float ad50time;
    /// <summary>
    /// ad50bool turns on the interval counter in Update. ad50timer is its threshold in whole
    /// seconds, and ad50time holds the scaled seconds counted so far.
    /// </summary>
    public bool ad50bool;
    public int  ad50timer;

    /// <summary>
    /// Set by the first Awake; any later copy removes only its own component.
    /// </summary>
    public static UnityCallSDK Instance;
    /// <summary>
    /// Once true, Start skips reading the config for time.
    /// </summary>
    public bool getTime;

    /// <summary>
    /// Selects what callback "113" does: 1 loads the scene index saved under "LastLevel", and 2
    /// calls StartScene one second later.
    /// </summary>
    public int loadingindex;
    //true:激活banner30;false：关闭banner30
    public static bool banner30;
    //true:激活banner60;false：关闭banner60
    public static bool banner60;
    /// <summary>
    /// The last of the ids 104, 126, 128 and 129 that Awake finds enabled. Every banner request in
    /// Update and ThreadGetState uses it.
    /// </summary>
    public static string bannerid;
    private static Dictionary<string, GetStateFunc> listEvent = new Dictionary<string, GetStateFunc>();
    /// <summary>
    /// bannerTime30 and bannerTime60 are intervals in seconds. bannerTimer30 and bannerTimer60
    /// count unscaled seconds toward them.
    /// </summary>
    public float bannerTime30;
    public float bannerTimer30;
    public float bannerTime60;
    public float bannerTimer60;
    //是否刷新
    public static bool refreshbanner;
    /// <summary>
    /// jd and the return_ fields hold the last message parsed by ThreadGetState, with its id,
    /// state, timeInterval and act values as strings.
    /// </summary>
    private JsonData jd;
    public string return_Id;
    public string return_State;
    public string return_Time;
    public string return_Act;
    private void Awake()
    {
        
        if (Instance != null)
        {
            // Destroy(this) removes just this component, so the duplicate's game object stays in
            // the scene.
            Destroy(this);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        // Every copy that passes the check is renamed "UnityCallSDK", so it can be found by that
        // name.
        this.gameObject.name = "UnityCallSDK";
        refreshbanner = false;
        // banner30 starts on. It can only be turned off below when an enabled id has a
        // non-positive short interval.
        banner30 = true;

        Input.multiTouchEnabled = true;
        //是否开启banner30s
        if (U3dCallSDKReturnString("104", "104").Split(',')[0] == "1" || U3dCallSDKReturnString("104", "104").Split(',')[0] == "3")
        {
            bannerid = "104";
            //初始化30s/10s时间
            if (float.Parse(U3dCallSDKReturnString("104", "104").Split(',')[1]) > 0)
            {
                bannerTime30 = float.Parse(U3dCallSDKReturnString("104", "104").Split(',')[1]);
            }
            else
            {
                // A later enabled id with a positive interval replaces bannerTime30 but does not
                // set banner30 back to true.
                banner30 = false;
            }
            //初始化60s/30s时间
            bannerTime60 = float.Parse(U3dCallSDKReturnString("104", "104").Split(',')[3]);
        }
        if (U3dCallSDKReturnString("126", "126").Split(',')[0] == "1" || U3dCallSDKReturnString("126", "126").Split(',')[0] == "3")
        {
            bannerid = "126";
            //初始化30s/10s时间
            if (float.Parse(U3dCallSDKReturnString("126", "126").Split(',')[1]) > 0)
            {
                bannerTime30 = float.Parse(U3dCallSDKReturnString("126", "126").Split(',')[1]);
            }
            else
            {
                banner30 = false;
            }
            //初始化60s/30s时间
            bannerTime60 = float.Parse(U3dCallSDKReturnString("126", "126").Split(',')[3]);
        }
        if (U3dCallSDKReturnString("128", "128").Split(',')[0] == "1" || U3dCallSDKReturnString("128", "128").Split(',')[0] == "3")
        {
            bannerid = "128";
            //初始化30s/10s时间
            if (float.Parse(U3dCallSDKReturnString("128", "128").Split(',')[1]) > 0)
            {
                bannerTime30 = float.Parse(U3dCallSDKReturnString("128", "128").Split(',')[1]);
            }
            else
            {
                banner30 = false;
            }
            //初始化60s/30s时间
            bannerTime60 = float.Parse(U3dCallSDKReturnString("128", "128").Split(',')[3]);
        }
        // Because this id is checked last, it overrides bannerid and both intervals whenever it is
        // enabled.
        if (U3dCallSDKReturnString("129", "129").Split(',')[0] == "1" || U3dCallSDKReturnString("129", "129").Split(',')[0] == "3")
        {
            bannerid = "129";
            //初始化30s/10s时间
            if (float.Parse(U3dCallSDKReturnString("129", "129").Split(',')[1]) > 0)
            {
                bannerTime30 = float.Parse(U3dCallSDKReturnString("129", "129").Split(',')[1]);
            }
            else
            {
                banner30 = false;
            }
            //初始化60s/30s时间
            bannerTime60 = float.Parse(U3dCallSDKReturnString("129", "129").Split(',')[3]);
        }
    }
    private void Start()
    {
        Debug.Log("banner30秒刷新时间为：" + bannerTime30);
        Debug.Log("banner60秒刷新时间为：" + bannerTime60);

        if (!getTime)//初始显示全屏icon广告条件：首次打开应用120s后。
        {
            string ptime1 = U3dCallSDKReturnString("57", "57");
            string[] pfg01=ptime1.Split(',');
            // Config 57 is used when enabled, otherwise config 7. If neither is enabled, time
            // keeps its Inspector value and getTime stays false.
            if (pfg01[0]=="1"|| pfg01[0] == "3")
            {
                if (pfg01[1]!="0")
                {
                    time = float.Parse(pfg01[1]);
                    Debug.Log(timer);
                    getTime = true;
                }
                else
                {
                    time = 120;
                    getTime = true;
                }
            }
            else
            {
                //获取本地第一次进入游戏时间
                string ptime = U3dCallSDKReturnString("7", "7");
                string[] pfg = ptime.Split(',');
                if (pfg[0] == "1" || pfg[0] == "3")
                {
                    if (pfg[1] != "0")
                    {
                        time = float.Parse(pfg[1]);
                        Debug.Log(timer);
                        getTime = true;
                    }
                    else
                    {
                        time = 120;
                        getTime = true;
                    }
                }
            }
        }
        //是否开启50s广告 null 1
        string[] ad50 = U3dCallSDKReturnString("106", "106").Split(',');
        // The interval ad is on for state 1 or 3. A value of "0" means 50 seconds; otherwise the
        // value is parsed as an int, so "45" gives 45 and "4.5" throws.
        if (ad50[0]=="1"|| ad50[0] == "3")
        {
            ad50bool = true;
            if (ad50[1]=="0")
            {
                ad50timer = 50;
            }
            else
            {
                ad50timer= int.Parse(ad50[1]);
            }
        }
        else
        {
            ad50bool = false;
        }
    }
    private void Update()
    {
        //运行全屏icon广告
        if (!starttimer)
        {
            // timer counts down only after a reward has set starttimer to false. Once timer
            // reaches 0 or less, starttimer returns to true, e.g. time 120 keeps it false for
            // about 120 seconds.
            if (timer>0)
            {
                timer -= Time.deltaTime;
            }
        }
        if (timer<=0)
        {
            starttimer = true;
        }

        //50s asb
        if (ad50bool)
        {
            // Counting stops while timeScale is 0. Past the threshold, the plugin is asked on
            // every frame until it replies "106", and then the count restarts.
            if (Time.timeScale != 0)
            {
                ad50time += Time.deltaTime;

                if (ad50time >= ad50timer)
                {
                    if (UnityCallSDK.U3dCallSDKReturnid("106", "106") == "106")
                    {
                        ad50time = 0;
                    }
                }
            }
        }
        //banner30 50s asb
        if (banner30)
        {
            
            if (bannerTime30 > 0)
            {
                // Unscaled time keeps the banner count running even while the game is paused with
                // timeScale 0.
                bannerTimer30 += Time.unscaledDeltaTime;

                if (bannerTimer30 >= bannerTime30)
                {
                    // As with the interval ad, the plugin is asked on every frame past the
                    // threshold until its reply equals bannerid.
                    if (UnityCallSDK.U3dCallSDKReturnid(bannerid, bannerid)==bannerid)
                    {
                        bannerTimer30 = 0;
                    }
                }
            }                      
        }
        //banner60 50s asb
        if (banner60)
        {
            
            if (bannerTime60 > 0)
            {
                bannerTimer60 += Time.unscaledDeltaTime;

                if (bannerTimer60 >= bannerTime60)
                {

                    // The long banner is requested once without checking the reply, then control
                    // returns to the short-banner cycle. Callback "150" switches back the other
                    // way.
                    UnityCallSDK.U3dCallSDK(bannerid, bannerid);
                    bannerTimer60 = 0;
                    banner30 = true;
                    banner60 = false;

                }
            }
        }
    }    
    //调用SDK中的方法
    public static void U3dCallSDKForAD(string funcName)
    {
        // The call is made only when the id's own config state is 1 or 3.
        if (U3dCallSDKReturnString(funcName, funcName).Split(',')[0] == "1" || U3dCallSDKReturnString(funcName, funcName).Split(',')[0] == "3")
        {
            U3dCallSDK(funcName, funcName);
        }
    }
    /// <summary>
    /// The plugin class is created on first use by whichever of the three call methods runs first,
    /// and all of them share it.
    /// </summary>
    static AndroidJavaClass U3dPlugin;//Android平台的Java类文件
    const string SDK_JAVA_CLASS = "com.obritra.sdk.U3dPlugin";
    /// <summary>
    /// 调用SDK的方法
    /// </summary>
    /// <param name="funcName"></param>
    /// <param name="obj"></param>
    public static void U3dCallSDK(string funcName, params object[] obj)
    {
        try
        {
            string temp = string.Empty;
            // temp only feeds the log, e.g. ("104", "104") logs "104:104,104,".
            if (obj != null && obj.Length > 0)
            {
                for (int i = 0; i < obj.Length; i++)
                {
                    temp += obj[i].ToString() + ",";
                }
            }
            Debug.Log(funcName + ":" + temp);
            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }
            if (U3dPlugin == null)
            {
                Debug.Log("not find java classcom." + "obritra." + "sdk.U3dPlugin");
                return;
            }
            // The plugin always receives two strings, with "strNull" filling any missing one. With
            // zero or more than two arguments, both stay "strNull".
            string param1 = "strNull";
            string param2 = "strNull";
            if (obj != null && obj.Length == 1)
            {
                param1 = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                param1 = obj[0].ToString();
                param2 = obj[1].ToString();
            }
            U3dPlugin.CallStatic("U3dCallIOS", funcName, param1, param2);
        }
        catch (Exception e)
        {
            // Any exception is logged and swallowed, so callers get no signal that the call
            // failed.
            Debug.Log("not find func" + e);
        }
    }

    /// <summary>
    /// 调用SDK方法并且有返回值 jsonMessage{id,message}
    /// </summary>
    /// <param name="funcName"></param>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static string U3dCallSDKReturnString(string funcName, params object[] obj)
    {
        try
        {
            Debug.Log(funcName);
            string reString = string.Empty;
            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }
            string param1 = "strNull";
            string param2 = "strNull";
            if (obj != null && obj.Length == 1)
            {
                param1 = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                param1 = obj[0].ToString();
                param2 = obj[1].ToString();
            }
            // Returns the plugin's comma-separated reply, which callers split and index.
            reString = U3dPlugin.CallStatic<string>("U3dCallIOSBackString", funcName, param1, param2);
            return reString;
        }
        catch (Exception)
        {
            Debug.Log("not find func");
            // On failure the empty string splits into one empty field, so callers' state checks
            // fail and they take their disabled path.
            return string.Empty;
        }
    }

    /// <summary>
    /// unity收到sdk新方法的返回值
    /// </summary>
    /// <param name="message"></param>
    public void ThreadGetState(string message)
    {
        Debug.Log("收到sdk新方法消息");
        // All four keys are read before the switch, so the message must carry id, state,
        // timeInterval and act.
        jd = JsonMapper.ToObject(message);
        Debug.Log("return_Id:"+jd["id"].ToString());
        return_Id = jd["id"].ToString();
        Debug.Log("return_State"+jd["state"].ToString());
        return_State = jd["state"].ToString();
        return_Time = jd["timeInterval"].ToString();
        return_Act= jd["act"].ToString();
        switch (return_Id)
        {
            //50s
            case "106":
                // An enabled reply pauses the game and requests the ad, and callback "106", "15"
                // or "115" sets timeScale back to 1. In both branches the interval count restarts.
                if (return_State=="1"|| return_State == "3")
                {
                    //显示50s狂暴
                    Time.timeScale = 0;
                    UnityCallSDK.U3dCallSDK("106", "106");
                    ad50time = 0;
                }
                else
                {
                    ad50time = 0;
                }

            break;
            //banner30s/10s
            case "104":
                if (return_State=="1"|| return_State=="3")
                {
                  // The banner shown is the one for bannerid, not necessarily the id in the
                  // message. A positive timeInterval becomes the new short interval, e.g. "20"
                  // sets 20, while "0" keeps the old value.
                  UnityCallSDK.U3dCallSDK(bannerid, bannerid);
                  bannerTimer30 = 0;
                  if (float.Parse(return_Time)>0)
                  {
                        bannerTime30 = float.Parse(return_Time);
                  }
                }
            break;
            case "126":
                if (return_State == "1" || return_State == "3")
                {
                    UnityCallSDK.U3dCallSDK(bannerid, bannerid);
                    bannerTimer30 = 0;
                    if (float.Parse(return_Time) > 0)
                    {
                        bannerTime30 = float.Parse(return_Time);
                    }
                }
                break;
            case "128":
                if (return_State == "1" || return_State == "3")
                {
                    UnityCallSDK.U3dCallSDK(bannerid, bannerid);
                    bannerTimer30 = 0;
                    if (float.Parse(return_Time) > 0)
                    {
                        bannerTime30 = float.Parse(return_Time);
                    }
                }
                break;
            case "129":
                if (return_State == "1" || return_State == "3")
                {
                    UnityCallSDK.U3dCallSDK(bannerid, bannerid);
                    bannerTimer30 = 0;
                    if (float.Parse(return_Time) > 0)
                    {
                        bannerTime30 = float.Parse(return_Time);
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Signature of the handlers stored in listEvent.
    /// </summary>
    public delegate void GetStateFunc(string _message);

    /// <summary>
    /// Unity调用SDK新方法
    /// </summary>
    /// <param name="funcName">方法名称.</param>
    /// <param name="obj">参数.</param>
    public static string U3dCallSDKReturnid(string funcName, params object[] obj)
    {
        Debug.Log("向sdk发送新方法消息：" + funcName);
        try
        {
            Debug.Log(funcName);
            string reString = string.Empty;
            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }
            string param1 = "strNull";
            string param2 = "strNull";
            if (obj != null && obj.Length == 1)
            {
                param1 = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                param1 = obj[0].ToString();
                param2 = obj[1].ToString();
            }
            // Packs its arguments like the other two calls but calls "getAndRe". Update treats a
            // reply equal to the sent id as accepted.
            reString = U3dPlugin.CallStatic<string>("getAndRe", funcName, param1, param2);
            return reString;
        }
        catch (Exception)
        {
            Debug.Log("not find func");
            return string.Empty;
        }
    }

    /// <summary>
    /// sdk调用unity方法
    /// </summary>
    public void SDKCallU3D(string s)
    {
        // s is a callback id. Ids matching no case fall through, and "102", "115" and "150" are
        // handled after the switch.
        switch (s)
        {
            case "1":
                GameController.Instance.Relive();
                break;
            case "2":
                string[] pfg1 = U3dCallSDKReturnString("2", "2").Split(',');
                // Re-queries the same id's config: state 2 or 3 credits 2000, state 1 credits 50,
                // and any other state credits nothing. The login panel is hidden only when cash
                // was credited.
                if (pfg1[0] == "2"|| pfg1[0] == "3")
                {
                    Prefs.Instance.CurrentCash += 2000;
                    GameObject.Find("SettingsCanvas").transform.Find("bg").transform.Find("LoginPanel").gameObject.SetActive(false);
                }
                if (pfg1[0] == "1")
                {
                    Prefs.Instance.CurrentCash += 50;
                    GameObject.Find("SettingsCanvas").transform.Find("bg").transform.Find("LoginPanel").gameObject.SetActive(false);
                }
                break;
            case "3":
                break;
            case "4":
                string[] pfg2 = U3dCallSDKReturnString("4", "4").Split(',');
                // Same state rule as case "2", but a credit hides the luckPackage object instead.
                if (pfg2[0] == "2" || pfg2[0] == "3")
                {
                    Prefs.Instance.CurrentCash += 2000;
                    GameObject.Find("GameController").GetComponent<GameController>().luckPackage.SetActive(false);
                }
                if (pfg2[0] == "1")
                {
                    Prefs.Instance.CurrentCash += 50;
                    GameObject.Find("GameController").GetComponent<GameController>().luckPackage.SetActive(false);
                }
                break;
            case "5":
                break;
            /////doubleCash
            case "6":
                GameObject.Find("GameController").GetComponent<GameController>().winCash.text = "钞票 奖励 \t\t\t\t\t" + 100;
                Prefs.Instance.CurrentCash += 50;
                // Credits 50 and hides the doubleCash object.
                GameController.Instance.doubleCash.SetActive(false);
                break;
            //缓冲奖励
            case "7":
                Prefs.Instance.CurrentCash += 50;
                GameObject.Find("SettingsCanvas").transform.Find("bg").transform.Find("upperStrip").transform.Find("Button").GetComponent<CoinAD>().CoinUI.SetActive(false);
                // Starts the reward cooldown that Update counts down from time.
                starttimer = false;
                timer = time;
                break;
            //new 复活奖励
            case "51":
                GameController.Instance.tip.GetComponentInChildren<Text>().text = "恭喜您复活成功";
                GameController.Instance.tip.SetActive(true);
                // Invoke finds WaitRelive by name, so this string must match the method name, and
                // the revive happens 2 seconds after the tip appears.
                Invoke("WaitRelive", 2.0f);
                break;
            //new doubleCash
            case "56":
                GameController.Instance.tip.GetComponentInChildren<Text>().text = "恭喜您获得100钞票";
                GameController.Instance.tip.SetActive(true);
                GameObject.Find("GameController").GetComponent<GameController>().winCash.text = "钞票 奖励 \t\t\t\t\t" + 100;
                Prefs.Instance.CurrentCash += 50;
                GameController.Instance.doubleCash.SetActive(false);
                break;
            //new缓冲奖励
            case "57":
                GameObject.Find("Main Camera").GetComponent<MainMenuNew>().tip.GetComponentInChildren<Text>().text = "恭喜您获得50钞票";
                //获得server端返回值跳转，然后主界面弹出tip界面
                GameObject.Find("Main Camera").GetComponent<MainMenuNew>().tip.SetActive(true);
                Prefs.Instance.CurrentCash += 50;
                GameObject.Find("SettingsCanvas").transform.Find("bg").transform.Find("upperStrip").transform.Find("Button").GetComponent<CoinAD>().CoinUI.SetActive(false);
                starttimer = false;
                timer = time;
                break;
            //loadingtip
            case "113":
                if (loadingindex == 1)
                {
                    Debug.Log("U3Dmessage：1");
                    // With no saved "LastLevel", GetInt returns 0, so scene index 0 loads.
                    SceneManager.LoadSceneAsync(PlayerPrefs.GetInt("LastLevel"));
                }
                else
                if (loadingindex == 2)
                {
                    Debug.Log("U3Dmessage：2");
                    Invoke("StartScene", 1);
                }
                break;
            //50s广告回调
            case "15":
                // Ends the pause that was set when the interval ad was shown.
                Time.timeScale = 1f;
                break;
            //50sasb
            case "106":
                Time.timeScale = 1;
                break;
        }
        //主menu资源广告s-----------------------------------------------
        if (s == "102")
        {
            string hq= U3dCallSDKReturnString("109", "109");
            string[] pfg = hq.Split(',');
            // Here state 0 or 1 triggers the call, unlike the 1-or-3 rule used elsewhere.
            if (pfg[0] == "0"|| pfg[0] == "1")
            {
                U3dCallSDK("109", "109");
            }
            
        }
        //广告退出触发事件
        if (s == "115")
        {
            UnityEngine.Time.timeScale = 1;
        }
        //主menu资源广告s---------------------------------------------
        //收到显示60377提示退出广告激活后的60显示banner
        if (s == "150")
        {
            // Switches to long-banner mode and clears the short count. Update shows one banner
            // after bannerTime60 and then switches back.
            banner60 = true;
            banner30 = false;
            bannerTimer30 = 0;
            UnityEngine.Debug.Log("60banner开关：" + banner60);
        }
    }
    //延迟复活代码
    public void WaitRelive()
    {
        GameController.Instance.Relive();
    }

    /// <summary>
    /// 调用android原生方法（测试需关闭广告）;
    /// </summary>
    /// <param name="methodName">方法名称.</param>
    /// <param name="successfulCallback">成功回调函数.</param>
    /// <param name="cancelCallback">失败回调函数.</param>
    /// <params name="args">参数.</params>
    public void UnityCallAndroidMethod(string methodName, UnityAction successfulCallback, UnityAction cancelCallback, params object[] args)
    {
        // On every platform, successfulCallback runs at once and synchronously when it is
        // non-null.
        if (Application.platform == RuntimePlatform.Android)
        {
            if(successfulCallback!=null)
            successfulCallback();
        }
        else
        {
            if (successfulCallback != null)
                successfulCallback();
        }
    }


    /// <summary>
    /// 未使用
    /// </summary>
    /// <param name="content">{0:Success,1:Failed}#{1:数据Id}.</param>
    public void UnityCallAndroidMethodCallback(string content)
    {
        // content is "status#id": status "0" runs the success callback, and anything else runs the
        // cancel one. It needs at least one '#'.
        string[] datas = content.Split('#');
        Debug.Log(string.Format("Method Callback id {0} is {1}", datas[1], datas[0]));
        if (datas[0] == "0")
        {
            if (_successfulCallback != null)
                _successfulCallback();
        }
        else
        {
            if (_cancelfulCallback != null)
                _cancelfulCallback();
        }
        // Clearing both callbacks means each stored callback runs at most once.
        _successfulCallback = null;
        _cancelfulCallback = null;
    }
    private UnityAction _successfulCallback = null;
    private UnityAction _cancelfulCallback = null;
    public void StartScene()
    {
        // Called by name through Invoke from callback "113".
        GameObject.Find("GameController").GetComponent<GameController>().startScene();
    }
    /// <summary>
    /// Keyed by id; the first entry for an id is kept, and later duplicates are skipped.
    /// </summary>
    public Dictionary<string, TextureInfo> TextureInfo = new Dictionary<string, TextureInfo>();
    public void ReceiveMsg(string message)
    {
        string result = "no str.";
        // Runs only on Android; on other platforms the call does nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            try
            {
                UnityEngine.Debug.Log("导入图片位置信息开始。");
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        UnityEngine.Debug.Log("导入图片位置信息进行中。");
                        result = jo.Call<string>("GetInfo");
                        UnityEngine.Debug.Log("导入图片位置信息执行Android方法结束。");
                        UnityEngine.Debug.Log(result);

                        // The reply holds nine '@' sections of '#' lists: ids, x, y, text, size,
                        // touming, r, g and b. Entry i takes index i from each list, so every list
                        // needs at least as many items as ids.
                        string[] kai = result.Split('@');
                        string[] id = kai[0].Split('#');
                        string[] px = kai[1].Split('#');
                        string[] py = kai[2].Split('#');
                        string[] text = kai[3].Split('#');
                        string[] textsize = kai[4].Split('#');
                        string[] touming = kai[5].Split('#');
                        string[] r = kai[6].Split('#');
                        string[] g = kai[7].Split('#');
                        string[] b = kai[8].Split('#');

                        for (int i = 0; i < id.Length; i++)
                        {
                            if (!TextureInfo.ContainsKey(id[i]))
                            {
                                TextureInfo.Add(id[i], new TextureInfo(id[i], px[i], py[i], text[i], textsize[i], touming[i], r[i], g[i], b[i]));
                            }

                        }
                        UnityEngine.Debug.Log("导入图片位置信息结束。");
                        UnityEngine.Debug.Log("result = " + result);
                    }
                }

            }
            catch (System.Exception e)
            {
                // Parse errors and short lists are logged here, and any entries added before the
                // failure remain.
                Debug.LogException(e);
            }
        }
    }
}
//获取的签到图片地址信息;
public class TextureInfo
{
    public string Id;
    //UI的位置;
    public Vector2 Pos;
    public string Text;
    public float Textsize;
    //UI的颜色和透明度;
    public Color Color;
    /// <summary>
    /// Built from the strings of one ReceiveMsg entry; numbers are parsed with float.Parse in the
    /// current culture.
    /// </summary>
    public TextureInfo(string id, string x, string y, string text, string textsize, string touming, string r, string g, string b)
    {
        this.Id = id;
        this.Pos = new Vector2(float.Parse(x), float.Parse(y));
        this.Text = text;
        this.Textsize = float.Parse(textsize);
        // Each channel is divided by 255, so "128" gives about 0.502; touming becomes the alpha
        // channel.
        this.Color = new Color(float.Parse(r) / 255f, float.Parse(g) / 255f, float.Parse(b) / 255f, float.Parse(touming) / 255f);
    }
}
