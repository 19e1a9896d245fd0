// Stand-in for the NativeShare plugin's legacy static NativeShare.Share: there is no share sheet here, so the share completes without a target (SDK stand-in, see README).
public class NativeShare
{
    public static void Share(string filePath, string subject = "", string text = "", bool isImage = true, string authority = "") { }
}
