// Stand-in for the store's in-app review screen: it logs and answers at once that the player dismissed it.
using System;

public static class StoreReview
{
    public static void RequestReview(Action<bool> onChoice)
    {
        Console.WriteLine("StoreReview: review screen requested (dismissed)");
        if (onChoice != null)
        {
            onChoice(false);
        }
    }
}
