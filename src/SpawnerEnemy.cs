/*
 * Runs the round: releases enemy packs on a timer from a fixed pool, keeps score, speed and block
 * difficulty, and recycles particle and star effects. PlayerMovement calls IncreasePoint for each
 * hit, EnemyKilled counts kills toward the next difficulty step, and ResetEnemys ends a round by
 * banking the score in saver and resetting all packs. PackEnemy reads its static instance and
 * public fields every step.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpawnerEnemy : MonoBehaviour {

    public static SpawnerEnemy instance;
    /// <summary>
    /// Kills since the last difficulty step; every 15 raise baseHp.
    /// </summary>
    public int stackingCount;
    /// <summary>
    /// Pack speed: starts at 10, rises by one per 20 hits up to 30, and restarts at 14 after
    /// ResetEnemys.
    /// </summary>
    public int velo = 10;
    public int score;
    public int baseClick = 1;
    /// <summary>
    /// Difficulty level read by PackEnemy; also the 1-based index into clickRangeMin and
    /// clickRangeMax.
    /// </summary>
    public int baseHp = 1;
    public int minRange = 1;
    public int maxRange = 3;

    public GameObject block;
    public GameObject changer;
    public GameObject[] packs;
    public GameObject[] particles;
    public GameObject[] starDeleters;
    ///UI
    public Text scoreText;
    public Text baseclickText;
    public Text pontosRoundText;

    public int[] clickRangeMin;
    public int[] clickRangeMax;


    /// <summary>
    /// Seconds between pack releases.
    /// </summary>
    private float changeableTimer = 3;///pode aumentar
    private bool spawning;
    private int sort;
    private int stackCount;
    private int arrayCount;
    private int stackPartc;
    private int stackStar;
    private float timer;



    private void Start()
    {
        baseClick = saver.saveData.clickNum;
        instance = this;///singleton simplified
        baseclickText.text = "" + baseClick; //I like this text. To be an atk symbol.
        baseHp = baseClick;
        // The saved clickNum must be between 1 and the array length, or this index is out of
        // range.
        minRange = clickRangeMin[baseHp - 1];
        maxRange = clickRangeMax[baseHp - 1];

    }
    private void FixedUpdate()
    {
        // Beyond the table, ranges grow by 10% and truncate: 20 becomes 22, but 1 stays 1.
        if (stackingCount >= 15)///enableyourlvlup
        {
            stackingCount = 0;
            baseHp++;
            if (baseHp > clickRangeMin.Length)
            {
                minRange = (int)(minRange * (1.1f));
                maxRange = (int)(maxRange * (1.1f));
            }
            else
            {
                minRange = clickRangeMin[baseHp-1];
                maxRange = clickRangeMax[baseHp - 1];
            }
            
            baseclickText.text = "" + baseClick;
        }
        // Spawning and counting alternate: the step after the timer passes 3 s activates the next
        // pack in round-robin order and flags it to roll a new formation, and counting restarts
        // from zero on the following step.
        if (spawning)
        {
            packs[arrayCount].GetComponent<PackEnemy>().setup = true;
            packs[arrayCount].gameObject.SetActive(true);
            arrayCount++;
            if (arrayCount >= packs.Length)
            {
                arrayCount = 0;
            }
            spawning = false;
        }
        else
        {
            timer += 1 * Time.deltaTime;
            if (timer > changeableTimer)
            {
                timer = 0;
                spawning = true;
            }
        }
    }
    public void IncreasePoint()
    {
        score += baseClick;
        stackCount += 1;
        // Every 20 hits raise velo by one, capped at 30.
        if (stackCount >= 20)
        {
            stackCount = 0;
            velo++;
            if (velo > 30)
            {
                velo = 30;
            }
        }
        // 12,345,678 shows as 12M, 2,500,000 as 2500K, and 9,999 as is.
        if (score >= 10000000) 
        {
            scoreText.text = "" + (score / 1000000)+"M";
        }        
        else if (score >= 10000)
        {
            scoreText.text = "" + (score / 1000) + "K";
        }
        else
        {
            scoreText.text = "" + score;
        }
        
    }
    public void EnemyKilled(Vector3 pos, Color cor)
    {
        stackingCount += 1;
        // particles and starDeleters are ring buffers; the oldest effect is reused when the index
        // wraps.
        particles[stackPartc].transform.position = pos;
        particles[stackPartc].GetComponent<Renderer>().material.color = cor;
        particles[stackPartc].GetComponent<ParticleSystem>().Play();
        stackPartc++;
        if (stackPartc >= particles.Length)
        {
            stackPartc = 0;
        }
    }
    /// <summary>
    /// posZ sets only the depth; the effect is always placed at x = 0, y = 4.
    /// </summary>
    public void StarPower(float posZ)
    {
        starDeleters[stackStar].transform.position = new Vector3(0, 4f, posZ);
        starDeleters[stackStar].gameObject.SetActive(true);
        stackStar++;
        if (stackStar >= starDeleters.Length)
        {
            stackStar = 0;
        }
    }
    public void ResetOnlyEnemies()///bomba effect
    {
        for (int i = 0; i < packs.Length; i++)
        {
            packs[i].GetComponent<PackEnemy>().ResetItself();
        }
    }
    public void LvlUp()
    {
        baseClick += 1;
        baseclickText.text = "" + baseClick;
        baseHp = baseClick;
        minRange = clickRangeMin[baseHp - 1];
        maxRange = clickRangeMax[baseHp - 1];
    }
    /// <summary>
    /// autoReset also deactivates the spawner itself.
    /// </summary>
    public void ResetEnemys(bool autoReset)///the end
    {
        stackingCount = 0;
        baseclickText.text = "" + baseClick; //I like this text. To be an atk symbol.
        baseHp = baseClick;
        minRange = clickRangeMin[baseHp - 1];
        maxRange = clickRangeMax[baseHp - 1];
        for (int i = 0; i < packs.Length; i++)
        {
            packs[i].GetComponent<PackEnemy>().ResetItself();
        }
        // Must run before score is cleared below; the whole round score is added to money and
        // becomes lastDeposit.
        saver.saveData.AddingMoney(score);
        if (score > saver.saveData.highscore)
        {
            saver.saveData.highscore = score;
            UIScript.Instance.SendHighScore();
            UIScript.Instance.GetPoint(score);
        }
        pontosRoundText.text = "HighScore\n" + saver.saveData.highscore;
        score = 0;
        stackCount = 0;
        velo = 14;
        scoreText.text = "0";
        timer = 0;
        spawning = false;
        if (autoReset)
        {
            gameObject.SetActive(false);
        }
    }
}
