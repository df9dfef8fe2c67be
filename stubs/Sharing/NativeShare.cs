// Stand-in for the platform share sheet: it only logs what would be shared.
using System;

public static class NativeShare
{
    public static void Share(string filePath, string text)
    {
        Console.WriteLine("NativeShare: sharing file '" + filePath + "' with text '" + text + "'");
    }
}
