/*
 * Keeps an XML list of paths that could not be deleted and retries them later. Callers append
 * through the single instance that GetInstance returns, and each call loads, extends and saves the
 * whole file. The static CleanSpace, given the same list path, deletes what it can and writes back
 * only the entries that still fail.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Utilities
{
    /// <summary>
    /// Keeps the list of files and folders that could not be deleted (deleteFiles.xml) and deletes them later.
    /// List format: &lt;DeleteList&gt;&lt;Item Type="FILE"&gt;path&lt;/Item&gt;...&lt;/DeleteList&gt;
    /// </summary>
    public class CleanFiles
    {
        public enum DeleteType
        {
            FILE,
            FOLDER,
            Files,
            Temp,
            Xml
        }

        private static CleanFiles _instance;

        private CleanFiles()
        {
        }

        /// <summary>
        /// Created on the first call and reused afterwards.
        /// </summary>
        public static CleanFiles GetInstance()
        {
            if (_instance == null)
            {
                _instance = new CleanFiles();
            }
            return _instance;
        }

        /// <summary>
        /// Queues the path as a FILE entry.
        /// </summary>
        public void AddToDeleteList(string listXmlPath, string path)
        {
            AddToDeleteList(listXmlPath, path, DeleteType.FILE);
        }

        /// <summary>
        /// A missing list file starts as an empty DeleteList root. The entry records its Type, but
        /// CleanSpace decides between file and folder from what exists on disk.
        /// </summary>
        public void AddToDeleteList(string listXmlPath, string path, DeleteType type)
        {
            XDocument list = File.Exists(listXmlPath) ? XDocument.Load(listXmlPath) : new XDocument(new XElement("DeleteList"));
            list.Root.Add(new XElement("Item", new XAttribute("Type", type.ToString()), path));
            list.Save(listXmlPath);
        }

        /// <summary>
        /// Deletes every file or folder the list names and drops the entries that are gone; locked ones stay listed.
        /// </summary>
        public static void CleanSpace(string listXmlPath)
        {
            if (!File.Exists(listXmlPath))
            {
                return;
            }

            XDocument list = XDocument.Load(listXmlPath);
            // ToList copies the items first, because removing elements while enumerating the live
            // sequence would break the loop.
            foreach (XElement item in list.Root.Elements("Item").ToList())
            {
                string path = item.Value;
                try
                {
                    if (Directory.Exists(path))
                    {
                        Directory.Delete(path, true);
                    }
                    else if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    // Entries whose path no longer exists are dropped as well; only an IO or
                    // access failure keeps an entry in the list.
                    item.Remove();
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            list.Save(listXmlPath);
        }
    }
}
