// Stand-in for the phone's native share plug-in: it prints the text the share sheet would get.

/// <summary>The phone's share sheet.</summary>
public static class MobileNative
{
    /// <summary>Shares a text</summary>
    public static void ShareMessage(string message)
    {
        System.Console.WriteLine("Share: " + message);
    }
}
