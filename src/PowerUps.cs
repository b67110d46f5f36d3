/*
 * Plays a one-shot burst at its position in a random colour, then for half a second flags each
 * touching block and calls its StarKill, and finally deactivates itself.
 */
using UnityEngine;

public class PowerUps : MonoBehaviour {

    public GameObject partcBig;
    public int power;


    private int corNum;
    private float timer;
    private Color cor;

    public void FixedUpdate()
    {
        // timer is 0 only on the first step after activation, because it is reset together with
        // the deactivation below, so the colour pick and particle play happen once per activation.
        if (timer == 0)
        {
            // Values 1 to 5 map from green through yellow to red; the default case is unreachable
            // with this range.
            corNum = Random.Range(1, 6);
            switch (corNum)
            {
                case 1:
                    cor = new Color(0, 1, 0);
                    break;
                case 2:
                    cor = new Color(.5f, 1, 0);
                    break;
                case 3:
                    cor = new Color(1, 1, 0);
                    break;
                case 4:
                    cor = new Color(1, .5f, 0);
                    break;
                case 5:
                    cor = new Color(1, 0, 0);
                    break;
                default:
                    cor = new Color(1, 0, 0);
                    break;

            }
            partcBig.transform.position = transform.position;
            partcBig.GetComponent<Renderer>().material.color = cor;
            partcBig.GetComponent<ParticleSystem>().Play();
        }
        timer += 1 * Time.deltaTime;
        if (timer >= .5f)
        {
            timer = 0;
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Using Stay rather than Enter also catches blocks that were already inside on activation, and
    /// it repeats every physics step while they overlap.
    /// </summary>
    public void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "block")
        {
            other.gameObject.GetComponent<Enemy>().hitByStar = true;
            other.gameObject.GetComponent<Enemy>().StarKill();
        }
    }
}
