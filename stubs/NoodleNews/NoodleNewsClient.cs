// Stand-in for the cross-promotion news client: a session leaves one creative pending; it never has support responses.
using System;

public static class NoodleNewsClient
{
    public static event Action<bool> OnWillShowCreative;
    public static event Action<bool> OnDidDismissCreative;

    static bool pendingCreative = false;

    public static void StartSession(string store)
    {
        pendingCreative = true;
    }

    public static bool HasPendingCreative()
    {
        return pendingCreative;
    }

    public static void ShowCreative()
    {
        if (!pendingCreative)
        {
            return;
        }
        pendingCreative = false;
        Console.WriteLine("NoodleNewsClient: showing creative");
        Action<bool> willShow = OnWillShowCreative;
        if (willShow != null)
        {
            willShow(true);
        }
        Action<bool> didDismiss = OnDidDismissCreative;
        if (didDismiss != null)
        {
            didDismiss(false);
        }
    }

    public static int GetSupportResponseId()
    {
        return -1;
    }

    public static string GetSupportResponseContent(int supportResponseId)
    {
        return "";
    }

    public static void AcknowledgeSupportResponse(int supportResponseId)
    {
    }

    public static void Reset()
    {
        OnWillShowCreative = null;
        OnDidDismissCreative = null;
        pendingCreative = false;
    }
}
