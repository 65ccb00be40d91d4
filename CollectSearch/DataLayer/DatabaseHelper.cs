using System.Configuration;
using System.Data.EntityClient;

namespace DataLayer
{
    public class DatabaseHelper
    {
        /// <summary>
        /// Creates the database file from the model, with the default workspace and the categories the program names,
        /// when it is missing. True when it was created (first run).
        /// </summary>
        public bool VerifyDatabaseExists(string connString)
        {
            EntityConnectionStringBuilder builder = new EntityConnectionStringBuilder(
                ConfigurationManager.ConnectionStrings["IxderaLocalDatabaseEntities"].ConnectionString);
            builder.ProviderConnectionString = connString;
            using (IxderaLocalDatabaseEntities db = new IxderaLocalDatabaseEntities(builder.ConnectionString))
            {
                if (db.DatabaseExists())
                {
                    return false;
                }
                db.CreateDatabase();

                Workspace workspace = Workspace.CreateWorkspace(1, "default");
                workspace.UserName = "";
                workspace.DatabaseVersion = DataRepository.CurrentDatabaseVersion;
                workspace.IsTimeStampOnNote = true;
                db.AddToWorkspaces(workspace);

                // 30 and 61 are the default categories of a new collection (English, Chinese).
                Category[] categories = new Category[]
                {
                    Category.CreateCategory(1, "Undefined"),
                    Category.CreateCategory(30, "Collection"),
                    Category.CreateCategory(61, "收藏")
                };
                foreach (Category category in categories)
                {
                    db.AddToCategories(category);
                    category.Workspace = workspace;
                }
                db.SaveChanges();
            }
            return true;
        }
    }
}
