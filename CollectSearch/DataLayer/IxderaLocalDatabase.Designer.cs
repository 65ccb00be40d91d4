using System;
using System.ComponentModel;
using System.Data.Metadata.Edm;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Xml.Serialization;

[assembly: EdmSchemaAttribute()]
[assembly: EdmRelationshipAttribute("IxderaLocalDatabaseModel", "FK_Categories_Workspaces", "Workspaces", RelationshipMultiplicity.ZeroOrOne, typeof(DataLayer.Workspace), "Categories", RelationshipMultiplicity.Many, typeof(DataLayer.Category))]
[assembly: EdmRelationshipAttribute("IxderaLocalDatabaseModel", "FK_Projects_Categories", "Categories", RelationshipMultiplicity.ZeroOrOne, typeof(DataLayer.Category), "Projects", RelationshipMultiplicity.Many, typeof(DataLayer.Project))]
[assembly: EdmRelationshipAttribute("IxderaLocalDatabaseModel", "FK_Tabs_Projects", "Projects", RelationshipMultiplicity.ZeroOrOne, typeof(DataLayer.Project), "Tabs", RelationshipMultiplicity.Many, typeof(DataLayer.Tab))]
[assembly: EdmRelationshipAttribute("IxderaLocalDatabaseModel", "FK_Records_Tabs", "Tabs", RelationshipMultiplicity.ZeroOrOne, typeof(DataLayer.Tab), "Records", RelationshipMultiplicity.Many, typeof(DataLayer.Record))]
[assembly: EdmRelationshipAttribute("IxderaLocalDatabaseModel", "ProjectTags", "Projects", RelationshipMultiplicity.Many, typeof(DataLayer.Project), "Tags", RelationshipMultiplicity.Many, typeof(DataLayer.Tag))]
[assembly: EdmRelationshipAttribute("IxderaLocalDatabaseModel", "RecordTags", "Records", RelationshipMultiplicity.Many, typeof(DataLayer.Record), "Tags", RelationshipMultiplicity.Many, typeof(DataLayer.Tag))]

namespace DataLayer
{
    /// <summary>The Entity Framework context over IxderaLocalDatabase.sdf.</summary>
    public partial class IxderaLocalDatabaseEntities : ObjectContext
    {
        public IxderaLocalDatabaseEntities() : base("name=IxderaLocalDatabaseEntities", "IxderaLocalDatabaseEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        public IxderaLocalDatabaseEntities(string connectionString) : base(connectionString, "IxderaLocalDatabaseEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        public ObjectSet<Workspace> Workspaces
        {
            get { return _Workspaces ?? (_Workspaces = base.CreateObjectSet<Workspace>("Workspaces")); }
        }
        private ObjectSet<Workspace> _Workspaces;

        public ObjectSet<Category> Categories
        {
            get { return _Categories ?? (_Categories = base.CreateObjectSet<Category>("Categories")); }
        }
        private ObjectSet<Category> _Categories;

        public ObjectSet<Project> Projects
        {
            get { return _Projects ?? (_Projects = base.CreateObjectSet<Project>("Projects")); }
        }
        private ObjectSet<Project> _Projects;

        public ObjectSet<Tab> Tabs
        {
            get { return _Tabs ?? (_Tabs = base.CreateObjectSet<Tab>("Tabs")); }
        }
        private ObjectSet<Tab> _Tabs;

        public ObjectSet<Record> Records
        {
            get { return _Records ?? (_Records = base.CreateObjectSet<Record>("Records")); }
        }
        private ObjectSet<Record> _Records;

        public ObjectSet<Tag> Tags
        {
            get { return _Tags ?? (_Tags = base.CreateObjectSet<Tag>("Tags")); }
        }
        private ObjectSet<Tag> _Tags;

        public void AddToWorkspaces(Workspace workspace)
        {
            base.AddObject("Workspaces", workspace);
        }

        public void AddToCategories(Category category)
        {
            base.AddObject("Categories", category);
        }

        public void AddToProjects(Project project)
        {
            base.AddObject("Projects", project);
        }

        public void AddToTabs(Tab tab)
        {
            base.AddObject("Tabs", tab);
        }

        public void AddToRecords(Record record)
        {
            base.AddObject("Records", record);
        }

        public void AddToTags(Tag tag)
        {
            base.AddObject("Tags", tag);
        }
    }

    [EdmEntityTypeAttribute(NamespaceName = "IxderaLocalDatabaseModel", Name = "Workspace")]
    [Serializable()]
    public partial class Workspace : EntityObject
    {
        public static Workspace CreateWorkspace(int workspaceID, string workspaceName)
        {
            Workspace workspace = new Workspace();
            workspace.WorkspaceID = workspaceID;
            workspace.WorkspaceName = workspaceName;
            return workspace;
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        public int WorkspaceID
        {
            get { return _WorkspaceID; }
            set
            {
                if (_WorkspaceID != value)
                {
                    ReportPropertyChanging("WorkspaceID");
                    _WorkspaceID = value;
                    ReportPropertyChanged("WorkspaceID");
                }
            }
        }
        private int _WorkspaceID;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public string WorkspaceName
        {
            get { return _WorkspaceName; }
            set { ReportPropertyChanging("WorkspaceName"); _WorkspaceName = value; ReportPropertyChanged("WorkspaceName"); }
        }
        private string _WorkspaceName;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public string Location
        {
            get { return _Location; }
            set { ReportPropertyChanging("Location"); _Location = value; ReportPropertyChanged("Location"); }
        }
        private string _Location;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public string DatabaseVersion
        {
            get { return _DatabaseVersion; }
            set { ReportPropertyChanging("DatabaseVersion"); _DatabaseVersion = value; ReportPropertyChanged("DatabaseVersion"); }
        }
        private string _DatabaseVersion;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public string UserName
        {
            get { return _UserName; }
            set { ReportPropertyChanging("UserName"); _UserName = value; ReportPropertyChanged("UserName"); }
        }
        private string _UserName;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public bool? IsTimeStampOnNote
        {
            get { return _IsTimeStampOnNote; }
            set { ReportPropertyChanging("IsTimeStampOnNote"); _IsTimeStampOnNote = value; ReportPropertyChanged("IsTimeStampOnNote"); }
        }
        private bool? _IsTimeStampOnNote;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public string NotePadStyle
        {
            get { return _NotePadStyle; }
            set { ReportPropertyChanging("NotePadStyle"); _NotePadStyle = value; ReportPropertyChanged("NotePadStyle"); }
        }
        private string _NotePadStyle;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public string MarkerColor
        {
            get { return _MarkerColor; }
            set { ReportPropertyChanging("MarkerColor"); _MarkerColor = value; ReportPropertyChanged("MarkerColor"); }
        }
        private string _MarkerColor;
    }

    [EdmEntityTypeAttribute(NamespaceName = "IxderaLocalDatabaseModel", Name = "Category")]
    [Serializable()]
    public partial class Category : EntityObject
    {
        public static Category CreateCategory(int categoryID, string categoryName)
        {
            Category category = new Category();
            category.CategoryID = categoryID;
            category.CategoryName = categoryName;
            return category;
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        public int CategoryID
        {
            get { return _CategoryID; }
            set
            {
                if (_CategoryID != value)
                {
                    ReportPropertyChanging("CategoryID");
                    _CategoryID = value;
                    ReportPropertyChanged("CategoryID");
                }
            }
        }
        private int _CategoryID;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public string CategoryName
        {
            get { return _CategoryName; }
            set { ReportPropertyChanging("CategoryName"); _CategoryName = value; ReportPropertyChanged("CategoryName"); }
        }
        private string _CategoryName;

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("IxderaLocalDatabaseModel", "FK_Categories_Workspaces", "Workspaces")]
        public Workspace Workspace
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Workspace>("IxderaLocalDatabaseModel.FK_Categories_Workspaces", "Workspaces").Value; }
            set { ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Workspace>("IxderaLocalDatabaseModel.FK_Categories_Workspaces", "Workspaces").Value = value; }
        }

        [BrowsableAttribute(false)]
        public EntityReference<Workspace> WorkspaceReference
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Workspace>("IxderaLocalDatabaseModel.FK_Categories_Workspaces", "Workspaces"); }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Workspace>("IxderaLocalDatabaseModel.FK_Categories_Workspaces", "Workspaces", value);
                }
            }
        }

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("IxderaLocalDatabaseModel", "FK_Projects_Categories", "Projects")]
        public EntityCollection<Project> Projects
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Project>("IxderaLocalDatabaseModel.FK_Projects_Categories", "Projects"); }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Project>("IxderaLocalDatabaseModel.FK_Projects_Categories", "Projects", value);
                }
            }
        }
    }

    [EdmEntityTypeAttribute(NamespaceName = "IxderaLocalDatabaseModel", Name = "Project")]
    [Serializable()]
    public partial class Project : EntityObject
    {
        public static Project CreateProject(int projectID, string projectName, string projectFolder, DateTime createdDate)
        {
            Project project = new Project();
            project.ProjectID = projectID;
            project.ProjectName = projectName;
            project.ProjectFolder = projectFolder;
            project.CreatedDate = createdDate;
            return project;
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        public int ProjectID
        {
            get { return _ProjectID; }
            set
            {
                if (_ProjectID != value)
                {
                    ReportPropertyChanging("ProjectID");
                    _ProjectID = value;
                    ReportPropertyChanged("ProjectID");
                }
            }
        }
        private int _ProjectID;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public string ProjectName
        {
            get { return _ProjectName; }
            set { ReportPropertyChanging("ProjectName"); _ProjectName = value; ReportPropertyChanged("ProjectName"); }
        }
        private string _ProjectName;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public string ProjectFolder
        {
            get { return _ProjectFolder; }
            set { ReportPropertyChanging("ProjectFolder"); _ProjectFolder = value; ReportPropertyChanged("ProjectFolder"); }
        }
        private string _ProjectFolder;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public string Description
        {
            get { return _Description; }
            set { ReportPropertyChanging("Description"); _Description = value; ReportPropertyChanged("Description"); }
        }
        private string _Description;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public DateTime CreatedDate
        {
            get { return _CreatedDate; }
            set { ReportPropertyChanging("CreatedDate"); _CreatedDate = value; ReportPropertyChanged("CreatedDate"); }
        }
        private DateTime _CreatedDate;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public DateTime? LastModifyTime
        {
            get { return _LastModifyTime; }
            set { ReportPropertyChanging("LastModifyTime"); _LastModifyTime = value; ReportPropertyChanged("LastModifyTime"); }
        }
        private DateTime? _LastModifyTime;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public DateTime? AccessedTimeStamp
        {
            get { return _AccessedTimeStamp; }
            set { ReportPropertyChanging("AccessedTimeStamp"); _AccessedTimeStamp = value; ReportPropertyChanged("AccessedTimeStamp"); }
        }
        private DateTime? _AccessedTimeStamp;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public DateTime? ThumbnailFileUpdateTime
        {
            get { return _ThumbnailFileUpdateTime; }
            set { ReportPropertyChanging("ThumbnailFileUpdateTime"); _ThumbnailFileUpdateTime = value; ReportPropertyChanged("ThumbnailFileUpdateTime"); }
        }
        private DateTime? _ThumbnailFileUpdateTime;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public int? ProjectWebSiteId
        {
            get { return _ProjectWebSiteId; }
            set { ReportPropertyChanging("ProjectWebSiteId"); _ProjectWebSiteId = value; ReportPropertyChanged("ProjectWebSiteId"); }
        }
        private int? _ProjectWebSiteId;

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("IxderaLocalDatabaseModel", "FK_Projects_Categories", "Categories")]
        public Category Category
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Category>("IxderaLocalDatabaseModel.FK_Projects_Categories", "Categories").Value; }
            set { ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Category>("IxderaLocalDatabaseModel.FK_Projects_Categories", "Categories").Value = value; }
        }

        [BrowsableAttribute(false)]
        public EntityReference<Category> CategoryReference
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Category>("IxderaLocalDatabaseModel.FK_Projects_Categories", "Categories"); }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Category>("IxderaLocalDatabaseModel.FK_Projects_Categories", "Categories", value);
                }
            }
        }

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("IxderaLocalDatabaseModel", "FK_Tabs_Projects", "Tabs")]
        public EntityCollection<Tab> Tabs
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Tab>("IxderaLocalDatabaseModel.FK_Tabs_Projects", "Tabs"); }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Tab>("IxderaLocalDatabaseModel.FK_Tabs_Projects", "Tabs", value);
                }
            }
        }

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("IxderaLocalDatabaseModel", "ProjectTags", "Tags")]
        public EntityCollection<Tag> Tags
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Tag>("IxderaLocalDatabaseModel.ProjectTags", "Tags"); }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Tag>("IxderaLocalDatabaseModel.ProjectTags", "Tags", value);
                }
            }
        }
    }

    [EdmEntityTypeAttribute(NamespaceName = "IxderaLocalDatabaseModel", Name = "Tab")]
    [Serializable()]
    public partial class Tab : EntityObject
    {
        public static Tab CreateTab(int tabID, string tabName, byte tabIndex)
        {
            Tab tab = new Tab();
            tab.TabID = tabID;
            tab.TabName = tabName;
            tab.TabIndex = tabIndex;
            return tab;
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        public int TabID
        {
            get { return _TabID; }
            set
            {
                if (_TabID != value)
                {
                    ReportPropertyChanging("TabID");
                    _TabID = value;
                    ReportPropertyChanged("TabID");
                }
            }
        }
        private int _TabID;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public string TabName
        {
            get { return _TabName; }
            set { ReportPropertyChanging("TabName"); _TabName = value; ReportPropertyChanged("TabName"); }
        }
        private string _TabName;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public byte TabIndex
        {
            get { return _TabIndex; }
            set { ReportPropertyChanging("TabIndex"); _TabIndex = value; ReportPropertyChanged("TabIndex"); }
        }
        private byte _TabIndex;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public DateTime? LastModifyTime
        {
            get { return _LastModifyTime; }
            set { ReportPropertyChanging("LastModifyTime"); _LastModifyTime = value; ReportPropertyChanged("LastModifyTime"); }
        }
        private DateTime? _LastModifyTime;

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("IxderaLocalDatabaseModel", "FK_Tabs_Projects", "Projects")]
        public Project Project
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Project>("IxderaLocalDatabaseModel.FK_Tabs_Projects", "Projects").Value; }
            set { ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Project>("IxderaLocalDatabaseModel.FK_Tabs_Projects", "Projects").Value = value; }
        }

        [BrowsableAttribute(false)]
        public EntityReference<Project> ProjectReference
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Project>("IxderaLocalDatabaseModel.FK_Tabs_Projects", "Projects"); }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Project>("IxderaLocalDatabaseModel.FK_Tabs_Projects", "Projects", value);
                }
            }
        }

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("IxderaLocalDatabaseModel", "FK_Records_Tabs", "Records")]
        public EntityCollection<Record> Records
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Record>("IxderaLocalDatabaseModel.FK_Records_Tabs", "Records"); }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Record>("IxderaLocalDatabaseModel.FK_Records_Tabs", "Records", value);
                }
            }
        }
    }

    [EdmEntityTypeAttribute(NamespaceName = "IxderaLocalDatabaseModel", Name = "Record")]
    [Serializable()]
    public partial class Record : EntityObject
    {
        public static Record CreateRecord(int recordID, string recordName, string recordType, string fileName, string fileExtension, DateTime captureDate)
        {
            Record record = new Record();
            record.RecordID = recordID;
            record.RecordName = recordName;
            record.RecordType = recordType;
            record.FileName = fileName;
            record.FileExtension = fileExtension;
            record.CaptureDate = captureDate;
            return record;
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        public int RecordID
        {
            get { return _RecordID; }
            set
            {
                if (_RecordID != value)
                {
                    ReportPropertyChanging("RecordID");
                    _RecordID = value;
                    ReportPropertyChanged("RecordID");
                }
            }
        }
        private int _RecordID;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public string RecordName
        {
            get { return _RecordName; }
            set { ReportPropertyChanging("RecordName"); _RecordName = value; ReportPropertyChanged("RecordName"); }
        }
        private string _RecordName;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public string RecordType
        {
            get { return _RecordType; }
            set { ReportPropertyChanging("RecordType"); _RecordType = value; ReportPropertyChanged("RecordType"); }
        }
        private string _RecordType;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public string FileName
        {
            get { return _FileName; }
            set { ReportPropertyChanging("FileName"); _FileName = value; ReportPropertyChanged("FileName"); }
        }
        private string _FileName;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public string FileExtension
        {
            get { return _FileExtension; }
            set { ReportPropertyChanging("FileExtension"); _FileExtension = value; ReportPropertyChanged("FileExtension"); }
        }
        private string _FileExtension;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public DateTime CaptureDate
        {
            get { return _CaptureDate; }
            set { ReportPropertyChanging("CaptureDate"); _CaptureDate = value; ReportPropertyChanged("CaptureDate"); }
        }
        private DateTime _CaptureDate;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public string Publishers
        {
            get { return _Publishers; }
            set { ReportPropertyChanging("Publishers"); _Publishers = value; ReportPropertyChanged("Publishers"); }
        }
        private string _Publishers;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public string Authors
        {
            get { return _Authors; }
            set { ReportPropertyChanging("Authors"); _Authors = value; ReportPropertyChanged("Authors"); }
        }
        private string _Authors;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public string Link
        {
            get { return _Link; }
            set { ReportPropertyChanging("Link"); _Link = value; ReportPropertyChanged("Link"); }
        }
        private string _Link;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public string Notes
        {
            get { return _Notes; }
            set { ReportPropertyChanging("Notes"); _Notes = value; ReportPropertyChanged("Notes"); }
        }
        private string _Notes;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public string Misc
        {
            get { return _Misc; }
            set { ReportPropertyChanging("Misc"); _Misc = value; ReportPropertyChanged("Misc"); }
        }
        private string _Misc;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public string Receivers
        {
            get { return _Receivers; }
            set { ReportPropertyChanging("Receivers"); _Receivers = value; ReportPropertyChanged("Receivers"); }
        }
        private string _Receivers;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public DateTime? PublishedDate
        {
            get { return _PublishedDate; }
            set { ReportPropertyChanging("PublishedDate"); _PublishedDate = value; ReportPropertyChanged("PublishedDate"); }
        }
        private DateTime? _PublishedDate;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public int? DisplayIndex
        {
            get { return _DisplayIndex; }
            set { ReportPropertyChanging("DisplayIndex"); _DisplayIndex = value; ReportPropertyChanged("DisplayIndex"); }
        }
        private int? _DisplayIndex;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public DateTime? LastModifyTime
        {
            get { return _LastModifyTime; }
            set { ReportPropertyChanging("LastModifyTime"); _LastModifyTime = value; ReportPropertyChanged("LastModifyTime"); }
        }
        private DateTime? _LastModifyTime;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public byte? Rating
        {
            get { return _Rating; }
            set { ReportPropertyChanging("Rating"); _Rating = value; ReportPropertyChanged("Rating"); }
        }
        private byte? _Rating;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public bool? ExportExcluded
        {
            get { return _ExportExcluded; }
            set { ReportPropertyChanging("ExportExcluded"); _ExportExcluded = value; ReportPropertyChanged("ExportExcluded"); }
        }
        private bool? _ExportExcluded;

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("IxderaLocalDatabaseModel", "FK_Records_Tabs", "Tabs")]
        public Tab Tab
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tab>("IxderaLocalDatabaseModel.FK_Records_Tabs", "Tabs").Value; }
            set { ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tab>("IxderaLocalDatabaseModel.FK_Records_Tabs", "Tabs").Value = value; }
        }

        [BrowsableAttribute(false)]
        public EntityReference<Tab> TabReference
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tab>("IxderaLocalDatabaseModel.FK_Records_Tabs", "Tabs"); }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Tab>("IxderaLocalDatabaseModel.FK_Records_Tabs", "Tabs", value);
                }
            }
        }

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("IxderaLocalDatabaseModel", "RecordTags", "Tags")]
        public EntityCollection<Tag> Tags
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Tag>("IxderaLocalDatabaseModel.RecordTags", "Tags"); }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Tag>("IxderaLocalDatabaseModel.RecordTags", "Tags", value);
                }
            }
        }
    }

    [EdmEntityTypeAttribute(NamespaceName = "IxderaLocalDatabaseModel", Name = "Tag")]
    [Serializable()]
    public partial class Tag : EntityObject
    {
        public static Tag CreateTag(int tagID, string tagName)
        {
            Tag tag = new Tag();
            tag.TagID = tagID;
            tag.TagName = tagName;
            return tag;
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        public int TagID
        {
            get { return _TagID; }
            set
            {
                if (_TagID != value)
                {
                    ReportPropertyChanging("TagID");
                    _TagID = value;
                    ReportPropertyChanged("TagID");
                }
            }
        }
        private int _TagID;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public string TagName
        {
            get { return _TagName; }
            set { ReportPropertyChanging("TagName"); _TagName = value; ReportPropertyChanged("TagName"); }
        }
        private string _TagName;

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("IxderaLocalDatabaseModel", "ProjectTags", "Projects")]
        public EntityCollection<Project> Projects
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Project>("IxderaLocalDatabaseModel.ProjectTags", "Projects"); }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Project>("IxderaLocalDatabaseModel.ProjectTags", "Projects", value);
                }
            }
        }

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("IxderaLocalDatabaseModel", "RecordTags", "Records")]
        public EntityCollection<Record> Records
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Record>("IxderaLocalDatabaseModel.RecordTags", "Records"); }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Record>("IxderaLocalDatabaseModel.RecordTags", "Records", value);
                }
            }
        }
    }
}
