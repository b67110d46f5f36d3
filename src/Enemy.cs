/*
 * Drives one pooled block. On spawn or reset it takes its lane, hit points and color from
 * SpawnerEnemy.instance; on each physics step it moves, flashes when hit, cycles hue if
 * star-powered and updates its hit-point label. Damage arrives through GotHit or StarKill. Once hp
 * reaches zero or the block passes z -10.5, ResetPos reports a kill, rolls new stats and
 * deactivates the object for reuse. Start and ResetPos repeat the same setup steps, so a change to
 * one must be mirrored in the other.
 */
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// These are set from outside. Once the block is below z 45, mov1 slides it toward the middle
    /// lanes and mov2 toward the outer lanes; ResetPos clears both.
    /// </summary>
    public bool mov1;
    public bool mov2;
    public bool upper1;
    public bool hitByStar;
    public int numPos;
    public int typeBlock;
    public int hp = 2;
    public TextMesh tm;
    public MeshRenderer rend;

    /// <summary>
    /// This is true after spawn and after reset, so the first physics step recomputes the color
    /// from the spawner's current baseHp and baseClick.
    /// </summary>
    private bool secondCheck = true;
    private bool right;
    private bool mov1inside, mov1stop, mov2inside, mov2stop;
    private bool canBePowered;
    private bool starPowered;
    private int rng;
    private int corNum;
    /// <summary>
    /// A timerColor of 0.2 or more means no hit flash is running; GotHit sets it to 0 to start a
    /// 0.2-second white flash.
    /// </summary>
    private float cor1, cor2, timerColor = 0.2f, posX;
    private float colorStar;
    private Vector3 speed;
    private Color actualColor;
    private Rigidbody rb;

    // Use this for initialization
    public void Start()
    {
        // Lanes 1 to 4 map to x -4, -1.3, 1.3 and 4, and any other numPos keeps the placed local
        // x. ResetPos puts the block back at this x.
        switch (numPos)
        {
            case 1:
                posX = -4;
                break;

            case 2:
                posX = -1.3f;
                break;

            case 3:
                posX = 1.3f;
                break;

            case 4:
                posX = 4;
                break;

            default:
                posX = transform.localPosition.x;
                break;
        }

        rb = GetComponent<Rigidbody>();
        speed = Vector3.zero;

        // The fixed types scale with minRange: a minRange of 5 gives 20, 15 or 10 hp for types 1,
        // 2 and 3. Other types draw from minRange to maxRange inclusive, because the integer
        // Random.Range excludes its upper bound.
        switch (typeBlock)
        {
            case 1:
                hp = SpawnerEnemy.instance.minRange * 4;
                break;

            case 2:
                hp = SpawnerEnemy.instance.minRange * 3;
                break;

            case 3:
                hp = SpawnerEnemy.instance.minRange * 2;
                break;

            default:
                hp = Random.Range(SpawnerEnemy.instance.minRange, SpawnerEnemy.instance.maxRange + 1);
                break;
        }

        // corNum is baseHp - baseClick + 1, so a baseHp of 4 and a baseClick of 2 give 3, which is
        // yellow. A value of 1 is green, and any value from 5 up or below 1 is red.
        corNum = SpawnerEnemy.instance.baseHp - (SpawnerEnemy.instance.baseClick - 1);

        switch (corNum)
        {
            case 1:
                rend.material.color = new Color(0f, 1f, 0f);
                break;

            case 2:
                rend.material.color = new Color(0.5f, 1f, 0f);
                break;

            case 3:
                rend.material.color = new Color(1f, 1f, 0f);
                break;

            case 4:
                rend.material.color = new Color(1f, 0.5f, 0f);
                break;

            case 5:
                rend.material.color = new Color(1f, 0f, 0f);
                break;

            default:
                rend.material.color = new Color(1f, 0f, 0f);
                break;
        }

        actualColor = rend.material.color;

        // Only non-green blocks can be star-powered, with a 1 in 80 chance because the roll runs
        // from 1 to 80.
        if (corNum > 1)
        {
            canBePowered = true;
        }

        if (canBePowered)
        {
            rng = Random.Range(1, 81);

            if (rng == 1)
            {
                starPowered = true;
            }
        }
    }

    private void FixedUpdate()
    {
        // This uses the same color table as Start; actualColor is the color that a hit flash
        // returns to.
        if (secondCheck)
        {
            corNum = SpawnerEnemy.instance.baseHp - (SpawnerEnemy.instance.baseClick - 1);

            switch (corNum)
            {
                case 1:
                    rend.material.color = new Color(0f, 1f, 0f);
                    break;

                case 2:
                    rend.material.color = new Color(0.5f, 1f, 0f);
                    break;

                case 3:
                    rend.material.color = new Color(1f, 1f, 0f);
                    break;

                case 4:
                    rend.material.color = new Color(1f, 0.5f, 0f);
                    break;

                case 5:
                    rend.material.color = new Color(1f, 0f, 0f);
                    break;

                default:
                    rend.material.color = new Color(1f, 0f, 0f);
                    break;
            }

            actualColor = rend.material.color;

            secondCheck = false;
        }

        // The timer counts up to 0.2 seconds after a hit, then restores the base color.
        if (timerColor < 0.2f)
        {
            timerColor += 1 * Time.deltaTime;

            if(timerColor >= 0.2f)
            {
                rend.material.color = actualColor;
            }
        }

        // A star-powered block overrides the hit flash and cycles its hue at 0.4 per second,
        // completing a full cycle every 2.5 seconds.
        if (starPowered)
        {
            colorStar += 0.4f * Time.deltaTime;
            if (colorStar > 1)
            {
                colorStar = 0;
            }

            rend.material.color = Color.HSVToRGB(colorStar, 1, 0.8f);
        }

        // Below z 56 the block gets gravity and free x and y movement; ResetPos freezes all axes
        // again.
        if (transform.position.z < 56)
        {
            rb.useGravity = true;
            rb.constraints &= ~RigidbodyConstraints.FreezePositionY;
            rb.constraints &= ~RigidbodyConstraints.FreezePositionX;
        }

        if(mov1 || mov2)
        {
            if (!mov1stop || !mov2stop)
            {
                // While the block is below z 45, the direction is re-chosen on each step from
                // which side of x = 0 it is on. A mov1 block starting at x 4 moves left and is
                // clamped at 1.3; a mov2 block starting at x 1.3 moves right and is clamped at 4.
                if(transform.position.z < 45)
                {
                    if (mov1)
                    {
                        mov1inside = true;

                        if(transform.position.x > 0)
                        {
                            right = false;
                        }
                        else
                        {
                            right = true;
                        }
                    }

                    else
                    {
                        mov2inside = true;

                        if (transform.position.x > 0)
                        {
                            right = true;
                        }
                        else
                        {
                            right = false;
                        }
                    }
                }

                if (mov1inside || mov2inside)
                {
                    if (right)
                    {
                        speed.x = SpawnerEnemy.instance.velo;
                        if (transform.position.x >= (-1.3f) && mov1inside)
                        {
                            transform.position = new Vector3(-1.3f, transform.position.y, transform.position.z);
                            speed.x = 0;
                            mov1stop = true;
                        }
                        else if (transform.position.x >= (4) && mov2inside)
                        {
                            transform.position = new Vector3(4, transform.position.y, transform.position.z);
                            speed.x = 0;
                            mov2stop = true;
                        }
                    }
                    else
                    {
                        speed.x = -SpawnerEnemy.instance.velo;
                        if (transform.position.x <= (1.3f) && mov1inside)
                        {
                            transform.position = new Vector3(1.3f, transform.position.y, transform.position.z);
                            speed.x = 0;
                            mov1stop = true;
                        }
                        else if (transform.position.x <= (-4) && mov2inside)
                        {
                            transform.position = new Vector3(-4, transform.position.y, transform.position.z);
                            speed.x = 0;
                            mov2stop = true;
                        }
                    }
                }
            }
        }

        // Velocity is speed × 40 × deltaTime, and inside FixedUpdate deltaTime is the fixed step.
        // With a velo of 10 and a 0.02 step, x moves at 8 units per second and y falls at 4, while
        // z velocity stays 0.
        speed.y = -SpawnerEnemy.instance.velo / 2;

        rb.velocity = speed * 40 * Time.deltaTime;

        // Integer division truncates the label, so 1,500,000 shows as 1M and 25,300 shows as 25K.
        if (tm != null)
        {
            if (hp >= 1000000)
            {
                tm.text = string.Empty + (hp / 1000000) + "M";
            }
            else if (hp >= 1000)
            {
                tm.text = string.Empty + (hp / 1000) + "K";
            }
            else
            {
                tm.text = string.Empty + hp;
            }
        }

        // A kill and passing z -10.5 both recycle the block through ResetPos, but only a kill is
        // scored there.
        if (hp <= 0 || transform.position.z <= -10.5f)
        {
            ResetPos();
        }
    }

    /// <summary>
    /// This adds the remaining hp to the score and zeroes it, so the next physics step resets the
    /// block.
    /// </summary>
    public void StarKill()
    {
        SpawnerEnemy.instance.score += hp;
        hp = 0;
    }

    public void GotHit(int damage)
    {
        // A hit that leaves hp above 0 starts the white flash; a killing hit leaves the color for
        // ResetPos to handle.
        hp -= damage;

        if (hp > 0)
        {
            rend.material.color = Color.white;
            timerColor = 0f;
        }
    }

    public void ResetPos()
    {
        // Restoring actualColor first means EnemyKilled receives the base color rather than the
        // white flash or a star hue.
        rend.material.color = actualColor;
        timerColor = 0.2f;

        // Blocks cleared with hitByStar set are recycled without vibration, sound or a kill
        // report.
        if (hp <= 0 && !hitByStar)
        {
            if (saver.saveData.vibra)
            {
                Handheld.Vibrate();
            }

            if (starPowered)
            {
                SpawnerEnemy.instance.StarPower(gameObject.transform.position.z);
            }
            else
            {
                SpawnerEnemy.instance.EnemyKilled(gameObject.transform.position, rend.material.color);
            }

            SoundMaster.soundInstance.SoundCall(1);
        }

        starPowered = false;
        canBePowered = false;
        hitByStar = false;

        // upper1 blocks return at y 2.92 and the others at y 0.97, both at local z 0.97.
        if (upper1)
        {
            transform.localPosition = new Vector3(posX, 2.92f, 0.97f);
        }
        else
        {
            transform.localPosition = new Vector3(posX, 0.97f, 0.97f);
        }

        switch (typeBlock)
        {
            case 1:
                hp = SpawnerEnemy.instance.minRange * 4;
                break;

            case 2:
                hp = SpawnerEnemy.instance.minRange * 3;
                break;

            case 3:
                hp = SpawnerEnemy.instance.minRange * 2;
                break;

            default:
                hp = Random.Range(SpawnerEnemy.instance.minRange, SpawnerEnemy.instance.maxRange + 1);
                break;
        }

        corNum = SpawnerEnemy.instance.baseHp - (SpawnerEnemy.instance.baseClick - 1);

        switch (corNum)
        {
            case 1:
                rend.material.color = new Color(0f, 1f, 0f);
                break;

            case 2:
                rend.material.color = new Color(0.5f, 1f, 0f);
                break;

            case 3:
                rend.material.color = new Color(1f, 1f, 0f);
                break;

            case 4:
                rend.material.color = new Color(1f, 0.5f, 0f);
                break;

            case 5:
                rend.material.color = new Color(1f, 0f, 0f);
                break;

            default:
                rend.material.color = new Color(1f, 0f, 0f);
                break;
        }

        actualColor = rend.material.color;

        if (corNum > 1)
        {
            canBePowered = true;
        }

        if (canBePowered)
        {
            rng = Random.Range(1, 81);

            if (rng == 1)
            {
                starPowered = true;
            }
        }

        // This clears all movement state and refreezes every axis, so the pooled block starts
        // still and without gravity when it is reactivated.
        secondCheck = true;
        mov1 = false;
        mov1inside = false;
        mov1stop = false;
        mov2 = false;
        mov2inside = false;
        mov2stop = false;
        speed = Vector3.zero;
        rb.useGravity = false;
        rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationX;
        gameObject.SetActive(false);
    }
}
