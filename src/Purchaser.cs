using UnityEngine;

public static class Purchaser
{
    private const string BOUGHT_KEY = "bought_game";

    public static string localizedPrice;

    public static bool hasBoughtGame()
    {
        return PlayerPrefsExt.GetBool(BOUGHT_KEY, false);
    }

    // The only place that marks the game as bought: a granted or restored purchase.
    public static void GrantItem(bool restored)
    {
        PlayerPrefsExt.SetBool(BOUGHT_KEY, true);
        Debug.Log(restored ? "Purchase restored: ads removed" : "Purchase granted: ads removed");
    }

    public static void PurcahseFailed()
    {
        Debug.Log("Purchase failed");
    }
}
