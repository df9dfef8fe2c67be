using System.Collections;
using UnityEngine;

public static class ExtensionMethods
{
    /// <summary>
    /// Maps value linearly from [fromMin, fromMax] to [toMin, toMax]; values outside extend the line.
    /// </summary>
    public static float convertToRange(this float value, float fromMin, float fromMax, float toMin, float toMax)
    {
        return toMin + (value - fromMin) / (fromMax - fromMin) * (toMax - toMin);
    }

    public static float clip(float value, float min, float max)
    {
        return Mathf.Clamp(value, min, max);
    }

    /// <summary>
    /// Activates the object; unless instant, it scales in over duration seconds (unscaled time).
    /// </summary>
    public static void EnableWithAnimation(this GameObject obj, bool instant, float duration)
    {
        obj.SetActive(true);
        obj.transform.localScale = Vector3.one;

        MonoBehaviour behaviour = obj.GetComponent<MonoBehaviour>();
        if (!instant && duration > 0f && behaviour)
        {
            behaviour.StartCoroutine(scaleIn(obj.transform, duration));
        }
    }

    public static void DisableWithAnimation(this GameObject obj)
    {
        obj.SetActive(false);
    }

    private static IEnumerator scaleIn(Transform transform, float duration)
    {
        for (float time = 0f; time < duration; time += Time.unscaledDeltaTime)
        {
            float s = Mathf.Sin(time / duration * Mathf.PI * 0.5f);
            transform.localScale = new Vector3(s, s, 1f);
            yield return null;
        }
        transform.localScale = Vector3.one;
    }
}
