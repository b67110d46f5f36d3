/*
 * Drives one falling wave of enemy blocks: on each activation it rolls a formation, switching
 * block and extra children on or off and moving some sideways, then drops the whole pack until it
 * lands, slides it toward the player along negative z and finally parks and deactivates itself.
 * SpawnerEnemy sets setup to true and activates the pack, and this class reads
 * SpawnerEnemy.instance.velo for speed and baseHp for how many rows and which formations may
 * appear. ResetItself is the shared exit, used here when the pack passes z = -14 and by
 * SpawnerEnemy when enemies are cleared.
 */
using UnityEngine;

public class PackEnemy : MonoBehaviour {

    public GameObject imgFloor;

    /// <summary>
    /// Eight entries are indexed below; the formations pair blocks[i] with blocks[i + 4] in the
    /// same column, for example rng 14 removes blocks 0 and 4 when it places an extra at x = -4.
    /// </summary>
    public GameObject[] blocks;
    /// <summary>
    /// Indices 0 through 8 are used, and extras only appear in formations 10 to 14.
    /// </summary>
    public GameObject[] extras;

    private int typeOfWaveReceived;
    private int rng;///calculation.
    /// <summary>
    /// Velocity before scaling: y is the falling speed and z the forward speed once landed.
    /// </summary>
    private Vector3 speed;/////gravity effects
    private Rigidbody rb;//////gravity effects
    /// <summary>
    /// When true, the next physics step rolls a new formation and then clears the flag.
    /// </summary>
    public bool setup = true;
    /// <summary>
    /// True while falling, so the fall speed is refreshed each step; false after landing.
    /// </summary>
    private bool diving = true;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Falls at twice the spawner's velo, e.g. velo 10 gives speed.y = -20.
        speed.y = -(SpawnerEnemy.instance.velo)*2;
    }
	/// <summary>
	/// /Setting up and Making a decision depending on necessity.
	/// </summary>
	void FixedUpdate()
    {
        // Runs once per activation because setup is cleared at the end; the first four blocks
        // (and, from baseHp 2, the next four) are switched back on first so every formation starts
        // from the full grid.
        if (setup)
        {
            // rng is 0..14 when baseHp is above 2, otherwise 0..9, so the formations with extras
            // (10 to 14) only appear from baseHp 3; Random.Range with ints excludes the upper
            // bound.
            if (SpawnerEnemy.instance.baseHp > 2)
            {
                rng = Random.Range(0, 15);
            }
            else
            {
                rng = Random.Range(0, 10);
            }

            blocks[0].gameObject.SetActive(true);
            blocks[1].gameObject.SetActive(true);
            blocks[2].gameObject.SetActive(true);
            blocks[3].gameObject.SetActive(true);
            // The second set of four blocks joins only from baseHp 2; at baseHp 1 the pack has a
            // single row of four.
            if (SpawnerEnemy.instance.baseHp > 1)
            {
                blocks[4].gameObject.SetActive(true);
                blocks[5].gameObject.SetActive(true);
                blocks[6].gameObject.SetActive(true);
                blocks[7].gameObject.SetActive(true);
            }

            
            /////Formacoes///////////

            if (rng < 4)////standarts - 7 ways to spawn randomly
            {
                // Values 0 to 3 open one column: rng 2 hides blocks[2] and, when the second row is
                // present, blocks[6]. Values 4 and 5 match no branch, so the full grid stays.
                blocks[rng].gameObject.SetActive(false);
                if (SpawnerEnemy.instance.baseHp > 1)
                {
                    blocks[rng + 4].gameObject.SetActive(false);
                }
            }
            else if (rng == 6)/////blocks moves side
            {
                // Keeps only the outer blocks 0 and 3, moves them to x = -4 and x = 4 and sets
                // mov1 on their Enemy component; blocks 4 and 7 get the same treatment when the
                // second row is present.
                blocks[1].gameObject.SetActive(false);
                blocks[2].gameObject.SetActive(false);
                blocks[0].transform.localPosition = new Vector3(-4f, blocks[0].transform.localPosition.y, blocks[0].transform.localPosition.z);
                blocks[0].gameObject.GetComponent<Enemy>().mov1 = true;
                blocks[3].transform.localPosition = new Vector3(4f, blocks[3].transform.localPosition.y, blocks[3].transform.localPosition.z);
                blocks[3].gameObject.GetComponent<Enemy>().mov1 = true;
                if (SpawnerEnemy.instance.baseHp > 1)
                {
                    blocks[5].gameObject.SetActive(false);
                    blocks[6].gameObject.SetActive(false);
                    blocks[4].transform.localPosition = new Vector3(-4f, blocks[4].transform.localPosition.y, blocks[4].transform.localPosition.z);
                    blocks[4].gameObject.GetComponent<Enemy>().mov1 = true;
                    blocks[7].transform.localPosition = new Vector3(4f, blocks[7].transform.localPosition.y, blocks[7].transform.localPosition.z);
                    blocks[7].gameObject.GetComponent<Enemy>().mov1 = true;
                }
            }
            else if (rng == 7)
            {
                // Like formation 6, but the remaining blocks sit at x = -1.3 and 1.3 and get mov2
                // instead.
                blocks[1].gameObject.SetActive(false);
                blocks[2].gameObject.SetActive(false);
                blocks[0].transform.localPosition = new Vector3(-1.3f, blocks[0].transform.localPosition.y, blocks[0].transform.localPosition.z);
                blocks[0].gameObject.GetComponent<Enemy>().mov2 = true;
                blocks[3].transform.localPosition = new Vector3(1.3f, blocks[3].transform.localPosition.y, blocks[3].transform.localPosition.z);
                blocks[3].gameObject.GetComponent<Enemy>().mov2 = true;
                if (SpawnerEnemy.instance.baseHp > 1)
                {
                    blocks[5].gameObject.SetActive(false);
                    blocks[6].gameObject.SetActive(false);
                    blocks[4].transform.localPosition = new Vector3(-1.3f, blocks[4].transform.localPosition.y, blocks[4].transform.localPosition.z);
                    blocks[4].gameObject.GetComponent<Enemy>().mov2 = true;
                    blocks[7].transform.localPosition = new Vector3(1.3f, blocks[7].transform.localPosition.y, blocks[7].transform.localPosition.z);
                    blocks[7].gameObject.GetComponent<Enemy>().mov2 = true;
                }
            }
            else if (rng == 8)
            {
                // Hides every other column, leaving blocks 0 and 2 (and 4 and 6).
                blocks[1].gameObject.SetActive(false);
                blocks[3].gameObject.SetActive(false);
                if (SpawnerEnemy.instance.baseHp > 1)
                {
                    blocks[5].gameObject.SetActive(false);
                    blocks[7].gameObject.SetActive(false);
                }
            }
            else if (rng == 9)
            {
                // Mirror of formation 8: blocks 1 and 3 (and 5 and 7) remain.
                blocks[0].gameObject.SetActive(false);
                blocks[2].gameObject.SetActive(false);
                if (SpawnerEnemy.instance.baseHp > 1)
                {
                    blocks[4].gameObject.SetActive(false);
                    blocks[6].gameObject.SetActive(false);
                }
            }
            else if (rng == 10)///basic extra pack.
            {
                // Random.Range(1, 3) yields 1 or 2, a coin flip between the left and right
                // placement of extras[0].
                int side = Random.Range(1, 3);
                extras[0].gameObject.SetActive(true);
                if (side == 1)
                {
                    extras[0].transform.localPosition = new Vector3(-1.3f, .97f, .97f);
                    // rng 10 and up is only rolled when baseHp is above 2, so the second-row
                    // blocks such as 5 and 6 are active here.
                    blocks[0].gameObject.SetActive(false);
                    blocks[1].gameObject.SetActive(false);
                    blocks[2].gameObject.SetActive(false);
                    blocks[5].gameObject.SetActive(false);
                }
                else
                {
                    extras[0].transform.localPosition = new Vector3(1.3f, .97f, .97f);
                    blocks[1].gameObject.SetActive(false);
                    blocks[2].gameObject.SetActive(false);
                    blocks[3].gameObject.SetActive(false);
                    blocks[6].gameObject.SetActive(false);
                }         
            }
            else if (rng == 11)////left or right extra pack.
            {
                int side = Random.Range(1, 3);
                if (side == 1)
                {
                    // extras[1] and extras[2] keep their own placed positions; only the blocks in
                    // that half are hidden.
                    extras[1].gameObject.SetActive(true);
                    blocks[0].gameObject.SetActive(false);
                    blocks[1].gameObject.SetActive(false);
                    blocks[5].gameObject.SetActive(false);
                }
                else
                {
                    extras[2].gameObject.SetActive(true);
                    blocks[2].gameObject.SetActive(false);
                    blocks[3].gameObject.SetActive(false);
                    blocks[6].gameObject.SetActive(false);
                }
            }
            else if (rng == 12)////1 or 2 or 3 or 4 extra packs variabilities.
            {
                // variant is 1..4: variants 1 and 3 reuse extras[3] at x = -1.3 or x = 1, variant
                // 2 shows extras[4], and variant 4 hides all eight blocks and shows both extras.
                int variant = Random.Range(1, 5);
                if (variant == 1)
                {
                    blocks[0].gameObject.SetActive(false);
                    blocks[1].gameObject.SetActive(false);
                    blocks[4].gameObject.SetActive(false);
                    blocks[5].gameObject.SetActive(false);
                    extras[3].transform.localPosition = new Vector3(-1.3f, .97f, .97f);
                    extras[3].gameObject.SetActive(true);
                }
                else if (variant == 2)
                {
                    blocks[2].gameObject.SetActive(false);
                    blocks[3].gameObject.SetActive(false);
                    blocks[6].gameObject.SetActive(false);
                    blocks[7].gameObject.SetActive(false);
                    extras[4].gameObject.SetActive(true);
                }
                else if (variant == 3)
                {
                    blocks[1].gameObject.SetActive(false);
                    blocks[2].gameObject.SetActive(false);
                    blocks[5].gameObject.SetActive(false);
                    blocks[6].gameObject.SetActive(false);
                    extras[3].transform.localPosition = new Vector3(1f, .97f, .97f);
                    extras[3].gameObject.SetActive(true);
                }
                else
                {
                    blocks[0].gameObject.SetActive(false);
                    blocks[1].gameObject.SetActive(false);
                    blocks[2].gameObject.SetActive(false);
                    blocks[3].gameObject.SetActive(false);
                    blocks[4].gameObject.SetActive(false);
                    blocks[5].gameObject.SetActive(false);
                    blocks[6].gameObject.SetActive(false);
                    blocks[7].gameObject.SetActive(false);
                    extras[3].transform.localPosition = new Vector3(-1.3f, .97f, .97f);
                    extras[3].gameObject.SetActive(true);
                    extras[4].gameObject.SetActive(true);
                }
            }
            else if (rng == 13)
            {
                // Each side picks its row independently: 1 puts the extra at y = 0.97 and hides
                // blocks 0 and 1 (or 2 and 3), 2 puts it at y = 2.92 and hides 4 and 5 (or 6 and
                // 7).
                int leftRow = Random.Range(1, 3);
                int rightRow = Random.Range(1, 3);
                extras[5].gameObject.SetActive(true);
                extras[6].gameObject.SetActive(true);
                if (leftRow == 1)
                {
                    extras[5].transform.localPosition = new Vector3(-1.3f, .97f, .97f);
                    blocks[0].gameObject.SetActive(false);
                    blocks[1].gameObject.SetActive(false);
                }
                else
                {
                    extras[5].transform.localPosition = new Vector3(-1.3f, 2.92f, .97f);
                    blocks[4].gameObject.SetActive(false);
                    blocks[5].gameObject.SetActive(false);
                }
                if (rightRow == 1)
                {
                    extras[6].transform.localPosition = new Vector3(3.3f, .97f, .97f);
                    blocks[2].gameObject.SetActive(false);
                    blocks[3].gameObject.SetActive(false);
                }
                else
                {
                    extras[6].transform.localPosition = new Vector3(3.3f, 2.92f, .97f);
                    blocks[6].gameObject.SetActive(false);
                    blocks[7].gameObject.SetActive(false);
                }
            }
            else if (rng == 14)
            {
                // Each side picks one of its two columns: extras[7] at x = -4 replaces blocks 0
                // and 4 or at x = -1.3 replaces 1 and 5, and extras[8] does the same on the right
                // with 2 and 6 or 3 and 7.
                int leftLane = Random.Range(1, 3);
                int rightLane = Random.Range(1, 3);
                extras[7].gameObject.SetActive(true);
                extras[8].gameObject.SetActive(true);
                if (leftLane == 1)
                {
                    extras[7].transform.localPosition = new Vector3(-4f, .97f, .97f);
                    blocks[0].gameObject.SetActive(false);
                    blocks[4].gameObject.SetActive(false);
                }
                else
                {
                    extras[7].transform.localPosition = new Vector3(-1.3f, .97f, .97f);
                    blocks[1].gameObject.SetActive(false);
                    blocks[5].gameObject.SetActive(false);
                }
                if (rightLane == 1)
                {
                    extras[8].transform.localPosition = new Vector3(1.3f, .97f, .97f);
                    blocks[2].gameObject.SetActive(false);
                    blocks[6].gameObject.SetActive(false);
                }
                else
                {
                    extras[8].transform.localPosition = new Vector3(4f, .97f, .97f);
                    blocks[3].gameObject.SetActive(false);
                    blocks[7].gameObject.SetActive(false);
                }
            }    
            // The fall speed is recomputed after the roll so it follows the spawner's current
            // velo.
            speed.z = 0;
            speed.y = -(SpawnerEnemy.instance.velo)*2;
            setup = false;
        }
        // Re-reads velo every step while falling, so a speed-up from SpawnerEnemy.IncreasePoint
        // takes effect mid-fall.
        if (diving)
        {
            speed.z = 0;////go to vai de cima.
            speed.y = -(SpawnerEnemy.instance.velo) * 2;
        }
        // Landing: once below y = 0.1 the pack is snapped to 0.1 on the x = 0 line, its floor
        // image shows, and it moves along negative z at velo; e.g. velo 10 gives speed.z = -10.
        if (transform.position.y < .1f)
        {
            imgFloor.SetActive(true);
            transform.position = new Vector3(0, .1f, transform.position.z);
            speed.z = -(SpawnerEnemy.instance.velo);///go to atk
            speed.y = 0;
            diving = false;
        }
        // calculate direction
        rb.velocity = speed * 40 * Time.deltaTime;
        // Velocity is set just above as speed * 40 * Time.deltaTime; inside FixedUpdate deltaTime
        // is the fixed step, so with 0.02 s a speed.z of -10 becomes -8 units per second. Passing
        // z = -14 ends the pack's run.
        if (transform.position.z <= -14)
        {///SE CHEGAR NO FINAL DA LINHA RESETA a formação inteiro.
            ResetItself();
        }
    }
    /// <summary>
    /// Returns the pack to its spawn point high above and ahead, restores the falling speed and
    /// hides the floor, lets each active block and extra reset through Enemy.ResetPos, then
    /// deactivates the pack so SpawnerEnemy can reuse it; setup is left alone because the spawner
    /// sets it on reuse.
    /// </summary>
    public void ResetItself()
    {
        transform.position = new Vector3(0, 15.2f, 56.45f);
        speed.z = 0;
        speed.y = -(SpawnerEnemy.instance.velo) * 2;
        imgFloor.SetActive(false);
        for (int i = 0; i < blocks.Length; i++)
        {
            if (blocks[i].activeSelf)
            {                
                blocks[i].GetComponent<Enemy>().ResetPos();
            }
        }
        for (int i = 0; i < extras.Length; i++)
        {
            if (extras[i].activeSelf)
            {
                extras[i].GetComponent<Enemy>().ResetPos();
            }
        }
        // Re-enables the per-step fall speed refresh for the next run.
        diving = true;
        gameObject.SetActive(false);
    }
}
