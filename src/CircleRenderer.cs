/*
 * Draws a circle or ellipse as a local-space LineRenderer on the Background sorting layer. Init
 * has to be called first: it stores the segment count and radius, then lays out segments + 1
 * points around 360°.
 */
using UnityEngine;

public class CircleRenderer : MonoBehaviour {
    public int segments;
    public float xradius;
    public float yradius;

    LineRenderer line;
    // Use this for initialization
    void Start() {
    }

    public void Init(int numSegments, float radius) {

       
        line = gameObject.GetComponent<LineRenderer>();
        line.sortingLayerName = "Background";

        this.segments = numSegments;
        this.xradius = this.yradius = radius;
        line.positionCount = (segments + 1);
        line.useWorldSpace = false;

        CreatePoints();
    }

    void CreatePoints() {
        float x;
        float y;
        float z = 0f;

        float angle = 0f;

        // The extra point closes the loop: with 4 segments the angles are 0, 90, 180, 270 and 360,
        // giving (0,r), (r,0), (0,-r), (-r,0) and back to (0,r). The segment count must be
        // positive, because it divides 360.
        for (int i = 0; i < (segments + 1); i++) {
            x = Mathf.Sin(Mathf.Deg2Rad * angle) * (xradius);
            y = Mathf.Cos(Mathf.Deg2Rad * angle) * (yradius);
            line.SetPosition(i, new Vector3(x, y, z));
            
            angle += (360f / segments);
        }
    }
}
