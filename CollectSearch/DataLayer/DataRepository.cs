using System;
using System.Linq;

namespace DataLayer
{
    /// <summary>The one shared context of the program and the table helpers its callers use.</summary>
    public static class DataRepository
    {
        public enum DbTableName
        {
            Tab,
            Tag,
            Tags,
            Category,
            RECORD,
            IxderaRecords,
            Project
        }

        public const string CurrentDatabaseVersion = "1.0";
        private const string DefaultMarkerColor = "FFFF00";
        private static IxderaLocalDatabaseEntities _context;

        public static IxderaLocalDatabaseEntities GetDatabasesContext()
        {
            if (_context == null)
            {
                _context = new IxderaLocalDatabaseEntities();
            }
            return _context;
        }

        /// <summary>The same shared context; callers that want fresh data refresh it themselves.</summary>
        public static IxderaLocalDatabaseEntities GetDatabasesContext(bool refresh)
        {
            return GetDatabasesContext();
        }

        /// <summary>The largest key of the table + 1 (1 for an empty table).</summary>
        public static int GetTableNextID(DbTableName tableName)
        {
            IxderaLocalDatabaseEntities db = GetDatabasesContext();
            int? maxId = null;
            switch (tableName)
            {
                case DbTableName.Tab:
                    maxId = db.Tabs.Max(x => (int?)x.TabID);
                    break;
                case DbTableName.Tag:
                case DbTableName.Tags:
                    maxId = db.Tags.Max(x => (int?)x.TagID);
                    break;
                case DbTableName.Category:
                    maxId = db.Categories.Max(x => (int?)x.CategoryID);
                    break;
                case DbTableName.RECORD:
                case DbTableName.IxderaRecords:
                    maxId = db.Records.Max(x => (int?)x.RecordID);
                    break;
                case DbTableName.Project:
                    maxId = db.Projects.Max(x => (int?)x.ProjectID);
                    break;
            }
            return (maxId ?? 0) + 1;
        }

        /// <summary>
        /// True when the file is of the current version, or its tables read as the model's and the current version was
        /// recorded; false when they do not.
        /// </summary>
        public static bool UpdateDatabaseSchema(string dbVersion)
        {
            if (dbVersion == CurrentDatabaseVersion)
            {
                return true;
            }
            try
            {
                IxderaLocalDatabaseEntities db = GetDatabasesContext();
                db.Records.Include("Tab").Include("Tags").FirstOrDefault();
                db.Projects.Include("Category").Include("Tags").FirstOrDefault();
                db.Categories.Include("Workspace").FirstOrDefault();
                foreach (Workspace workspace in db.Workspaces)
                {
                    workspace.DatabaseVersion = CurrentDatabaseVersion;
                }
                db.SaveChanges();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The workspace's marker colour as RRGGBB, the default colour when none is stored.</summary>
        public static string GetDbWorkspaceMarkerColor(int workspaceId)
        {
            Workspace workspace = GetDatabasesContext().Workspaces.FirstOrDefault(x => x.WorkspaceID == workspaceId);
            if (workspace == null || string.IsNullOrEmpty(workspace.MarkerColor))
            {
                return DefaultMarkerColor;
            }
            return workspace.MarkerColor;
        }

        public static void UpdateDbWorkspaceMarkerColor(int workspaceId, string markerColor)
        {
            IxderaLocalDatabaseEntities db = GetDatabasesContext();
            Workspace workspace = db.Workspaces.FirstOrDefault(x => x.WorkspaceID == workspaceId);
            if (workspace != null)
            {
                workspace.MarkerColor = markerColor;
                db.SaveChanges();
            }
        }
    }
}
