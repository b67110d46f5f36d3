using UnityEngine;

/// <summary>
/// for animations when the game is paused ... not the best way of doing it but works
/// </summary>

public class UnscaledAnim : MonoBehaviour {

    public float strength = 0.1f;
    float scaling = 1.01f;
    public float speed = 1f;

    void Update() {
        // Unscaled time keeps it pulsing at timeScale zero; strength 0.1, speed 1 crosses the
        // range in one second.
        scaling += strength * Time.unscaledDeltaTime * speed;

        // Strength's sign holds the direction; flip it and clamp at each bound.
        if (scaling > 1.1f) {
            strength = -strength; scaling = 1.1f;
        }

        else if (scaling < 1f) {
            strength = -strength; scaling = 1;
        }

        this.transform.localScale = new Vector3(scaling, scaling, 1);
    }

}
