/*
 * The collection archive (.zip) that export, import, upload, download and sync exchange: the
 * collection folder's files plus Collection.xml, which holds the collection's details, sections
 * and records. Needs neither WPF nor the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Ionic.Zip;
using DataLayer;

namespace CollectSearch
{
    public static class CollectionArchive
    {
        public const string InfoFile = "Collection.xml";

        /// <summary>
        /// The collection's details, its tags and its sections with the records not excluded from export.
        /// </summary>
        public static XElement ToXml(Project project)
        {
            XElement info = new XElement("Collection",
                Attr("Name", project.ProjectName),
                Attr("Description", project.Description),
                Attr("Category", project.Category == null ? null : project.Category.CategoryName),
                Attr("CreatedDate", project.CreatedDate),
                TagsToXml(project.Tags));
            foreach (Tab tab in project.Tabs.OrderBy(x => x.TabIndex))
            {
                XElement section = new XElement("Section", Attr("Name", tab.TabName), Attr("Index", tab.TabIndex));
                foreach (Record record in tab.Records.Where(x => x.ExportExcluded != true))
                {
                    section.Add(new XElement("Record",
                        Attr("Name", record.RecordName), Attr("Type", record.RecordType),
                        Attr("FileName", record.FileName), Attr("FileExtension", record.FileExtension),
                        Attr("CaptureDate", record.CaptureDate), Attr("Publishers", record.Publishers),
                        Attr("Authors", record.Authors), Attr("Link", record.Link), Attr("Notes", record.Notes),
                        Attr("Misc", record.Misc), Attr("Receivers", record.Receivers),
                        Attr("PublishedDate", record.PublishedDate), Attr("DisplayIndex", record.DisplayIndex),
                        Attr("Rating", record.Rating), Attr("LastModifyTime", record.LastModifyTime),
                        TagsToXml(record.Tags)));
                }
                info.Add(section);
            }
            return info;
        }

        /// <summary>
        /// Adds the sections and records of the archive to the project, numbering them from the given ids;
        /// returns each new record with the names of its tags.
        /// </summary>
        public static Dictionary<Record, List<string>> ReadInto(XElement info, Project project, int nextTabId, int nextRecordId)
        {
            Dictionary<Record, List<string>> recordTags = new Dictionary<Record, List<string>>();
            foreach (XElement section in info.Elements("Section"))
            {
                Tab tab = Tab.CreateTab(nextTabId++, (string)section.Attribute("Name"), (byte)(int)section.Attribute("Index"));
                tab.LastModifyTime = DateTime.UtcNow;
                project.Tabs.Add(tab);
                foreach (XElement item in section.Elements("Record"))
                {
                    Record record = Record.CreateRecord(nextRecordId++, (string)item.Attribute("Name"), (string)item.Attribute("Type"),
                        (string)item.Attribute("FileName"), (string)item.Attribute("FileExtension"), (DateTime)item.Attribute("CaptureDate"));
                    record.Publishers = (string)item.Attribute("Publishers");
                    record.Authors = (string)item.Attribute("Authors");
                    record.Link = (string)item.Attribute("Link");
                    record.Notes = (string)item.Attribute("Notes");
                    record.Misc = (string)item.Attribute("Misc");
                    record.Receivers = (string)item.Attribute("Receivers");
                    record.PublishedDate = (DateTime?)item.Attribute("PublishedDate");
                    record.DisplayIndex = (int?)item.Attribute("DisplayIndex");
                    record.Rating = (byte?)(int?)item.Attribute("Rating");
                    record.LastModifyTime = (DateTime?)item.Attribute("LastModifyTime");
                    tab.Records.Add(record);
                    recordTags[record] = TagNames(item);
                }
            }
            return recordTags;
        }

        public static List<string> TagNames(XElement item)
        {
            return item.Elements("Tag").Select(x => (string)x.Attribute("Name")).ToList();
        }

        /// <summary>
        /// Writes the files already added to the zip together with the collection's details to zipFile.
        /// </summary>
        public static void Pack(ZipFile zip, XElement info, string zipFile)
        {
            zip.AddEntry(InfoFile, info.ToString(), Encoding.UTF8);
            zip.Save(zipFile);
        }

        /// <summary>
        /// Extracts the collection's files into folder and returns its details; null (and nothing extracted)
        /// when the zip holds no collection.
        /// </summary>
        public static XElement Unpack(string zipFile, string folder)
        {
            using (ZipFile zip = ZipFile.Read(zipFile))
            {
                ZipEntry infoEntry = zip[InfoFile];
                if (infoEntry == null)
                {
                    return null;
                }
                XElement info;
                using (Stream stream = infoEntry.OpenReader())
                {
                    info = XElement.Load(stream);
                }
                Directory.CreateDirectory(folder);
                foreach (ZipEntry entry in zip.Where(x => x != infoEntry))
                {
                    entry.Extract(folder, ExtractExistingFileAction.OverwriteSilently);
                }
                return info;
            }
        }

        private static IEnumerable<XElement> TagsToXml(IEnumerable<Tag> tags)
        {
            return tags.Select(x => new XElement("Tag", Attr("Name", x.TagName))).ToList();
        }

        private static XAttribute Attr(string name, object value)
        {
            return value == null ? null : new XAttribute(name, value);
        }
    }
}
