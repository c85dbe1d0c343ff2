namespace MelvaTec {
	partial class MainForm {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.schedule = new MelvaTec.Controls.Schedule();
			this.ribbonControl = new DevComponents.DotNetBar.RibbonControl();
			this.viewRibbonPanel = new DevComponents.DotNetBar.RibbonPanel();
			this.viewRibbonBar = new DevComponents.DotNetBar.RibbonBar();
			this.cmdViewSchedule = new DevComponents.DotNetBar.ButtonItem();
			this.guideRibbonPanel = new DevComponents.DotNetBar.RibbonPanel();
			this.ribbonBarJumpTo = new DevComponents.DotNetBar.RibbonBar();
			this.jumpToContainer = new DevComponents.DotNetBar.ItemContainer();
			this.itemContainer7 = new DevComponents.DotNetBar.ItemContainer();
			this.cmdJumpToNow = new DevComponents.DotNetBar.ButtonItem();
			this.cmdJumpToTonight = new DevComponents.DotNetBar.ButtonItem();
			this.itemContainer6 = new DevComponents.DotNetBar.ItemContainer();
			this.mnuJumpForward24 = new DevComponents.DotNetBar.ButtonItem();
			this.mnuJumpBack24 = new DevComponents.DotNetBar.ButtonItem();
			this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
			this.buttonItem3 = new DevComponents.DotNetBar.ButtonItem();
			this.mainMenuButton = new DevComponents.DotNetBar.Office2007StartButton();
			this.menuContainer = new DevComponents.DotNetBar.ItemContainer();
			this.menuArea = new DevComponents.DotNetBar.ItemContainer();
			this.mnuLeftContainer = new DevComponents.DotNetBar.ItemContainer();
			this.mnuSetupUser = new DevComponents.DotNetBar.ButtonItem();
			this.mnuRegister = new DevComponents.DotNetBar.ButtonItem();
			this.mnuDebug = new DevComponents.DotNetBar.ButtonItem();
			this.mnuGetModuleVersion = new DevComponents.DotNetBar.TextBoxItem();
			this.cmdShowGrid = new DevComponents.DotNetBar.ButtonItem();
			this.ribbonBarGuideData = new DevComponents.DotNetBar.RibbonBar();
			this.cmdUpdateData = new DevComponents.DotNetBar.ButtonItem();
			this.mnuAbout = new DevComponents.DotNetBar.ButtonItem();
			this.mnuRecentContainer = new DevComponents.DotNetBar.ItemContainer();
			this.labelItem8 = new DevComponents.DotNetBar.LabelItem();
			this.menuFooterContainer = new DevComponents.DotNetBar.ItemContainer();
			this.mnuOptions = new DevComponents.DotNetBar.ButtonItem();
			this.mnuExit = new DevComponents.DotNetBar.ButtonItem();
			this.viewRibbonTab = new DevComponents.DotNetBar.RibbonTabItem();
			this.ribbonTabGuide = new DevComponents.DotNetBar.RibbonTabItem();
			this.qatCustomizeItem1 = new DevComponents.DotNetBar.QatCustomizeItem();
			this.comboItem1 = new DevComponents.Editors.ComboItem();
			this.paddingPanel = new System.Windows.Forms.Panel();
			this.showDetailsPanel = new DevComponents.DotNetBar.ExpandablePanel();
			this.showDetails = new MelvaTec.Controls.ShowDetails();
			this.expandableSplitter1 = new System.Windows.Forms.Splitter();
			this.dotNetBarManager = new DevComponents.DotNetBar.DotNetBarManager(this.components);
			this.dockSite1 = new DevComponents.DotNetBar.DockSite();
			this.dockSite2 = new DevComponents.DotNetBar.DockSite();
			this.dockSite3 = new DevComponents.DotNetBar.DockSite();
			this.dockSite4 = new DevComponents.DotNetBar.DockSite();
			this.dockSite5 = new DevComponents.DotNetBar.DockSite();
			this.dockSite6 = new DevComponents.DotNetBar.DockSite();
			this.dockSite7 = new DevComponents.DotNetBar.DockSite();
			this.dockSite8 = new DevComponents.DotNetBar.DockSite();
			this.statusBar = new DevComponents.DotNetBar.Bar();
			this.lblStatus = new DevComponents.DotNetBar.LabelItem();
			this.mnuErrorCount = new DevComponents.DotNetBar.ButtonItem();
			this.ribbonControl.SuspendLayout();
			this.viewRibbonPanel.SuspendLayout();
			this.guideRibbonPanel.SuspendLayout();
			this.paddingPanel.SuspendLayout();
			this.showDetailsPanel.SuspendLayout();
			this.dockSite8.SuspendLayout();
			this.SuspendLayout();
			// 
			// notifyIcon
			// 
			this.notifyIcon.Icon = MelvaTec.Properties.Resources.ProgramIcon;
			this.notifyIcon.Text = "MelvaTec";
			this.notifyIcon.Visible = true;
			this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseDoubleClick);
			// 
			// schedule
			// 
			this.schedule.Dock = System.Windows.Forms.DockStyle.Fill;
			this.schedule.Name = "schedule";
			this.schedule.TabIndex = 0;
			// 
			// cmdViewSchedule
			// 
			this.cmdViewSchedule.Name = "cmdViewSchedule";
			this.cmdViewSchedule.Text = "Schedule";
			// 
			// viewRibbonBar
			// 
			this.viewRibbonBar.AutoOverflowEnabled = true;
			this.viewRibbonBar.Dock = System.Windows.Forms.DockStyle.Left;
			this.viewRibbonBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.cmdViewSchedule});
			this.viewRibbonBar.Name = "viewRibbonBar";
			this.viewRibbonBar.Size = new System.Drawing.Size(200, 91);
			this.viewRibbonBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.viewRibbonBar.TabIndex = 0;
			this.viewRibbonBar.Text = "View";
			// 
			// viewRibbonPanel
			// 
			this.viewRibbonPanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.viewRibbonPanel.Controls.Add(this.viewRibbonBar);
			this.viewRibbonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.viewRibbonPanel.Name = "viewRibbonPanel";
			this.viewRibbonPanel.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this.viewRibbonPanel.TabIndex = 1;
			// 
			// cmdJumpToNow
			// 
			this.cmdJumpToNow.Name = "cmdJumpToNow";
			this.cmdJumpToNow.Text = "Now";
			this.cmdJumpToNow.Click += new System.EventHandler(this.cmdGoNow_Click);
			// 
			// cmdJumpToTonight
			// 
			this.cmdJumpToTonight.Name = "cmdJumpToTonight";
			this.cmdJumpToTonight.Text = "Tonight";
			this.cmdJumpToTonight.Click += new System.EventHandler(this.cmdGoTonight_Click);
			// 
			// itemContainer7
			// 
			this.itemContainer7.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
			this.itemContainer7.Name = "itemContainer7";
			this.itemContainer7.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.cmdJumpToNow,
				this.cmdJumpToTonight});
			// 
			// mnuJumpForward24
			// 
			this.mnuJumpForward24.Name = "mnuJumpForward24";
			this.mnuJumpForward24.Text = "Forward 24 hours";
			this.mnuJumpForward24.Click += new System.EventHandler(this.mnuJumpForward24_Click);
			// 
			// mnuJumpBack24
			// 
			this.mnuJumpBack24.Name = "mnuJumpBack24";
			this.mnuJumpBack24.Text = "Back 24 hours";
			this.mnuJumpBack24.Click += new System.EventHandler(this.mnuJumpBack24_Click);
			// 
			// buttonItem2
			// 
			this.buttonItem2.Name = "buttonItem2";
			// 
			// buttonItem3
			// 
			this.buttonItem3.Name = "buttonItem3";
			// 
			// itemContainer6
			// 
			this.itemContainer6.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
			this.itemContainer6.Name = "itemContainer6";
			this.itemContainer6.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.mnuJumpForward24,
				this.mnuJumpBack24,
				this.buttonItem2,
				this.buttonItem3});
			// 
			// jumpToContainer
			// 
			this.jumpToContainer.Name = "jumpToContainer";
			this.jumpToContainer.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.itemContainer7,
				this.itemContainer6});
			// 
			// ribbonBarJumpTo
			// 
			this.ribbonBarJumpTo.AutoOverflowEnabled = true;
			this.ribbonBarJumpTo.DialogLauncherVisible = true;
			this.ribbonBarJumpTo.Dock = System.Windows.Forms.DockStyle.Left;
			this.ribbonBarJumpTo.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.jumpToContainer});
			this.ribbonBarJumpTo.Name = "ribbonBarJumpTo";
			this.ribbonBarJumpTo.Size = new System.Drawing.Size(240, 91);
			this.ribbonBarJumpTo.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.ribbonBarJumpTo.TabIndex = 0;
			this.ribbonBarJumpTo.Text = "Jump To";
			this.ribbonBarJumpTo.LaunchDialog += new System.EventHandler(this.ribbonBarJumpTo_LaunchDialog);
			// 
			// cmdUpdateData
			// 
			this.cmdUpdateData.Name = "cmdUpdateData";
			this.cmdUpdateData.Text = "Update Data";
			// 
			// ribbonBarGuideData
			// 
			this.ribbonBarGuideData.AutoOverflowEnabled = true;
			this.ribbonBarGuideData.Dock = System.Windows.Forms.DockStyle.Left;
			this.ribbonBarGuideData.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.cmdUpdateData});
			this.ribbonBarGuideData.Name = "ribbonBarGuideData";
			this.ribbonBarGuideData.Size = new System.Drawing.Size(120, 91);
			this.ribbonBarGuideData.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.ribbonBarGuideData.TabIndex = 1;
			this.ribbonBarGuideData.Text = "Guide Data";
			// 
			// guideRibbonPanel
			// 
			this.guideRibbonPanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.guideRibbonPanel.Controls.Add(this.ribbonBarGuideData);
			this.guideRibbonPanel.Controls.Add(this.ribbonBarJumpTo);
			this.guideRibbonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.guideRibbonPanel.Name = "guideRibbonPanel";
			this.guideRibbonPanel.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this.guideRibbonPanel.TabIndex = 2;
			this.guideRibbonPanel.Visible = false;
			// 
			// mnuSetupUser
			// 
			this.mnuSetupUser.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.mnuSetupUser.Name = "mnuSetupUser";
			this.mnuSetupUser.Text = "Setup User";
			this.mnuSetupUser.Click += new System.EventHandler(this.mnuFileSetupUser_Click);
			// 
			// mnuRegister
			// 
			this.mnuRegister.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.mnuRegister.Name = "mnuRegister";
			this.mnuRegister.Text = "Register";
			this.mnuRegister.Click += new System.EventHandler(this.mnuRegister_Click);
			// 
			// mnuGetModuleVersion
			// 
			this.mnuGetModuleVersion.Name = "mnuGetModuleVersion";
			this.mnuGetModuleVersion.Click += new System.EventHandler(this.mnuGetModuleVersion_Click);
			// 
			// cmdShowGrid
			// 
			this.cmdShowGrid.Name = "cmdShowGrid";
			this.cmdShowGrid.Text = "Show Grid";
			// 
			// mnuDebug
			// 
			this.mnuDebug.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.mnuDebug.Name = "mnuDebug";
			this.mnuDebug.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.mnuGetModuleVersion,
				this.cmdShowGrid});
			this.mnuDebug.Text = "Debug";
			// 
			// mnuAbout
			// 
			this.mnuAbout.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.mnuAbout.Name = "mnuAbout";
			this.mnuAbout.Text = "About";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// mnuLeftContainer
			// 
			this.mnuLeftContainer.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
			this.mnuLeftContainer.Name = "mnuLeftContainer";
			this.mnuLeftContainer.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.mnuSetupUser,
				this.mnuRegister,
				this.mnuDebug,
				this.mnuAbout});
			// 
			// labelItem8
			// 
			this.labelItem8.Name = "labelItem8";
			this.labelItem8.Text = "Recent Recordings";
			// 
			// mnuRecentContainer
			// 
			this.mnuRecentContainer.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
			this.mnuRecentContainer.Name = "mnuRecentContainer";
			this.mnuRecentContainer.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.labelItem8});
			// 
			// menuArea
			// 
			this.menuArea.Name = "menuArea";
			this.menuArea.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.mnuLeftContainer,
				this.mnuRecentContainer});
			// 
			// mnuOptions
			// 
			this.mnuOptions.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.mnuOptions.Name = "mnuOptions";
			this.mnuOptions.Text = "Options";
			this.mnuOptions.Click += new System.EventHandler(this.mnuToolsConfiguration_Click);
			// 
			// mnuExit
			// 
			this.mnuExit.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.mnuExit.Name = "mnuExit";
			this.mnuExit.Text = "Exit";
			this.mnuExit.Click += new System.EventHandler(this.mnuFileExit_Click);
			// 
			// menuFooterContainer
			// 
			this.menuFooterContainer.HorizontalItemAlignment = DevComponents.DotNetBar.eHorizontalItemsAlignment.Right;
			this.menuFooterContainer.Name = "menuFooterContainer";
			this.menuFooterContainer.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.mnuOptions,
				this.mnuExit});
			// 
			// menuContainer
			// 
			this.menuContainer.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
			this.menuContainer.Name = "menuContainer";
			this.menuContainer.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.menuArea,
				this.menuFooterContainer});
			// 
			// mainMenuButton
			// 
			this.mainMenuButton.AutoExpandOnClick = true;
			this.mainMenuButton.CanCustomize = false;
			this.mainMenuButton.Name = "mainMenuButton";
			this.mainMenuButton.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.menuContainer});
			this.mainMenuButton.Text = "&File";
			this.mainMenuButton.PopupOpen += this.mainMenuButton_PopupOpen;
			this.mainMenuButton.DoubleClick += new System.EventHandler(this.mainMenuButton_DoubleClick);
			// 
			// viewRibbonTab
			// 
			this.viewRibbonTab.Checked = true;
			this.viewRibbonTab.Name = "viewRibbonTab";
			this.viewRibbonTab.Panel = this.viewRibbonPanel;
			this.viewRibbonTab.Text = "View";
			// 
			// ribbonTabGuide
			// 
			this.ribbonTabGuide.Name = "ribbonTabGuide";
			this.ribbonTabGuide.Panel = this.guideRibbonPanel;
			this.ribbonTabGuide.Text = "TV Guide";
			// 
			// qatCustomizeItem1
			// 
			this.qatCustomizeItem1.Name = "qatCustomizeItem1";
			// 
			// ribbonControl
			// 
			this.ribbonControl.CaptionVisible = true;
			this.ribbonControl.Controls.Add(this.viewRibbonPanel);
			this.ribbonControl.Controls.Add(this.guideRibbonPanel);
			this.ribbonControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.ribbonControl.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.viewRibbonTab,
				this.ribbonTabGuide});
			this.ribbonControl.Name = "ribbonControl";
			this.ribbonControl.QuickToolbarItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.mainMenuButton,
				this.qatCustomizeItem1});
			this.ribbonControl.Size = new System.Drawing.Size(960, 150);
			this.ribbonControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.ribbonControl.TabIndex = 0;
			// 
			// paddingPanel
			// 
			this.paddingPanel.Controls.Add(this.schedule);
			this.paddingPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.paddingPanel.Name = "paddingPanel";
			this.paddingPanel.TabIndex = 1;
			// 
			// showDetails
			// 
			this.showDetails.Dock = System.Windows.Forms.DockStyle.Fill;
			this.showDetails.Name = "showDetails";
			this.showDetails.TabIndex = 0;
			// 
			// showDetailsPanel
			// 
			this.showDetailsPanel.CanvasColor = System.Drawing.SystemColors.Control;
			this.showDetailsPanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.showDetailsPanel.Controls.Add(this.showDetails);
			this.showDetailsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.showDetailsPanel.ExpandOnTitleClick = true;
			this.showDetailsPanel.Name = "showDetailsPanel";
			this.showDetailsPanel.Size = new System.Drawing.Size(960, 160);
			this.showDetailsPanel.TabIndex = 2;
			this.showDetailsPanel.TitleText = "Details";
			this.showDetailsPanel.ExpandedChanging += this.showDetailsPanel_ExpandedChanging;
			// 
			// expandableSplitter1
			// 
			this.expandableSplitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.expandableSplitter1.Name = "expandableSplitter1";
			this.expandableSplitter1.TabStop = false;
			// 
			// lblStatus
			// 
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Stretch = true;
			// 
			// mnuErrorCount
			// 
			this.mnuErrorCount.Name = "mnuErrorCount";
			this.mnuErrorCount.Click += new System.EventHandler(this.mnuErrorCount_Click);
			// 
			// statusBar
			// 
			this.statusBar.BarType = DevComponents.DotNetBar.eBarType.StatusBar;
			this.statusBar.DockSide = DevComponents.DotNetBar.eDockSide.Bottom;
			this.statusBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.lblStatus,
				this.mnuErrorCount});
			this.statusBar.Name = "statusBar";
			this.statusBar.Stretch = true;
			this.statusBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.statusBar.TabIndex = 0;
			this.statusBar.TabStop = false;
			this.statusBar.Text = "Status";
			// 
			// dockSite1
			// 
			this.dockSite1.Dock = System.Windows.Forms.DockStyle.Left;
			this.dockSite1.Name = "dockSite1";
			// 
			// dockSite2
			// 
			this.dockSite2.Dock = System.Windows.Forms.DockStyle.Right;
			this.dockSite2.Name = "dockSite2";
			// 
			// dockSite3
			// 
			this.dockSite3.Dock = System.Windows.Forms.DockStyle.Top;
			this.dockSite3.Name = "dockSite3";
			// 
			// dockSite4
			// 
			this.dockSite4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.dockSite4.Name = "dockSite4";
			// 
			// dockSite5
			// 
			this.dockSite5.Dock = System.Windows.Forms.DockStyle.Left;
			this.dockSite5.Name = "dockSite5";
			// 
			// dockSite6
			// 
			this.dockSite6.Dock = System.Windows.Forms.DockStyle.Right;
			this.dockSite6.Name = "dockSite6";
			// 
			// dockSite7
			// 
			this.dockSite7.Dock = System.Windows.Forms.DockStyle.Top;
			this.dockSite7.Name = "dockSite7";
			// 
			// dockSite8
			// 
			this.dockSite8.Controls.Add(this.statusBar);
			this.dockSite8.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.dockSite8.Name = "dockSite8";
			// 
			// dotNetBarManager
			// 
			this.dotNetBarManager.LeftDockSite = this.dockSite1;
			this.dotNetBarManager.RightDockSite = this.dockSite2;
			this.dotNetBarManager.TopDockSite = this.dockSite3;
			this.dotNetBarManager.BottomDockSite = this.dockSite4;
			this.dotNetBarManager.ToolbarLeftDockSite = this.dockSite5;
			this.dotNetBarManager.ToolbarRightDockSite = this.dockSite6;
			this.dotNetBarManager.ToolbarTopDockSite = this.dockSite7;
			this.dotNetBarManager.ToolbarBottomDockSite = this.dockSite8;
			this.dotNetBarManager.ParentForm = this;
			this.dotNetBarManager.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			// 
			// MainForm
			// 
			this.ClientSize = new System.Drawing.Size(960, 700);
			this.Controls.Add(this.paddingPanel);
			this.Controls.Add(this.expandableSplitter1);
			this.Controls.Add(this.showDetailsPanel);
			this.Controls.Add(this.ribbonControl);
			this.Controls.Add(this.dockSite1);
			this.Controls.Add(this.dockSite2);
			this.Controls.Add(this.dockSite3);
			this.Controls.Add(this.dockSite4);
			this.Controls.Add(this.dockSite5);
			this.Controls.Add(this.dockSite6);
			this.Controls.Add(this.dockSite7);
			this.Controls.Add(this.dockSite8);
			this.Icon = MelvaTec.Properties.Resources.ProgramIcon;
			this.Name = "MainForm";
			this.Text = "MelvaTec";
			this.ribbonControl.ResumeLayout(false);
			this.viewRibbonPanel.ResumeLayout(false);
			this.guideRibbonPanel.ResumeLayout(false);
			this.paddingPanel.ResumeLayout(false);
			this.showDetailsPanel.ResumeLayout(false);
			this.dockSite8.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.NotifyIcon notifyIcon;
		private MelvaTec.Controls.Schedule schedule;
		private DevComponents.DotNetBar.RibbonControl ribbonControl;
		private DevComponents.DotNetBar.RibbonPanel guideRibbonPanel;
		private DevComponents.DotNetBar.RibbonBar ribbonBarJumpTo;
		private DevComponents.DotNetBar.RibbonTabItem ribbonTabGuide;
		private DevComponents.DotNetBar.Office2007StartButton mainMenuButton;
		private DevComponents.DotNetBar.ItemContainer menuContainer;
		private DevComponents.DotNetBar.ItemContainer mnuLeftContainer;
		private DevComponents.DotNetBar.ItemContainer menuArea;
		private DevComponents.DotNetBar.ButtonItem mnuSetupUser;
		private DevComponents.DotNetBar.ItemContainer mnuRecentContainer;
		private DevComponents.DotNetBar.LabelItem labelItem8;
		private DevComponents.DotNetBar.ItemContainer menuFooterContainer;
		private DevComponents.DotNetBar.ButtonItem mnuOptions;
		private DevComponents.DotNetBar.ButtonItem mnuExit;
		private DevComponents.DotNetBar.QatCustomizeItem qatCustomizeItem1;
		private MelvaTec.Controls.ShowDetails showDetails;
		private DevComponents.DotNetBar.ItemContainer itemContainer7;
		private DevComponents.DotNetBar.ItemContainer jumpToContainer;
		private DevComponents.DotNetBar.ButtonItem cmdJumpToNow;
		private DevComponents.DotNetBar.ButtonItem cmdJumpToTonight;
		private DevComponents.DotNetBar.ButtonItem mnuJumpForward24;
		private DevComponents.DotNetBar.ItemContainer itemContainer6;
		private DevComponents.DotNetBar.ButtonItem buttonItem2;
		private DevComponents.DotNetBar.ButtonItem buttonItem3;
		private DevComponents.DotNetBar.ButtonItem mnuJumpBack24;
		private DevComponents.DotNetBar.DotNetBarManager dotNetBarManager;
		private DevComponents.DotNetBar.DockSite dockSite4;
		private DevComponents.DotNetBar.DockSite dockSite1;
		private DevComponents.DotNetBar.DockSite dockSite2;
		private DevComponents.DotNetBar.DockSite dockSite3;
		private DevComponents.DotNetBar.DockSite dockSite5;
		private DevComponents.DotNetBar.DockSite dockSite6;
		private DevComponents.DotNetBar.DockSite dockSite7;
		private DevComponents.DotNetBar.DockSite dockSite8;
		private DevComponents.DotNetBar.ButtonItem mnuDebug;
		private DevComponents.DotNetBar.TextBoxItem mnuGetModuleVersion;
		private DevComponents.DotNetBar.ButtonItem cmdShowGrid;
		private DevComponents.DotNetBar.RibbonBar ribbonBarGuideData;
		private DevComponents.DotNetBar.ButtonItem cmdUpdateData;
		private System.Windows.Forms.Splitter expandableSplitter1;
		private DevComponents.DotNetBar.LabelItem lblStatus;
		private DevComponents.DotNetBar.ButtonItem mnuAbout;
		private DevComponents.DotNetBar.ButtonItem mnuRegister;
		private DevComponents.DotNetBar.ButtonItem mnuErrorCount;
		private DevComponents.DotNetBar.RibbonPanel viewRibbonPanel;
		private DevComponents.DotNetBar.RibbonBar viewRibbonBar;
		private DevComponents.DotNetBar.ButtonItem cmdViewSchedule;
		private DevComponents.DotNetBar.RibbonTabItem viewRibbonTab;
		private DevComponents.Editors.ComboItem comboItem1;
		public System.Windows.Forms.Panel paddingPanel;
		public DevComponents.DotNetBar.ExpandablePanel showDetailsPanel;
		public DevComponents.DotNetBar.Bar statusBar;
	}
}
