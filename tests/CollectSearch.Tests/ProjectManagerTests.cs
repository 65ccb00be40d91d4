/*
 * Round-trips a collection folder through CollectionArchive. A DotNetZip archive receives the
 * folder's files, and Pack adds the collection details and writes the zip. Unpack restores the
 * files into a target folder and returns the details, without leaving the info file among the
 * extracted files. A zip holding only an unrelated file makes Unpack return null and create
 * nothing. Each instance uses its own temporary folder, which Dispose deletes if a test made it.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Ionic.Zip;
using Xunit;

namespace CollectSearch.Tests
{
    /// <summary>
    /// The collection archive that export/upload write and import/download/sync read. (Its rows part needs
    /// Entity Framework relationships, which under Mono fail to load this WPF assembly, so it is not run here.)
    /// </summary>
    public class ProjectManagerTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "cs-archive-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // No constructor creates _dir. It exists only once WriteFile has made a folder under
            // it.
            if (Directory.Exists(_dir))
            {
                Directory.Delete(_dir, true);
            }
        }

        private string WriteFile(string relativePath, string text)
        {
            // Every file goes under _dir/collection. For example, "Webpage/hotel.htm" becomes
            // _dir/collection/Webpage/hotel.htm.
            string path = Path.Combine(_dir, "collection", relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ExportThenImportRoundTripsFilesAndDetails()
        {
            WriteFile("Webpage/hotel.htm", "<html>hotel</html>");
            WriteFile("Meta/CollectionSmallnals.png", "png");
            XElement details = new XElement("Collection", new XAttribute("Name", "Trip"),
                new XElement("Section", new XAttribute("Name", "Hotels"), new XAttribute("Index", 0)));

            string zipFile = Path.Combine(_dir, "Trip.zip");
            using (ZipFile zip = new ZipFile())
            {
                // AddDirectory puts the folder's contents at the zip's root, so the entry for
                // hotel.htm is Webpage/hotel.htm.
                zip.AddDirectory(Path.Combine(_dir, "collection"));
                // The test never calls Save. Pack is given the open zip and the target path, and
                // the file at zipFile must exist afterwards.
                CollectionArchive.Pack(zip, details, zipFile);
            }
            string imported = Path.Combine(_dir, "imported");
            XElement info = CollectionArchive.Unpack(zipFile, imported);

            Assert.Equal("<html>hotel</html>", File.ReadAllText(Path.Combine(imported, "Webpage", "hotel.htm")));
            Assert.Equal("png", File.ReadAllText(Path.Combine(imported, "Meta", "CollectionSmallnals.png")));
            Assert.False(File.Exists(Path.Combine(imported, CollectionArchive.InfoFile)));
            // The details are compared as text, so names, attribute values and their order must
            // all come back unchanged.
            Assert.Equal(details.ToString(), info.ToString());
        }

        [Fact]
        public void ImportOfAZipWithoutACollectionExtractsNothing()
        {
            string zipFile = Path.Combine(_dir, "other.zip");
            using (ZipFile zip = new ZipFile())
            {
                // An empty directory name places readme.txt at the zip's root.
                zip.AddFile(WriteFile("readme.txt", "not a collection"), string.Empty);
                zip.Save(zipFile);
            }
            string target = Path.Combine(_dir, "target");

            Assert.Null(CollectionArchive.Unpack(zipFile, target));
            // A zip without collection details must not even create the target folder.
            Assert.False(Directory.Exists(target));
        }
    }
}
