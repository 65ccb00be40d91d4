// Stand-in for the WPF Toolkit (XAML namespace http://schemas.microsoft.com/wpf/2008/toolkit), which no package
// registry serves for .NET Framework. Each type hands on to .NET 4's own DataGrid types.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/wpf/2008/toolkit", "Microsoft.Windows.Controls")]

namespace Microsoft.Windows.Controls
{
    public delegate void DataGridCellEditEndingHandler(object sender, DataGridCellEditEndingEventArgs e);
    public delegate void DataGridBeginningEditHandler(object sender, DataGridBeginningEditEventArgs e);

    public class DataGrid : System.Windows.Controls.DataGrid
    {
        public new event DataGridCellEditEndingHandler CellEditEnding;
        public new event DataGridBeginningEditHandler BeginningEdit;

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new DataGridRow();
        }

        protected override void OnCellEditEnding(System.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            base.OnCellEditEnding(e);
            if (CellEditEnding != null)
            {
                DataGridCellEditEndingEventArgs args = new DataGridCellEditEndingEventArgs(e);
                CellEditEnding(this, args);
                e.Cancel = args.Cancel;
            }
        }

        protected override void OnBeginningEdit(System.Windows.Controls.DataGridBeginningEditEventArgs e)
        {
            base.OnBeginningEdit(e);
            if (BeginningEdit != null)
            {
                DataGridBeginningEditEventArgs args = new DataGridBeginningEditEventArgs(e);
                BeginningEdit(this, args);
                e.Cancel = args.Cancel;
            }
        }
    }

    public class DataGridRow : System.Windows.Controls.DataGridRow
    {
    }

    public class DataGridTextColumn : System.Windows.Controls.DataGridTextColumn
    {
    }

    public class DataGridTemplateColumn : System.Windows.Controls.DataGridTemplateColumn
    {
    }

    public enum DataGridLengthUnitType
    {
        Auto,
        Pixel,
        SizeToCells,
        SizeToHeader,
        Star
    }

    /// <summary>
    /// This holds only a constructor and a conversion to .NET 4's DataGridLength. The toolkit's
    /// struct also has members such as Value and UnitType, static Auto, SizeToCells and
    /// SizeToHeader lengths, and an implicit conversion from double.
    /// </summary>
    public struct DataGridLength
    {
        private readonly System.Windows.Controls.DataGridLength _length;

        public DataGridLength(double value, DataGridLengthUnitType type)
        {
            _length = new System.Windows.Controls.DataGridLength(value, (System.Windows.Controls.DataGridLengthUnitType)type);
        }

        public static implicit operator System.Windows.Controls.DataGridLength(DataGridLength length)
        {
            return length._length;
        }
    }

    public class DataGridCellEditEndingEventArgs : System.Windows.Controls.DataGridCellEditEndingEventArgs
    {
        public DataGridCellEditEndingEventArgs(System.Windows.Controls.DataGridCellEditEndingEventArgs e)
            : base(e.Column, e.Row, e.EditingElement, e.EditAction)
        {
        }
    }

    public class DataGridBeginningEditEventArgs : System.Windows.Controls.DataGridBeginningEditEventArgs
    {
        public DataGridBeginningEditEventArgs(System.Windows.Controls.DataGridBeginningEditEventArgs e)
            : base(e.Column, e.Row, e.EditingEventArgs)
        {
        }
    }

    public class DataGridRowEditEndingEventArgs : System.Windows.Controls.DataGridRowEditEndingEventArgs
    {
        public DataGridRowEditEndingEventArgs(System.Windows.Controls.DataGridRowEditEndingEventArgs e)
            : base(e.Row, e.EditAction)
        {
        }
    }
}

namespace Microsoft.Windows.Controls.Primitives
{
    /// <summary>Placeholder: the program names this namespace in using lines only.</summary>
    internal static class NamespacePlaceholder
    {
    }
}
