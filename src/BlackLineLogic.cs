/*
 * Sweeps a very long line from the origin around a full circle, 0.5° per 60 fps frame, or 30° per
 * second: one turn every 12 s.
 */
using UnityEngine;

public class BlackLineLogic : MonoBehaviour {
    const float lineLength = 99999f;
    LineRenderer line;
    float angle = 0;
    // Use this for initialization
    void Start() {
        line = GetComponent<LineRenderer>();
    }

    // Update is called once per frame
    void Update() {
        angle += 0.5f * Time.smoothDeltaTime * 60f;
        if (angle > 360) {
            angle -= 360;
        }
        // x uses sine and y uses cosine, so angle 0 points along +Y and growing angles turn
        // clockwise.
        float x = Mathf.Sin(Mathf.Deg2Rad * angle) * lineLength;
        float y = Mathf.Cos(Mathf.Deg2Rad * angle) * lineLength;

        line.SetPosition(0, new Vector3(0, 0, 0));
        line.SetPosition(1, new Vector3(x, y, 0));
    }
}
