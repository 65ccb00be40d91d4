using System.IO;

namespace IntTempFile
{
    /// <summary>
    /// Gives a temporary copy of a resource the browser has in its cache.
    /// </summary>
    public class TempFile
    {
        /// <summary>
        /// Returns the path of a temporary copy of the cached file for url, or null when it is not cached
        /// (or where there is no browser cache: no wininet).
        /// </summary>
        public string GetNextTempFile(string url)
        {
            string cacheFile = null;
            try
            {
                cacheFile = new CaptureUtils.GetIECacheEntry().GetIECacheEntryFile(url);
            }
            catch (System.DllNotFoundException)
            {
            }
            if (cacheFile == null || !File.Exists(cacheFile))
            {
                return null;
            }

            string tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + Path.GetExtension(cacheFile));
            File.Copy(cacheFile, tempFile, true);
            return tempFile;
        }
    }
}
