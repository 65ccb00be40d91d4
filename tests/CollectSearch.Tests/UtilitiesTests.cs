/*
 * Tests parts of the Utilities library. It checks that the aliased SaveTypes values for one
 * capture case are equal while different cases stay distinct. It checks that CleanFiles records
 * paths in an XML delete list and that CleanSpace removes them and empties the list. It also
 * checks that Global.copyDirectory copies a folder tree. Each instance works in its own temporary
 * folder, which the constructor makes and Dispose removes with its contents.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Utilities;
using Xunit;
using SaveTypes = Utilities.Global.Global.SaveTypes;

namespace CollectSearch.Tests
{
    public class UtilitiesTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "cs-util-" + Guid.NewGuid().ToString("N"));

        public UtilitiesTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        // CapturManager and CaptureDocument need WPF, so the pairing their switches rest on is checked here:
        // each toolbar/model value must equal the CapturManager case and the CaptureDocument case meant for it.
        [Fact]
        public void ToolbarValuesEqualTheCasesWrittenForThem()
        {
            SaveTypes[][] groups =
            {
                new[] { SaveTypes.CLIP, SaveTypes.CLIP_FULLSCREEN, SaveTypes.CAPTURE_SCREEN },
                new[] { SaveTypes.WINDOW, SaveTypes.APP_SCREEN_CAPTURE, SaveTypes.CAPTURE_WINDOW },
                new[] { SaveTypes.PICTURE, SaveTypes.CLIPBOARD_PICTURE, SaveTypes.COPY_PICTURE },
                new[] { SaveTypes.DROPIMAGE, SaveTypes.DROP_PICTURE, SaveTypes.SAVE_DRAGDROP_PICTURE },
                new[] { SaveTypes.TEXT, SaveTypes.CLIPBOARD_CITATION },
                new[] { SaveTypes.DROPTEXT, SaveTypes.DROP_CITATION, SaveTypes.SAVE_DRAGDROP_CITATION },
                new[] { SaveTypes.DOCUMENT, SaveTypes.OFFICEDOC_CAPTURE, SaveTypes.SAVE_OFFICE_DOCUMENT },
                new[] { SaveTypes.DROPDOC, SaveTypes.DROP_FILE, SaveTypes.SAVE_DRAGDROP_DOCUMENT },
                new[] { SaveTypes.MEDIA, SaveTypes.DROP_MEDIA, SaveTypes.CAPTURE_VIDEO },
                new[] { SaveTypes.EMAIL, SaveTypes.OUTLOOK_EMAIL_SAVE, SaveTypes.SAVE_EMAIL_FILE, SaveTypes.FullWebpage },
                new[] { SaveTypes.MAIL, SaveTypes.DROP_MEMORY_FIRST, SaveTypes.SAVE_DRAGDROP_EMAIL_FILE, SaveTypes.FileCaptureAddSr },
                new[] { SaveTypes.HTMLMAIL, SaveTypes.WEB_EMAIL_CAPTURE, SaveTypes.SAVE_DRAGDROP_EMAIL },
                new[] { SaveTypes.WEBPAGE, SaveTypes.DROP_HTML, SaveTypes.SAVE_EMAIL_AS_HTML },
                new[] { SaveTypes.WEBLINK, SaveTypes.DROP_LINK, SaveTypes.SAVE_DRAGDROP_LINK },
                new[] { SaveTypes.WEBIMAGE, SaveTypes.WebSite, SaveTypes.WEB_IMAGE_CAPTURE, SaveTypes.SAVE_WEBPAGE_AS_IMAGE, SaveTypes.save_website, SaveTypes.WebpagePic },
                new[] { SaveTypes.WebSection, SaveTypes.WEB_PAGE_COMPLETE_SAVE, SaveTypes.SAVE_WEBPAGE_AS_HTML },
                new[] { SaveTypes.Url, SaveTypes.WEBPAGE_URL_CAPTURE, SaveTypes.SAVE_WEBPAGE_LINK },
                new[] { SaveTypes.VideoUrl, SaveTypes.WEB_VIDEO_CATPURE, SaveTypes.SAVE_TEXT_LINK }
            };

            foreach (SaveTypes[] group in groups)
            {
                // Every value in a row must equal the row's first value. For example, CLIP,
                // CLIP_FULLSCREEN and CAPTURE_SCREEN must all be one value.
                Assert.All(group, value => Assert.Equal(group[0], value));
            }
            // With 18 rows, there must be 18 distinct first values, so no two capture cases share
            // a value.
            Assert.Equal(groups.Length, groups.Select(g => g[0]).Distinct().Count());
        }

        [Fact]
        public void CleanSpaceDeletesWhatTheListNamesAndDropsIt()
        {
            string list = Path.Combine(_dir, "deleteFiles.xml");
            string file = Path.Combine(_dir, "locked.htm");
            string folder = Path.Combine(_dir, "locked");
            File.WriteAllText(file, "x");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a.png"), "x");

            // The list file does not exist before this call, which creates it. The plain file is
            // added with the default delete type.
            CleanFiles.GetInstance().AddToDeleteList(list, file);
            CleanFiles.GetInstance().AddToDeleteList(list, folder, CleanFiles.DeleteType.FOLDER);
            // The list keeps one element per path, in the order the paths were added.
            Assert.Equal(new[] { file, folder }, XDocument.Load(list).Root.Elements().Select(e => e.Value));

            CleanFiles.CleanSpace(list);

            Assert.False(File.Exists(file));
            Assert.False(Directory.Exists(folder));
            // The list file itself remains, with an empty root, after its entries are deleted.
            Assert.Empty(XDocument.Load(list).Root.Elements());
        }

        [Fact]
        public void CopyDirectoryCopiesFilesAndSubfolders()
        {
            string src = Path.Combine(_dir, "src");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "a.htm"), "a");
            File.WriteAllText(Path.Combine(src, "sub", "b.png"), "b");
            // dest does not exist beforehand, so copyDirectory must create it.
            string dest = Path.Combine(_dir, "dest");

            Utilities.Global.Global.copyDirectory(src, dest);

            Assert.Equal("a", File.ReadAllText(Path.Combine(dest, "a.htm")));
            // The file inside sub shows that subfolders are copied recursively, not only the top
            // level.
            Assert.Equal("b", File.ReadAllText(Path.Combine(dest, "sub", "b.png")));
        }
    }
}
