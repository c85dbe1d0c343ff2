// Stand-in for DevComponents DotNetBar's Wizard and WizardPage on WinForms: one page at a time with Back, Next, Finish and Cancel.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar {
	/// <summary>
	/// Shows its WizardPages one at a time under the page's title and description, with Back, Next,
	/// Finish and Cancel below. Next raises the page's NextButtonClick, then WizardPageChanging (whose
	/// handler may cancel or choose another NewPage), the old page's AfterPageHidden (so that what it
	/// keeps is kept before the next page reads it) and the new page's BeforePageDisplayed; unless
	/// one cancels, the page changes and the new page's AfterPageDisplayed follows. Finish raises
	/// FinishButtonClick and, unless cancelled, closes the form; Cancel closes it.
	/// </summary>
	public class Wizard : UserControl {
		private readonly List<WizardPage> wizardPages = new List<WizardPage>();
		private readonly Panel header = new Panel();
		private readonly Label title = new Label();
		private readonly Label description = new Label();
		private readonly Panel pageArea = new Panel();
		private readonly FlowLayoutPanel buttons = new FlowLayoutPanel();
		private readonly Button backButton = new Button();
		private readonly Button nextButton = new Button();
		private readonly Button finishButton = new Button();
		private readonly Button cancelButton = new Button();
		private WizardPage selectedPage;

		public Wizard() {
			title.Font = new Font(Font, FontStyle.Bold);
			title.SetBounds(10, 8, 600, 20);
			description.SetBounds(20, 30, 600, 30);
			header.Controls.AddRange(new Control[] { title, description });
			header.BackColor = Color.White;
			header.Dock = DockStyle.Top;
			header.Height = 64;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 40;
			buttons.Padding = new Padding(4, 6, 4, 4);
			backButton.Text = "< Back";
			nextButton.Text = "Next >";
			finishButton.Text = "Finish";
			cancelButton.Text = "Cancel";
			buttons.Controls.AddRange(new Control[] { cancelButton, finishButton, nextButton, backButton });
			backButton.Click += delegate { NavigateBack(); };
			nextButton.Click += delegate { NavigateNext(); };
			finishButton.Click += delegate { Close(FinishButtonClick, DialogResult.OK); };
			cancelButton.Click += delegate { Close(null, DialogResult.Cancel); };
			pageArea.Dock = DockStyle.Fill;
			pageArea.Padding = new Padding(8);
			Controls.AddRange(new Control[] { pageArea, buttons, header });
		}

		/// <summary>The pages in their order; the first is shown when the wizard is.</summary>
		public List<WizardPage> WizardPages {
			get { return wizardPages; }
		}

		public WizardPage SelectedPage {
			get { return selectedPage; }
		}

		public event WizardCancelPageChangeEventHandler WizardPageChanging;

		public event CancelEventHandler FinishButtonClick;

		public void NavigateNext() {
			CancelEventArgs e = new CancelEventArgs();
			selectedPage.OnNextButtonClick(e);
			int index = wizardPages.IndexOf(selectedPage);
			if (!e.Cancel && index + 1 < wizardPages.Count) {
				ChangePage(wizardPages[index + 1]);
			}
		}

		public void NavigateBack() {
			int index = wizardPages.IndexOf(selectedPage);
			if (index > 0) {
				ChangePage(wizardPages[index - 1]);
			}
		}

		protected override void OnCreateControl() {
			base.OnCreateControl();
			if (selectedPage == null && wizardPages.Count > 0) {
				ChangePage(wizardPages[0]);
			}
		}

		private void ChangePage(WizardPage page) {
			WizardCancelPageChangeEventArgs e = new WizardCancelPageChangeEventArgs(selectedPage, page);
			if (WizardPageChanging != null) {
				WizardPageChanging(this, e);
			}
			if (e.Cancel) {
				return;
			}
			WizardPage old = selectedPage;
			WizardPageChangeEventArgs args = new WizardPageChangeEventArgs(old, e.NewPage);
			if (old != null) {
				old.OnAfterPageHidden(args);
			}
			e.NewPage.OnBeforePageDisplayed(e);
			if (e.Cancel) {
				return;
			}
			selectedPage = e.NewPage;
			selectedPage.Dock = DockStyle.Fill;
			selectedPage.Wizard = this;
			pageArea.Controls.Add(selectedPage);
			if (old != null) {
				pageArea.Controls.Remove(old);
			}
			UpdateButtons();
			selectedPage.OnAfterPageDisplayed(args);
		}

		internal void UpdateButtons() {
			int index = wizardPages.IndexOf(selectedPage);
			title.Text = selectedPage.PageTitle;
			description.Text = selectedPage.PageDescription;
			backButton.Enabled = index > 0;
			nextButton.Enabled = index + 1 < wizardPages.Count && selectedPage.NextButtonEnabled != eWizardButtonState.False;
			finishButton.Enabled = index + 1 == wizardPages.Count;
		}

		private void Close(CancelEventHandler handler, DialogResult result) {
			CancelEventArgs e = new CancelEventArgs();
			if (handler != null) {
				handler(this, e);
			}
			Form form = FindForm();
			if (!e.Cancel && form != null) {
				form.DialogResult = result;
				form.Close();
			}
		}
	}

	/// <summary>A page of a Wizard: its controls, title and description, and its events.</summary>
	public class WizardPage : Panel {
		private string pageTitle = "";
		private string pageDescription = "";
		private eWizardButtonState nextButtonEnabled;

		internal Wizard Wizard { get; set; }

		public string PageTitle {
			get { return pageTitle; }
			set { pageTitle = value; Refresh(Wizard); }
		}

		public string PageDescription {
			get { return pageDescription; }
			set { pageDescription = value; Refresh(Wizard); }
		}

		/// <summary>False disables Next while the page is shown.</summary>
		public eWizardButtonState NextButtonEnabled {
			get { return nextButtonEnabled; }
			set { nextButtonEnabled = value; Refresh(Wizard); }
		}

		public event WizardCancelPageChangeEventHandler BeforePageDisplayed;

		public event WizardPageChangeEventHandler AfterPageDisplayed;

		public event WizardPageChangeEventHandler AfterPageHidden;

		public event CancelEventHandler NextButtonClick;

		private void Refresh(Wizard wizard) {
			if (wizard != null && wizard.SelectedPage == this) {
				wizard.UpdateButtons();
			}
		}

		internal void OnBeforePageDisplayed(WizardCancelPageChangeEventArgs e) {
			if (BeforePageDisplayed != null) {
				BeforePageDisplayed(this, e);
			}
		}

		internal void OnAfterPageDisplayed(WizardPageChangeEventArgs e) {
			if (AfterPageDisplayed != null) {
				AfterPageDisplayed(this, e);
			}
		}

		internal void OnAfterPageHidden(WizardPageChangeEventArgs e) {
			if (AfterPageHidden != null) {
				AfterPageHidden(this, e);
			}
		}

		internal void OnNextButtonClick(CancelEventArgs e) {
			if (NextButtonClick != null) {
				NextButtonClick(this, e);
			}
		}
	}

	/// <summary>Whether a wizard button is enabled: Auto leaves it to the wizard.</summary>
	public enum eWizardButtonState {
		Auto,
		True,
		False
	}

	public delegate void WizardPageChangeEventHandler(object sender, WizardPageChangeEventArgs e);

	public delegate void WizardCancelPageChangeEventHandler(object sender, WizardCancelPageChangeEventArgs e);

	public class WizardPageChangeEventArgs : EventArgs {
		public WizardPageChangeEventArgs(WizardPage oldPage, WizardPage newPage) {
			OldPage = oldPage;
			NewPage = newPage;
		}

		public WizardPage OldPage { get; }

		/// <summary>The page shown next; a WizardPageChanging handler may choose another.</summary>
		public WizardPage NewPage { get; set; }
	}

	public class WizardCancelPageChangeEventArgs : WizardPageChangeEventArgs {
		public WizardCancelPageChangeEventArgs(WizardPage oldPage, WizardPage newPage)
			: base(oldPage, newPage) {
		}

		public bool Cancel { get; set; }
	}
}
