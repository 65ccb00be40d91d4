namespace CaptureUtils
{
    public delegate void DownloadProgressHandler(object sender, DownloadEventArgs e);
    public delegate void SaveCompletedHandler(int type);
}
