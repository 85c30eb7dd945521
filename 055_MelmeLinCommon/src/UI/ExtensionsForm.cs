/*
 * Shows two detail lists, extensions on top and their modules below, divided by a draggable
 * splitter. The caller sets Extensions and Modules after construction. The lists are filled once,
 * when the form's Load event fires, so values set after the form is shown are not displayed.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MelmeLin.Common.Extensibility;

namespace MelmeLin.Common.UI
{
    /// <summary>
    /// Lists the loaded extensions and the modules they come from (opened from AboutBox).
    /// </summary>
    public class ExtensionsForm : Form
    {
        private readonly ListView listViewExtensions;
        private readonly ListView listViewModules;

        public ExtensionsForm()
        {
            Text = "Extensions";
            StartPosition = FormStartPosition.CenterParent;
            Width = 640;
            Height = 480;

            listViewExtensions = CreateList(DockStyle.Top, "Name", "Extension point", "Version");
            listViewModules = CreateList(DockStyle.Fill, "File", "Product", "Version", "Vendor", "Description");
            // The Fill list is added first and the Top list last because WinForms docks controls
            // in reverse order of addition. That way the Top list takes the top edge, the splitter
            // sits under it and the Fill list takes the rest.
            Controls.Add(listViewModules);
            Controls.Add(new Splitter { Dock = DockStyle.Top });
            Controls.Add(listViewExtensions);

            Load += (sender, args) => FillLists();
        }

        public IEnumerable<ExtensionDescriptionAttribute> Extensions { get; set; }

        public IEnumerable<ExtensionModuleInfo> Modules { get; set; }

        private static ListView CreateList(DockStyle dock, params string[] columns)
        {
            var list = new ListView { Dock = dock, View = View.Details, FullRowSelect = true, Height = 200 };
            foreach (string column in columns)
                list.Columns.Add(column, 120);
            return list;
        }

        private void FillLists()
        {
            // A null Extensions or Modules gives an empty list instead of throwing.
            foreach (var extension in Extensions ?? new ExtensionDescriptionAttribute[0])
                listViewExtensions.Items.Add(new ListViewItem(new[] { extension.Name, extension.ExtensionPoint, extension.Version }));
            // A module with no version shows an empty cell in the Version column.
            foreach (var module in Modules ?? new ExtensionModuleInfo[0])
                listViewModules.Items.Add(new ListViewItem(new[]
                    {
                        module.File, module.Product, module.Version == null ? "" : module.Version.ToString(), module.Vendor, module.Description
                    }));
        }
    }
}
