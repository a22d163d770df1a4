/*
 * Runs one level: it removes enemies carried over as dead, counts the rest, and arms the saved
 * weapon. Each frame it then checks for player death, no bullets or reserve left, or all enemies
 * down, and two seconds later shows the lose or win panel. The static UnityCallSDK.enemiesnum
 * carries the removal count across reloads: Relive adds kills to it, Awake destroys that many
 * children, Start subtracts it, and level end, Menu and Next clear it. Winning saves completion
 * and cash, and SDK string replies decide which offer panels appear.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using ChartboostSDK;

public class GameController : MonoBehaviour
{
    private static GameController myInstance;
    [Header("Canvas Gameobjects")]
    public GameObject HUD;
    public GameObject gameOver, gameWin, loading, pausePanel, luckPackage, doubleCash;
    [Header("Text Objects")]
    public Text gameOverText;
    public Text healthText, enemiesText, ammo_bulletsText;
    public Text winCash;
    public Text totalCash;

    public FPSPlayer FPSPlayerComponent;
    public int winReward;

    bool isGameover;
    public static int bulletsLeft, ammoLeft;
    AI[] npcAIs;
    int totalEnemies, deadEnemies;
    WeaponsInfo weaponsInfo;
    public GameObject enemies;
    public GameObject tip;

    public static GameController Instance
    {
        get
        {
            if (myInstance == null)
            {
                myInstance = FindObjectOfType(typeof(GameController)) as GameController;
            }
            return myInstance;
        }
    }

    void Awake()
    {
        Chartboost.cacheInterstitial(CBLocation.Default);
        // Holds the weapon table that SetupWeapon and SelectWeapon index with the saved weapon
        // choice, so it has to be loaded here before Start runs.
        weaponsInfo = Resources.Load("Data/Weapons/WeaponsInfo") as WeaponsInfo;

        gameOver.SetActive(false);
        isGameover = false;

        // Removes the first enemiesnum children of the enemies root, the count that Relive carried
        // over from the previous attempt; with zero, every enemy stays.
        if (UnityCallSDK.enemiesnum != 0)
        {
            for (int i = 0; i < UnityCallSDK.enemiesnum; i++)
                Destroy(enemies.transform.GetChild(i).gameObject);
        }

        // Destroy is deferred until later in the frame, so this search still finds the AIs just
        // marked for removal, and Start compensates by subtracting enemiesnum. Example: 12 AIs
        // found with enemiesnum 4 gives totalEnemies 8, if each removed child holds one AI.
        npcAIs = FindObjectsOfType<AI>();
    }

    void OnEnable()
    {
        SubscribeNPCDeath();
    }

    void OnDisable()
    {
        UnsubscribeNPCDeath();
    }

    void SubscribeNPCDeath()
    {
        foreach (AI npcAI in npcAIs)
        {
            npcAI.Died += OnNPCDied;
        }
    }

    void UnsubscribeNPCDeath()
    {
        foreach (AI npcAI in npcAIs)
        {
            npcAI.Died -= OnNPCDied;
        }
    }

    void OnNPCDied(object sender, System.EventArgs e)
    {
        deadEnemies++;
    }

    void Start()
    {
        MusicController.Music.lowVolume();
        SetupWeapon();
        SelectWeapon();
        totalEnemies = npcAIs.Length - UnityCallSDK.enemiesnum;
    }

    void Update()
    {
        FPSPlayerComponent.FPSWalkerComponent.sprintActive = FPSPlayerComponent.InputComponent.sprintHold;

        // The three end checks share isGameover, so only the first one met schedules a panel. If
        // health and ammo run out in the same frame, the death text wins because it is tested
        // first.
        if (FPSPlayerComponent.HitPoints < 1f && !isGameover)
        {
            isGameover = true;
            gameOverText.text = "您已死亡";
            Invoke("GameOver", 2);
        }

        if (bulletsLeft <= 0 && ammoLeft <= 0 && !isGameover)
        {
            isGameover = true;
            gameOverText.text = "弹药耗尽";
            Invoke("GameOver", 2);
        }

        // If nothing is left after the subtraction, totalEnemies is 0 and this holds on the first
        // frame, completing the level at once.
        if (deadEnemies >= totalEnemies && !isGameover)
        {
            isGameover = true;
            Invoke("LevelComplete", 2);
        }

        string currentHealth = ((int)FPSPlayerComponent.HitPoints).ToString();
        healthText.text = currentHealth;

        string lastBullets = bulletsLeft.ToString() + " \\ " + ammoLeft.ToString();
        ammo_bulletsText.text = lastBullets;

        string dead_total = deadEnemies.ToString() + " \\ " + totalEnemies.ToString();
        enemiesText.text = dead_total;

        // Reserve colour bands: 10 or less is red, 11 to 20 yellow, above that white; for example
        // 15 shows yellow.
        if (ammoLeft <= 10)
        {
            ammo_bulletsText.color = Color.red;
        }
        else if (ammoLeft <= 20)
        {
            ammo_bulletsText.color = Color.yellow;
        }
        else
        {
            ammo_bulletsText.color = Color.white;
        }

        if (FPSPlayerComponent.HitPoints <= 20)
        {
            healthText.color = Color.red;
        }
    }

    void GameOver()
    {
        gameOver.SetActive(true);
        HUD.SetActive(false);
    }

    void LevelComplete()
    {
        // Saves completion under the key complete<n>, with n one above the selected level index,
        // which is the same key form LevelButton reads to unlock its buttons.
        int currentPlayingLvl = LevelSelection.selectedLvlIdx + 1;
        if (PlayerPrefs.GetInt("complete" + currentPlayingLvl, 0) == 0)
        {
            PlayerPrefs.SetInt("complete" + currentPlayingLvl, 1);
        }

        winCash.text = "钞票 奖励 \t\t\t\t\t" + winReward;
        Prefs.Instance.CurrentCash += winReward;
        totalCash.text = Prefs.Instance.CurrentCash.ToString();

        gameWin.SetActive(true);
        HUD.SetActive(false);

        // Each SDK reply is split on commas and only the first field is tested. The luck panel
        // shows if this first query answers 1 or 3; otherwise a second query answering 1, 2 or 3
        // also shows it.
        string getluck = UnityCallSDK.U3dCallSDKReturnString ("54", new string[] { "54" });
        string[] parsegetluck = getluck.Split (',');
        if (parsegetluck [0] == "1" || parsegetluck [0] == "3") {
            luckPackage.SetActive (true);
        } else {
            string luck = UnityCallSDK.U3dCallSDKReturnString ("4", new string[] { "4" });
            string[] parseluckPackage = luck.Split (',');
            if (parseluckPackage [0] == "1" || parseluckPackage [0] == "2" || parseluckPackage [0] == "3") {
                luckPackage.SetActive (true);
            }
        }

        string getdoublec = UnityCallSDK.U3dCallSDKReturnString ("56", new string[] { "56" });
        string[] parsedoublechash = getdoublec.Split (',');
        if (parsedoublechash [0] == "1" || parsedoublechash [0] == "3") {
            doubleCash.SetActive (true);
        } else {
            string doublec = UnityCallSDK.U3dCallSDKReturnString ("6", new string[] { "6" });
            string[] parsedoublecash = doublec.Split (',');
            if (parsedoublecash [0] == "1" || parsedoublecash [0] == "3") {
                doubleCash.SetActive (true);
            }
        }

        // Overrides the fallback above: when the first double-cash query answers 2, its else
        // branch may already have enabled the panel from the second query, and this hides it
        // again.
        if (parsedoublechash [0] == "2") {
            doubleCash.SetActive (false);
        }
        UnityCallSDK.enemiesnum = 0;
    }

    void showAd()
    {

        if (Chartboost.hasInterstitial(CBLocation.Default))
        {
            Debug.Log("Showing chartboost interstitial.");
            Chartboost.showInterstitial(CBLocation.Default);
        }
        else
        {
            AdmobManager.Instance.ShowInterstitial();
        }
    }

    public void Quit()
    {
        SoundController.Sound.Click();
        Application.Quit();
    }

    public void Menu()
    {
        SoundController.Sound.Click();
        MainMenuNew.isNextPressed = false;
        // Time.timeScale is global and survives scene loads, so it is reset here in case the game
        // was paused; enemiesnum is cleared so the next level starts with every enemy.
        Time.timeScale = 1;
        UnityCallSDK.enemiesnum = 0;
        SceneManager.LoadScene(0);
    }

    public void Next()
    {
        SoundController.Sound.Click();
        MainMenuNew.isNextPressed = true;
        Time.timeScale = 1;
        UnityCallSDK.enemiesnum = 0;
        UnityCallSDK.U3dCallSDK("108", new string[] { "108" });
        UnityCallSDK.U3dCallSDK("126", new string[] { "126" });

        SceneManager.LoadScene(0);
    }

    public void Restart()
    {
        SoundController.Sound.Click();
        MainMenuNew.isNextPressed = false;
        Time.timeScale = 1;
        // The loading panel shows either way, but the reload is queued only when the SDK query
        // does not answer 1 or 3; otherwise the SDK call is made instead. enemiesnum is not
        // cleared here, so enemies removed by an earlier Relive stay removed.
        loading.SetActive(true);

        string adInScene = UnityCallSDK.U3dCallSDKReturnString("113", new string[] { "113" });
        string[] parseadInScene = adInScene.Split(',');
        bool isbXuCi = false;
        if (parseadInScene[0] == "1" || parseadInScene[0] == "3")
        {
            isbXuCi = true;
            UnityCallSDK.U3dCallSDK("113", new string[] { "113" });
        }

        if (!isbXuCi)
            Invoke("startScene", 1);
    }

    /// <summary>
    /// Tries two SDK queries in turn and makes the purchase call if either answers 1 in its first
    /// field. Only when neither does is the gameOver panel's direct child named Relive enabled, so
    /// that child must exist.
    /// </summary>
    public void ShowRelive()
    {
        string ss = UnityCallSDK.U3dCallSDKReturnString ("51", new string[] { "51" });
        string[] parsess = ss.Split (',');

        if (parsess [0] == "1") {
            UnityCallSDK.U3dCallSDK ("51", new string[] { "购买道具" });
        } else {
            string jifei = UnityCallSDK.U3dCallSDKReturnString ("1", new string[] { "1" });
            string[] parsejifei = jifei.Split (',');
            if (parsejifei [0] == "1") {
                UnityCallSDK.U3dCallSDK ("51", new string[] { "购买道具" });
            } else {
                gameOver.transform.Find ("Relive").gameObject.SetActive (true);
            }
        }
    }

    public void Relive()
    {
        // Carries the kill count into the static enemiesnum so that, after the reload, Awake
        // destroys that many enemy children. Example: 3 already carried plus 2 killed now gives 5
        // removed. Time scale is restored first because Invoke delays run on scaled time.
        UnityCallSDK.enemiesnum += deadEnemies;
        MainMenuNew.isNextPressed = false;
        Time.timeScale = 1;
        loading.SetActive(true);
        Invoke("startScene", 1);
    }

    public void pauseGame()
    {
        SoundController.Sound.Click();
        // Freezes scaled time until resumeGame, Menu, Next, Restart or Relive sets it back to 1.
        Time.timeScale = 0;
        pausePanel.SetActive(true);
        HUD.SetActive(false);

        string ss = UnityCallSDK.U3dCallSDKReturnString("105", new string[] { "105" });
        string[] parsess = ss.Split(',');

        if (parsess[0] == "1" || parsess[0] == "3")
        {
            UnityCallSDK.U3dCallSDK("105", new string[] { "购买道具" });
        }
    }
    public void resumeGame()
    {
        SoundController.Sound.Click();
        Time.timeScale = 1;
        pausePanel.SetActive(false);
        HUD.SetActive(true);
    }

    void SetupWeapon()
    {
        // The saved weapon index picks a table entry, and the player's weapon object with the same
        // name gets its magazine, reserve, damage and spread; nothing changes if no name matches.
        // The int cast drops any fraction, so 12.7 damage becomes 12.
        Weapon weapon = weaponsInfo.weapons[Prefs.Instance.SelectedWeapon];

        WeaponBehavior weaponBehavior = GetWeaponBehavior(weapon.name);
        if (weaponBehavior != null)
        {
            weaponBehavior.BulletsLeft = weapon.magazineSize;
            weaponBehavior.bulletsPerClip = weapon.magazineSize;
            weaponBehavior.bulletsToReload = weapon.magazineSize;
            weaponBehavior.Ammo = weapon.ammo;
            weaponBehavior.damage = (int)weapon.damage;
            weaponBehavior.shotSpread = weapon.inaccuracy;
        }
    }

    WeaponBehavior GetWeaponBehavior(string name)
    {
        for (int i = 0; i < FPSPlayerComponent.PlayerWeaponsComponent.weaponOrder.Length; i++)
        {
            GameObject weaponGO = FPSPlayerComponent.PlayerWeaponsComponent.weaponOrder[i];
            if (weaponGO != null)
            {
                if (weaponGO.name == name)
                {
                    return weaponGO.GetComponent<WeaponBehavior>();
                }
            }
        }
        return null;
    }

    void SelectWeapon()
    {
        Weapon weapon = weaponsInfo.weapons[Prefs.Instance.SelectedWeapon];

        WeaponBehavior weaponBehavior = GetWeaponBehavior(weapon.name);
        if (weaponBehavior != null)
        {
            // Runs after SetupWeapon in Start, so the weapon is equipped with its new stats; the
            // coroutine is hosted on this object.
            StartCoroutine(FPSPlayerComponent.PlayerWeaponsComponent.SelectWeapon(weaponBehavior.weaponNumber, false, false));
        }
    }

    public void startScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    void ShowVideoAd() {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
        else
        {
            AdmobManager.Instance.ShowInterstitial();
        }
    }

}
