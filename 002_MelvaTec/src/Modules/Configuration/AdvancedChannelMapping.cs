/*
 * A configuration page for choosing broadcast channels and a default channel. AvailableNetworks
 * fills a checked list with the display names of visible services, SelectedServices holds the
 * chosen Service objects and checks the entries whose names match, and the combo box offers the
 * selected services as the default. A user edit rebuilds SelectedServices, picks a default,
 * refills the combo and marks the page dirty. The populatingBroadcastChannels flag keeps these
 * handlers from reacting to changes the code makes itself. Services are matched by DisplayName
 * throughout, never by object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using MelvaTec.Controls;
using MelvaTec.Modules;
using MelvaTecCommon;
using NorveRa;
using Font=System.Drawing.Font;
using Size=System.Drawing.Size;

namespace MelvaTec.Modules.Configuration {
	public partial class AdvancedChannelMapping : ConfigurationUserControl {
		/// <summary>
		/// True while the code itself changes checks or combo items, so that ItemCheck and
		/// SelectedIndexChanged ignore those changes.
		/// </summary>
		private bool populatingBroadcastChannels;
		private Service defaultService;
		private List<Service> selectedServices;
		private List<Network> availableNetworks;

		public AdvancedChannelMapping() {
			InitializeComponent();
		}

		protected override void OnCreateControl() {
			base.OnCreateControl();
		}

		public override void Save() {
			base.Save();
		}

		public Service DefaultService {
			get { return defaultService; }
			set {
				// GetType is compared directly rather than tested with is, so only exact
				// ATSCService and DVBTService instances are accepted; null is allowed.
				if (value != null && value.GetType() != typeof(ATSCService) && value.GetType() != typeof(DVBTService)) {
					throw new ArgumentException("Expected ATSCService or similar");
				}

				defaultService = value;
				UpdateDefaultServiceBox();
			}
		}

		public List<Service> SelectedServices {
			get { return selectedServices; }
			set {
				selectedServices = value;
				try {
					populatingBroadcastChannels = true;
					for (int i = 0; i < lstBroadcastChannels.Items.Count; i++) {
						bool shouldBeChecked = false;

						// A list entry is checked when any selected service has the same display
						// name.
						foreach (Service s in SelectedServices) {
							if (s.DisplayName == lstBroadcastChannels.Items[i].ToString()) {
								shouldBeChecked = true;
								break;
							}
						}

						// Only entries whose state differs are changed, and ItemCheck ignores
						// these changes while the flag is set.
						if (lstBroadcastChannels.GetItemChecked(i) != shouldBeChecked) {
							lstBroadcastChannels.SetItemChecked(i, shouldBeChecked);
						}
					}
				} finally {
					populatingBroadcastChannels = false;
				}
			}
		}

		/// <summary>
		/// Appends only services whose Attributes equal IsVisible exactly, checking those in
		/// SelectedServices, which must already be set.
		/// </summary>
		public List<Network> AvailableNetworks {
			get { return availableNetworks; }
			set {
				availableNetworks = value;
				if (availableNetworks != null) {
					foreach (Network network in availableNetworks) {
						foreach (Service service in network.Services) {
							if (service.Attributes == ServiceAttributes.IsVisible) {
								lstBroadcastChannels.Items.Add(service.DisplayName);
							}
						}
					}
					SelectedServices = selectedServices;

					// A default is chosen only when none is set yet.
					if (DefaultService == null) {
						FindDefaultService();
					}
				}
			}
		}

		private void lstBroadcastChannels_ItemCheck(object sender, ItemCheckEventArgs e) {
			if (!populatingBroadcastChannels) {
				SelectedServices.Clear();
				for (int i = 0; i < lstBroadcastChannels.Items.Count; i++) {
					// ItemCheck fires before the check changes, so the item being changed is read
					// from e.NewValue and every other item from the list itself.
					if ((i == e.Index && e.NewValue == CheckState.Checked) || (i != e.Index && lstBroadcastChannels.GetItemChecked(i))) {
						foreach (Network network in AvailableNetworks) {
							foreach (Service service in network.Services) {
								if (service.DisplayName == lstBroadcastChannels.Items[i].ToString()) {
									SelectedServices.Add(service);
									// The break leaves only the inner loop, so a name found in two
									// networks adds one service from each.
									break;
								}
							}
						}
					}
				}
				// After that, a default is picked from the new selection, the combo is refilled
				// and the page is marked dirty.
				FindDefaultService();
				UpdateDefaultServiceBox();
				SetDirty(true);
			}
		}

		private void cboDefaultChannel_SelectedIndexChanged(object sender, EventArgs e) {
			// Ignores selection changes made by UpdateDefaultServiceBox.
			if (populatingBroadcastChannels) {
				return;
			}
			Service newDefaultChannel = null;
			// An empty selection leaves the new default null.
			if (cboDefaultChannel.SelectedItem != null && cboDefaultChannel.SelectedItem.ToString().Length > 0) {
				foreach (Network network in AvailableNetworks) {
					foreach (Service service in network.Services) {
						if (service.DisplayName == cboDefaultChannel.SelectedItem.ToString()) {
							newDefaultChannel = service;
							break;
						}
					}
				}
				UpdateDefaultServiceBox();
			}
			DefaultService = newDefaultChannel;
			SetDirty(true);
		}

		public void FindDefaultService() {
			if (SelectedServices.Count == 0) {
				DefaultService = null;
				return;
			}

			// The current default is kept while some selected service has its display name;
			// otherwise the first selected service becomes the default, so unchecking the default
			// while A and B stay checked picks A.
			if (DefaultService != null) {
				foreach (Service service in SelectedServices) {
					if (service.DisplayName == DefaultService.DisplayName) {
						return;
					}
				}
			}

			if (SelectedServices.Count > 0) {
				DefaultService = SelectedServices[0];
			}
		}

		private void UpdateDefaultServiceBox() {
			// The previous flag value is restored rather than cleared, so a call made while
			// populating leaves the flag set for the code around it.
			bool wasPopulating = populatingBroadcastChannels;
			populatingBroadcastChannels = true;
			try {
				// do we have any selected?
				cboDefaultChannel.Items.Clear();
				// With no selection the combo stays empty.
				if (SelectedServices.Count == 0)
					return;

				// add to choice list
				foreach (Service service in SelectedServices)
					cboDefaultChannel.Items.Add(service.DisplayName);

				// do we have one right now?
				if (DefaultService != null) {
					bool inList = false;
					foreach (Service service in SelectedServices) {
						if (service.DisplayName == DefaultService.DisplayName) {
							inList = true;
							break;
						}
					}

					// The default is selected in the combo only when a selected service has its
					// display name.
					if (inList)
						cboDefaultChannel.SelectedItem = DefaultService.DisplayName;
				}
			} finally {
				populatingBroadcastChannels = wasPopulating;
			}
		}
	}
}
