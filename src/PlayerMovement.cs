/*
 * Handles the player's touch attacks on blocks and the player object's own movement and death.
 * Each physics step it counts down a one-second grace after revival, raycasts new touches from the
 * camera to damage a block and score through SpawnerEnemy, and eases the player toward a lane x
 * chosen when it enters a "move" trigger. Touching a block outside the grace period pauses time,
 * marks the player dead and hands off to MenuButton.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour {


    public bool died;
    public bool backFromDeath;
    /// <summary>
    /// Target lane x; one of -4, -1.3, 1.3 or 4 once a move trigger has set it.
    /// </summary>
    public float xRandom;
    public GameObject buttonMorte;
    public Camera cam;
    public Animator animClick1;
    public Animator animClick2;

    public MenuButton pullMB;

    private bool lockTouch;
    /// <summary>
    /// Alternates between the two click animators so that back-to-back hits each get their own
    /// effect.
    /// </summary>
    private bool onetwo;

    private Vector3 touchPos;
    private Ray ray;
    private RaycastHit hit;

    public float speed = 1.2f;
    /// <summary>
    /// Seconds left in the grace period; refilled to 1 when it runs out.
    /// </summary>
    private float timerToAntiDeath = 1;

    public void FixedUpdate()
    {
        if (backFromDeath)///depois que muere, ele te deixa morrer de novo por 1 segundo para seguranca do sistema de morte.
        {
            // Because Time.timeScale is 0 while dead, FixedUpdate does not run until play resumes,
            // so this countdown only starts after revival.
            timerToAntiDeath -= 1 * Time.deltaTime;
            if (timerToAntiDeath <= 0)
            {
                timerToAntiDeath = 1;
                backFromDeath = false;
                // A video is requested through AdMobManager once the grace ends.
                AdMobManager.admobInstance.RequestVideo();
            }
        }
        if (Input.touchCount > 0 && !died)/////play
        {
            Touch touch = Input.GetTouch(0);
             // lockTouch allows one hit per press of the first finger and is released only when
             // that touch ends or is canceled.
             if (touch.phase == TouchPhase.Began && !lockTouch)
            {
                touchPos = touch.position;
                ray = cam.ScreenPointToRay(touchPos);
                // Only colliders within 200 units of the camera along the ray count.
                if (Physics.Raycast(ray, out hit, 200))
                {
                    if (hit.collider.tag == "block")
                    {
                        // Damage equals SpawnerEnemy.baseClick, and each hit also adds to the
                        // score.
                        hit.collider.gameObject.GetComponent<Enemy>().GotHit(SpawnerEnemy.instance.baseClick);
                        SpawnerEnemy.instance.IncreasePoint();
                        if (!onetwo)
                        {
                            animClick1.gameObject.transform.position = touch.position;
                            animClick1.Play("click");
                            SoundMaster.soundInstance.SoundCall(2);
                            onetwo = true;
                        }
                        else
                        {
                            animClick2.gameObject.transform.position = touch.position;
                            animClick2.Play("click");
                            SoundMaster.soundInstance.SoundCall(2);
                            onetwo = false;
                        }
                        lockTouch = true;
                    }
                }
            }
             else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
             {
                 lockTouch = false;
             }
             // A second finger is handled without lockTouch: each Began touch hits, and it
             // subtracts baseClick from the Enemy's hp field directly rather than calling GotHit.
             if (Input.touchCount > 1)
             {
                 Touch touch1 = Input.GetTouch(1);
                 if (touch1.phase == TouchPhase.Began)
                 {
                     touchPos = touch1.position;
                     ray = cam.ScreenPointToRay(touchPos);
                     if (Physics.Raycast(ray, out hit, 200))
                     {
                         if (hit.collider.tag == "block")
                         {
                             hit.collider.gameObject.GetComponent<Enemy>().hp -= SpawnerEnemy.instance.baseClick;
                             SpawnerEnemy.instance.IncreasePoint();
                             animClick2.gameObject.transform.position = touch1.position;
                             animClick2.Play("click");
                             SoundMaster.soundInstance.SoundCall(2);
                         }
                     }
                 }
             }
        }
        // Lerp moves a fraction speed * deltaTime of the remaining distance each step: 1.2 * 0.02
        // = 0.024, about 2.4% per step, so the player glides and slows near the lane.
        transform.position = Vector3.Lerp(transform.position, new Vector3(xRandom, transform.position.y, transform.position.z), speed * Time.deltaTime);////speed
    }
    public void OnTriggerEnter(Collider other)
    {
        // Blocks are ignored during the grace period after revival.
        if (other.gameObject.tag == "block" && !backFromDeath)
        {
            AdMobManager.admobInstance.HideBanner();
            // Freezing time stops physics and this script's FixedUpdate, and died also blocks
            // touch input.
            Time.timeScale = 0;
            died = true;
            Handheld.Vibrate();
            // If MenuButton allows continuing, the revive button is shown; otherwise it goes
            // straight to the after-death flow.
            if (pullMB.canContinue)
            {
                buttonMorte.gameObject.SetActive(true);
            }
            else
            {
                pullMB.GoToAfterDeath();
            }                    
        }
        if (other.gameObject.tag == "move")
        {
            // Random.Range(1, 5) yields 1 to 4, one value per lane, so every case is covered.
            int rng = Random.Range(1, 5);
            switch (rng)
            {
                case 1:
                    xRandom = -4;
                    break;
                case 2:
                    xRandom = -1.3f;
                    break;
                case 3:
                    xRandom = 1.3f;
                    break;
                case 4:
                    xRandom = 4f;
                    break;
                
            }
            
        }
    }
}
