using UnityEngine;

public class CirclePath : MonoBehaviour {
    const float defaultScale = 4.5f;
    float radius = defaultScale * 0.5f;
    // Use this for initialization
    void Start() {
    }

    public float getRadius() {
        return radius;
    }

    // Update is called once per frame
    void Update() {
        float newScale = defaultScale;

        transform.localScale = new Vector3(newScale, newScale);
        radius = newScale * 0.5f;
    }
}
