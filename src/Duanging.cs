/*
 * Makes the object pulse: its scale eases by fraction S each frame toward startScale times X, then
 * back toward startScale, flipping the target near each end.
 */
using UnityEngine;

public class Duanging : MonoBehaviour {
    Vector3 startScale = Vector3.one, targetScale = Vector3.one;
    bool back;
    public float X = 1.0f, S = 0.2f;

    void Awake() {
        startScale = transform.localScale;
    }
    void Start() {
        back = false;
        targetScale = startScale * X;
    }

    void Update() {
        transform.localScale = Vector3.Lerp(transform.localScale, targetScale, S);
        if (back) {
            if (transform.localScale.x / startScale.x < 1.01f) {
                targetScale = startScale * X;
                back = false;
            }
        } else {
            // Only the x axis is compared, and 99% of the way counts as arrived; e.g. with X = 1.2
            // the target flips once x passes 1.188 times the start.
            if (transform.localScale.x / targetScale.x > 0.99f) {
                targetScale = startScale;
                back = true;
            }
        }
    }
}
