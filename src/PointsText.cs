/*
 * Shows a floating "+N" points label on the world-space canvas. initWithPoints sets the text,
 * position and mode, and Update then animates it. Normal labels drift upward while fading 0.015
 * per 60 fps frame, deactivating after about 67 frames. Larger labels grow along a sine curve,
 * then fade once its input passes 2.
 */
using UnityEngine;
using TMPro;

public class PointsText : MonoBehaviour
{
	/// <summary>
	/// Cached once and shared by all labels.
	/// </summary>
	private static GameObject worldCanvas = null;
	TextMeshProUGUI text;
	private bool isLarger;
	private bool paused = false;
	private float dt = 0.0f;
	private float alpha = 1.0f;
	private float NORMAL_SCALE = 4.75f;
	private float SCALE_SPEED = 0.05f;

    private void Start()
    {
    }

    public void initWithPoints(int points, Vector3 pos, bool extraPoints)
	{
		if (!worldCanvas)
		{
			worldCanvas = GameObject.Find("WorldSpaceCanvas");
		}

		text = GetComponent<TextMeshProUGUI>();
		text.text = "+" + points.ToString();
		text.color = new Color(1, 1, 1, 1);
		text.alignment = TextAlignmentOptions.Center;
		alpha = 1;

		// Moved to the origin before reparenting while keeping the world position, then placed at
		// pos.
		transform.position = new Vector3(0.0f, 0.0f, 0.0f);
		transform.SetParent(worldCanvas.transform, true);
		transform.position = pos;
		text.raycastTarget = false;
		isLarger = extraPoints;

		if(extraPoints)
		{
            // Larger labels get 4.5 and normal ones 2.75. The 4.5 is replaced by 0.01 below, so
            // the sine growth starts from almost nothing.
            transform.localScale = new Vector3(NORMAL_SCALE - .25f, NORMAL_SCALE - .25f, 1);
        }
        else
		{
            transform.localScale = new Vector3(NORMAL_SCALE-2, NORMAL_SCALE-2, 1);
        }

		if(extraPoints)
		{
			transform.localScale = new Vector2(.01f, .01f);
			dt = 0.0f;
			paused = false;
		}
	}

    // Update is called once per frame
    void Update()
    {
        if (alpha > 0)
        {
            if (isLarger)
            {
				float newScale = 0.0f;

				if (!paused)
				{
					// dt rises 0.05 per 60 fps frame and reaches 2 after 40 frames. The scale
					// peaks at 4.75 near dt 1.57 and is about 4.32 at dt 2.
					newScale = Mathf.Sin(dt) * NORMAL_SCALE;
					transform.localScale = new Vector3(newScale, newScale, 1);				
					dt += SCALE_SPEED * Time.deltaTime * 60;
				}
                else
                {
                    if(text.color.a > 0)
                    {
                        // Not scaled by delta time: the alpha drops 0.02 per Update call, so the
                        // fade lasts 50 frames.
                        text.color = new Color(1, 1, 1, text.color.a - .02f);

                        if(text.color.a <= 0)
                        {
                            gameObject.SetActive(false);
                        }
                    }
                }

				if (dt > 2.0f)
				{
					paused = true;
				}
			}
            else
            {
                alpha -= .015f * Time.deltaTime * 60;
                if (alpha < 0)
                {
                    alpha = 0;
                    gameObject.SetActive(false);
                }

                text.color = new Color(1, 1, 1, alpha);
                transform.position += new Vector3(0, .02f * Time.deltaTime * 60, 0);
            }
        }
    }
}
