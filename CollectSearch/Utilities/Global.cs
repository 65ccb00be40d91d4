using System;
using System.IO;
using log4net;

namespace Utilities.Global
{
    /// <summary>
    /// Shared state and helpers of all three parts: the log, the licence flag and the capture enums.
    /// </summary>
    public static class Global
    {
        public static ILog Logger { get; set; }

        /// <summary>
        /// The one licence flag every gate reads; set only from a registration.
        /// </summary>
        public static bool HasActivated { get; set; }

        /// <summary>
        /// The first three in the order of CollectSearch.GUI.Common.Globals.SaveMode: CapturManager stores
        /// one of those and reads it back as this enum.
        /// </summary>
        public enum SaveMode
        {
            SAVE = 0,
            SAVE_AS,
            SAVE_FOLDER,
            save_local_url,
            AllSubPages,
            IE
        }

        /// <summary>
        /// One value per capture, named as CapturManager switches on them, then the names the toolbar,
        /// the toolbar model and the capture classes give the same capture. The capture classes' save
        /// folders pair one to one with the record type CapturManager gives each capture.
        /// </summary>
        public enum SaveTypes
        {
            OUTLOOK_EMAIL_SAVE = 0,
            WEB_EMAIL_CAPTURE,
            APP_SCREEN_CAPTURE,
            CLIP_FULLSCREEN,
            NOTE,
            WEB_PAGE_COMPLETE_SAVE,
            OFFICEDOC_CAPTURE,
            WEB_IMAGE_CAPTURE,
            HYPERLINK_CAPTURE,
            WEB_PAGE_URL_SAVE,
            CLIP_AREA,
            WEB_TEXT_CAPTURE,
            DROP_PICTURE,
            DROP_LINK,
            DROP_HTML,
            CLIPBOARD_PICTURE,
            DROP_CITATION,
            WEBPAGE_URL_CAPTURE,
            WEB_VIDEO_CATPURE,
            DROP_PICTURE_MEMORY,
            DROP_MEMORY_FIRST,
            AUDIO_CLIP,
            DROP_MEDIA,
            CLIPBOARD_CITATION,
            DROP_FILE,
            WebPage,
            Video,
            SocialMedia,

            // Mail button: the mail selected in Outlook (Email\, the Outlook class's "FullWebpage" branch)
            EMAIL = OUTLOOK_EMAIL_SAVE,
            SAVE_EMAIL_FILE = OUTLOOK_EMAIL_SAVE,
            FullWebpage = OUTLOOK_EMAIL_SAVE,
            // Outlook mail dropped on Mail as a .msg stream (Email\, the "FileCaptureAddSr" branch)
            MAIL = DROP_MEMORY_FIRST,
            SAVE_DRAGDROP_EMAIL_FILE = DROP_MEMORY_FIRST,
            FileCaptureAddSr = DROP_MEMORY_FIRST,
            // HTML dropped on Mail: a "Web Mail" record (Email\)
            HTMLMAIL = WEB_EMAIL_CAPTURE,
            SAVE_DRAGDROP_EMAIL = WEB_EMAIL_CAPTURE,
            // web e-mail, an "Email" record (Email\)
            CLIPBOARD_EMAIL = WEB_PAGE_URL_SAVE,
            // Clip button: CapturManager builds a CaptureScreen for this value and opens the frame window (Picture\)
            CLIP = CLIP_FULLSCREEN,
            CAPTURE_SCREEN = CLIP_FULLSCREEN,
            SAVE_SINGLE_PICTURE = CLIP_AREA,
            // Save Application Window (Picture\)
            WINDOW = APP_SCREEN_CAPTURE,
            CAPTURE_WINDOW = APP_SCREEN_CAPTURE,
            // Picture button: the picture on the clipboard (Picture\)
            PICTURE = CLIPBOARD_PICTURE,
            COPY_PICTURE = CLIPBOARD_PICTURE,
            // picture dropped on Picture or Document (Picture\)
            DROPIMAGE = DROP_PICTURE,
            SAVE_DRAGDROP_PICTURE = DROP_PICTURE,
            // Text button: the text on the clipboard (Citation\)
            TEXT = CLIPBOARD_CITATION,
            // text dropped on Text (Citation\)
            DROPTEXT = DROP_CITATION,
            SAVE_DRAGDROP_CITATION = DROP_CITATION,
            // Document button: the open Office document (Document\)
            DOCUMENT = OFFICEDOC_CAPTURE,
            SAVE_OFFICE_DOCUMENT = OFFICEDOC_CAPTURE,
            // other file dropped on Document (Document\)
            DROPDOC = DROP_FILE,
            SAVE_DRAGDROP_DOCUMENT = DROP_FILE,
            // audio/video file dropped on Document (Media\)
            MEDIA = DROP_MEDIA,
            CAPTURE_VIDEO = DROP_MEDIA,
            // web page image: a "Web Image" record (Webpage\), the browser classes' screenshot branch
            WEBIMAGE = WEB_IMAGE_CAPTURE,
            WebSite = WEB_IMAGE_CAPTURE,
            SAVE_WEBPAGE_AS_IMAGE = WEB_IMAGE_CAPTURE,
            save_website = WEB_IMAGE_CAPTURE,
            WebpagePic = WEB_IMAGE_CAPTURE,
            // Save Web Page: a "Web Page" record (Webpage\)
            WebSection = WEB_PAGE_COMPLETE_SAVE,
            SAVE_WEBPAGE_AS_HTML = WEB_PAGE_COMPLETE_SAVE,
            // HTML dropped on Web: a "Web Page" record (Webpage\, the one name left for that folder)
            WEBPAGE = DROP_HTML,
            SAVE_EMAIL_AS_HTML = DROP_HTML,
            // link text dropped on Web (Weblink\)
            WEBLINK = DROP_LINK,
            SAVE_DRAGDROP_LINK = DROP_LINK,
            // Save Web Link (Weblink\)
            Url = WEBPAGE_URL_CAPTURE,
            SAVE_WEBPAGE_LINK = WEBPAGE_URL_CAPTURE,
            // Save Web Video: a "Web Video" record (Weblink\)
            VideoUrl = WEB_VIDEO_CATPURE,
            SAVE_TEXT_LINK = WEB_VIDEO_CATPURE
        }

        /// <summary>
        /// Reads the registration through the licence library, with the arguments of the activation menu.
        /// </summary>
        public static void CheckLicense()
        {
            try
            {
                string path = System.Windows.Forms.Application.UserAppDataPath;
                string productName = System.Windows.Forms.Application.ProductName;
                path = path.Substring(0, path.LastIndexOf(productName) + productName.Length);

                SoftwareLocker.TrialMaker tm = new SoftwareLocker.TrialMaker("CollectSearch", path + "\\RegFile.reg", path + "\\CollectSearch.dbf", "", 90, 100, "323");
                tm.TripleDESKey = new byte[24];
                HasActivated = tm.CheckRegister();
            }
            catch (Exception)
            {
            }
        }

        public static bool IsImageFile(string ext)
        {
            ext = ext.ToLower();
            return ext == ".bmp" || ext == ".gif" || ext == ".jpeg" || ext == ".jpg" || ext == ".png"
                || ext == ".psd" || ext == ".psp" || ext == ".tif";
        }

        /// <summary>
        /// Copies a folder with its files and subfolders, overwriting files that exist.
        /// </summary>
        public static void copyDirectory(string src, string dest)
        {
            Directory.CreateDirectory(dest);
            foreach (string file in Directory.GetFiles(src))
            {
                File.Copy(file, Path.Combine(dest, Path.GetFileName(file)), true);
            }
            foreach (string dir in Directory.GetDirectories(src))
            {
                copyDirectory(dir, Path.Combine(dest, Path.GetFileName(dir)));
            }
        }
    }
}
