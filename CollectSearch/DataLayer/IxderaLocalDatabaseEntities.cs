using System.Linq;

namespace DataLayer
{
    public partial class IxderaLocalDatabaseEntities
    {
        /// <summary>The workspace in use: the one named "default".</summary>
        public Workspace SelectedWorkspace()
        {
            return this.Workspaces.FirstOrDefault(x => x.WorkspaceName.ToLower().Trim() == "default");
        }
    }
}
