/*
 * Scrolls a detail object toward negative z at the spawner's current speed, or at 10 when there is
 * no spawner. Once it passes z -4, it wraps back to z 89.9.
 */
using UnityEngine;

public class DetailPass : MonoBehaviour
{
    private Vector3 velo;
    private Rigidbody rb;

    public void Start()
    {
        rb = GetComponent<Rigidbody>();
        velo.z = -10;
    }

    void FixedUpdate()
    {
        if (SpawnerEnemy.instance != null)
        {
            velo.z = -SpawnerEnemy.instance.velo;
        }

        rb.velocity = velo * 40 * Time.deltaTime;

        if (transform.position.z <= -4)
        {
            transform.position = new Vector3(transform.position.x, 0.05f, 89.9f);
        }
    }
}
