/*
 * A modal picker over the gatherer types passed in, where each type becomes a list item. The
 * dialog ends with OK either through Add, which stores the chosen type in Gatherer, or through
 * Import, which passes the type's full name to the DataInputModule instead. Cancel leaves Gatherer
 * null. The selection handler keeps Add enabled only while an item is selected and relabels Import
 * for the custom entry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using MelvaTec.Controls;
using MelvaTecCommon;

namespace MelvaTec.Modules.Configuration {
    /// <summary>
    /// Displays a list of gatherers that can be added by the user.
    /// </summary>
    public partial class AddGathererDialog : Office2007Form {
        private readonly DataInputModule module;

        private Type gatherer;

        /// <summary>
        /// Creates a new instance of AddGathererDialog
        /// </summary>
        /// <param name="module"></param>
        /// <param name="availableGatherers"></param>
        public AddGathererDialog(DataInputModule module, IEnumerable<Type> availableGatherers) {
            this.module = module;

            InitializeComponent();
            foreach (Type type in availableGatherers) {
                lstGatherers.Add(new GathererListItem(type));
            }
            // Sorting is turned on only after all the items have been added.
            lstGatherers.SorterEnabled = true;
        }

        /// <summary>
        /// Gets the gatherer type that was selected.
        /// </summary>
        public Type Gatherer {
            get { return gatherer; }
        }

        private void cmdAdd_Click(object sender, EventArgs e) {
            GathererListItem item = (GathererListItem)lstGatherers.SelectedItem;
            // Add is enabled only while an item is selected, so SelectedItem is expected to be set
            // here.
            gatherer = item.GathererType;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cmdCancel_Click(object sender, EventArgs e) {
            Close();
        }

        private void cmdImport_Click(object sender, EventArgs e) {
            GathererListItem selectedItem = (GathererListItem)lstGatherers.SelectedItem;
            if (selectedItem == null) {
                return;
            }
            module.SetupAndImportXmlSourceSpecification(selectedItem.GathererType.FullName);
            // Import also returns OK, but Gatherer stays null, which lets a caller tell it apart
            // from Add.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void lstGatherers_SelectedIndexChanged(object sender, EventArgs e) {
            GathererListItem selectedItem = (GathererListItem)lstGatherers.SelectedItem;
            cmdAdd.Enabled = selectedItem != null;
            if (selectedItem == null) {
                return;
            }
            // The entry whose full type name equals UIModule.CustomName shows Browse... instead of
            // Import.
            if (selectedItem.GathererType.FullName == UIModule.CustomName) {
                cmdImport.Text = "&Browse...";
            } else {
                cmdImport.Text = "&Import";
            }
        }
    }
}
