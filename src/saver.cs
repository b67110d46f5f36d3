/*
 * Persistent game settings and progress: a single saver survives scene loads, loads JSON from
 * playerInfo.dat in Awake, and writes it back on focus loss, pause, quit and after each purchase
 * or deposit. It also handles the vibration toggle, upgrade purchases with their cost table, and
 * the double-points bonus.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class saver : MonoBehaviour {

    ///////option
    public bool volume = true;
    public bool vibra = true;

    ////game save
    public int money;
    public int achievMoney;


    public int clickNum = 1;//clickbase
    public int costPerUpg = 50;//gold fs
    /// <summary>
    /// Last amount added by AddingMoney; it is not saved to disk.
    /// </summary>
    public int lastDeposit;

    public int upgTimes;

    public int highscore;

    public Button doublePointsButton;
    public GameObject tutorial;//primeira vez?

    public GameObject imgBlockVibra;

    /// <summary>
    /// Upgrade price table indexed by upgTimes.
    /// </summary>
    public int[] precos;

    public SpawnerEnemy pullSE;
    public MenuButton pullMB;

    public static saver saveData;

    /// <summary>
    /// The first saver becomes saveData and persists across scenes, and later copies destroy
    /// themselves; Load runs here so the data exists before other scripts read it in Start.
    /// </summary>
    private void Awake()
    {
        if (saveData == null)
        {
            DontDestroyOnLoad(gameObject);
            saveData = this;
        }
        else if (saveData != this)
        {
            Destroy(gameObject);
        }
        Load();
    }
    private void Start()
    {
        if (!vibra)
        {
            imgBlockVibra.SetActive(true);
        }
    }
    public void turnVibrate()
    {
        vibra = !vibra;
        if (vibra)
        {
            // Vibrates once as feedback when turned on; the choice reaches disk with the next
            // Save.
            Handheld.Vibrate();
            imgBlockVibra.SetActive(false);
        }
        else
        {
            imgBlockVibra.SetActive(true);
        }
    }

    public void AddingMoney(int cash)
    {
        money += cash;
        achievMoney += cash;
        lastDeposit = cash;
        Save();
    }
    /// <summary>
    /// Example with enough money: clickNum 1 becomes 2, upgTimes becomes 1, and the next cost is
    /// precos[1]. Past the table, the cost grows by 10% and truncates, and if overflow makes it
    /// zero or negative it is pinned at int.MaxValue.
    /// </summary>
    public void Buying()
    {
        if (money >= costPerUpg)
        {
            // LvlUp runs before clickNum changes.
            pullSE.LvlUp();
            clickNum += 1;
            money -= costPerUpg;
            upgTimes = clickNum - 1;
            if (clickNum <= precos.Length)
            {
                costPerUpg = precos[upgTimes];
            }
            else
            {
                costPerUpg = (int)(costPerUpg * (1.1f));
                if (costPerUpg <= 0)
                {
                    costPerUpg = int.MaxValue;
                }
            }           
            SoundMaster.soundInstance.SoundCall(3);
            if (clickNum == 3)
            {
                pullMB.RateURL();
            }
            Save();
        }
        else
        {
            Debug.Log("Not enough cash");
        }
    }
    public void AddDoublePoint()
    {
        // Adds the last deposit again once and disables the button.
        money += lastDeposit;
        doublePointsButton.interactable = false;
        Save();
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus == false)
        {
            Save();
        }        
    }
    void OnApplicationPause(bool pause)
    {
        if (pause == true)
        {
            Save();
        }
    }
    void OnApplicationQuit()
    {
        Save();
    }

    /////////////////////////////////////////
    public void Save()
    {
        PlayerData data = new PlayerData();
        data.money = money;
        data.achievMoney = achievMoney;
        data.clickNum = clickNum;
        data.costUpg = costPerUpg;
        data.upgTimes = upgTimes;
        data.volume = volume;
        data.vibra = vibra;
        data.highscore = highscore;
        // Overwrites the whole file with the current fields as JSON; lastDeposit is not included.
        File.WriteAllText(Application.persistentDataPath + "/playerInfo.dat", JsonUtility.ToJson(data));
    }
    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            string json = File.ReadAllText(Application.persistentDataPath + "/playerInfo.dat");
            PlayerData data = JsonUtility.FromJson<PlayerData>(json);
            money = data.money;
            achievMoney = data.achievMoney;
            clickNum = data.clickNum;
            costPerUpg = data.costUpg;
            upgTimes = data.upgTimes;
            volume = data.volume;
            vibra = data.vibra;
            highscore = data.highscore;
        }
        else///////first time, basicSetup.
        {
            // No file means first run: defaults are set and the tutorial is shown, while highscore
            // and vibra keep their current values.
            clickNum = 1;
            costPerUpg = 50;
            upgTimes = 0;
            money = 0;
            achievMoney = 0;
            volume = true;//if is the first time, sons ligados.
            if (tutorial != null)
            {
                tutorial.gameObject.SetActive(true);
            }
            else
            {
                Debug.Log("sem tutorial");
            }
        }
    }
    /// <summary>
    /// Progress and options return to first-run values, but highscore is kept; the sound manager
    /// reapplies the volume and the file is rewritten.
    /// </summary>
    public void ResetSave()
    {
        clickNum = 1;
        costPerUpg = 50;
        upgTimes = 0;
        money = 0;
        achievMoney = 0;
        volume = true;
        vibra = true;
        imgBlockVibra.SetActive(false);
        SoundMaster.soundInstance.Start();
        Save();
    }
}
/// <summary>
/// JsonUtility needs Serializable; the field names are the JSON keys, so renaming one leaves that
/// value at its default when an existing file is loaded.
/// </summary>
[System.Serializable]
class PlayerData
{
    public bool volume;
    public bool vibra;
    public int money;
    public int achievMoney;
    public int clickNum;
    public int costUpg;
    public int upgTimes;
    public int highscore;
}
