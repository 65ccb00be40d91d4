namespace CollectSearch.GUI.LocalResources {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class HtmlEditorRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal HtmlEditorRes() {
        }
        
        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.HtmlEditorRes", typeof(HtmlEditorRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string _factoryBtnAlignCenter_Text {
            get {
                return ResourceManager.GetString("_factoryBtnAlignCenter.Text", resourceCulture);
            }
        }
        
        public static string _factoryBtnAlignLeft_Text {
            get {
                return ResourceManager.GetString("_factoryBtnAlignLeft.Text", resourceCulture);
            }
        }
        
        public static string _factoryBtnAlignRight_Text {
            get {
                return ResourceManager.GetString("_factoryBtnAlignRight.Text", resourceCulture);
            }
        }
        
        public static string _factoryBtnBold_Text {
            get {
                return ResourceManager.GetString("_factoryBtnBold.Text", resourceCulture);
            }
        }
        
        public static string _factoryBtnCopy_Text {
            get {
                return ResourceManager.GetString("_factoryBtnCopy.Text", resourceCulture);
            }
        }
        
        public static string _factoryBtnCut_Text {
            get {
                return ResourceManager.GetString("_factoryBtnCut.Text", resourceCulture);
            }
        }
        
        public static string _factoryBtnFontColor_Text {
            get {
                return ResourceManager.GetString("_factoryBtnFontColor.Text", resourceCulture);
            }
        }
        
        public static string _factoryBtnHighlightColor_Text {
            get {
                return ResourceManager.GetString("_factoryBtnHighlightColor.Text", resourceCulture);
            }
        }
        
        public static string _factoryBtnHorizontalRule_ToolTipText {
            get {
                return ResourceManager.GetString("_factoryBtnHorizontalRule.ToolTipText", resourceCulture);
            }
        }
        
        public static string _factoryBtnIndent_Text {
            get {
                return ResourceManager.GetString("_factoryBtnIndent.Text", resourceCulture);
            }
        }
        
        public static string _factoryBtnItalic_Text {
            get {
                return ResourceManager.GetString("_factoryBtnItalic.Text", resourceCulture);
            }
        }
        
        public static string _factoryBtnOrderedList_Text {
            get {
                return ResourceManager.GetString("_factoryBtnOrderedList.Text", resourceCulture);
            }
        }
        
        public static string _factoryBtnOutdent_Text {
            get {
                return ResourceManager.GetString("_factoryBtnOutdent.Text", resourceCulture);
            }
        }
        
        public static string _factoryBtnPaste_Text {
            get {
                return ResourceManager.GetString("_factoryBtnPaste.Text", resourceCulture);
            }
        }
        
        public static string _factoryBtnRedo_Text {
            get {
                return ResourceManager.GetString("_factoryBtnRedo.Text", resourceCulture);
            }
        }
        
        public static string _factoryBtnSpellCheck_ToolTipText {
            get {
                return ResourceManager.GetString("_factoryBtnSpellCheck.ToolTipText", resourceCulture);
            }
        }
        
        public static string _factoryBtnTable_ToolTipText {
            get {
                return ResourceManager.GetString("_factoryBtnTable.ToolTipText", resourceCulture);
            }
        }
        
        public static string _factoryBtnUnderline_Text {
            get {
                return ResourceManager.GetString("_factoryBtnUnderline.Text", resourceCulture);
            }
        }
        
        public static string _factoryBtnUnderline_ToolTipText {
            get {
                return ResourceManager.GetString("_factoryBtnUnderline.ToolTipText", resourceCulture);
            }
        }
        
        public static string _factoryBtnUndo_Text {
            get {
                return ResourceManager.GetString("_factoryBtnUndo.Text", resourceCulture);
            }
        }
        
        public static string _factoryBtnUnOrderedList_Text {
            get {
                return ResourceManager.GetString("_factoryBtnUnOrderedList.Text", resourceCulture);
            }
        }
        
        public static string _factoryCmbFontName_ToolTipText {
            get {
                return ResourceManager.GetString("_factoryCmbFontName.ToolTipText", resourceCulture);
            }
        }
        
        public static string _factoryNumericUpDownFontSize_ToolTipText {
            get {
                return ResourceManager.GetString("_factoryNumericUpDownFontSize.ToolTipText", resourceCulture);
            }
        }
        
        public static string deleteButton_Text {
            get {
                return ResourceManager.GetString("deleteButton.Text", resourceCulture);
            }
        }
        
        public static string deleteButton_ToolTipText {
            get {
                return ResourceManager.GetString("deleteButton.ToolTipText", resourceCulture);
            }
        }
        
        public static string newButton_Text {
            get {
                return ResourceManager.GetString("newButton.Text", resourceCulture);
            }
        }
        
        public static string newButton_ToolTipText {
            get {
                return ResourceManager.GetString("newButton.ToolTipText", resourceCulture);
            }
        }
        
        public static string saveButton_Text {
            get {
                return ResourceManager.GetString("saveButton.Text", resourceCulture);
            }
        }
        
        public static string saveButton_ToolTipText {
            get {
                return ResourceManager.GetString("saveButton.ToolTipText", resourceCulture);
            }
        }
    }
}
