/*
 * Lets the user tick which of the recording service's tuner cards to use and put them in order.
 * OnLoad fills the list view from the service's card manager. The cards list and the list view
 * items are kept in the same order, which the move handler keeps by moving both together. Save
 * writes each row's tick and index back to its card and asks the service to read its cards again.
 * Ticking or moving a card marks the page dirty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalneRix;
using MelvaTec;
using MelvaTec.Controls;
using NorveRa;

namespace CalneRixUI
{
    /// <summary>
    /// The service's tuner cards: which are used, and in what order
    /// </summary>
    public class TVCardConfiguration : ConfigurationUserControl
    {
        /// <summary>
        /// The cards as the service lists them, in the list's order; copies, saved by Save.
        /// </summary>
        private List<TVCard> cards = new List<TVCard>();

        public TVCardConfiguration()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists the running service's cards, highest priority first.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                // If this throws, cards stays the empty list it started as, so the loop below adds
                // no rows and Save writes nothing.
                cards = Manager.GetManager().CardManager.Cards;
            }
            catch (Exception ex)
            {
                Log.WriteError(ex, "Listing the service's cards");
                lblCards.Text = "The recording service is not running, so its cards cannot be listed.";
            }
            foreach (TVCard card in cards)
                lstCards.Items.Add(card.Name).Checked = card.Enabled;
        }

        /// <summary>
        /// Stores each card's check as Enabled and its place as Priority, and has the service
        /// read its cards again.
        /// </summary>
        public override void Save()
        {
            // Relies on cards[i] and lstCards.Items[i] being the same card. Priority is the row
            // index, so the top row gets 0.
            for (int i = 0; i < cards.Count; i++)
            {
                cards[i].Enabled = lstCards.Items[i].Checked;
                cards[i].Priority = (short)i;
                cards[i].Save();
            }
            // Skipped when no cards were listed, as after OnLoad could not reach the service.
            if (cards.Count > 0)
                Manager.GetManager().CardManager.RefreshCards();
            base.Save();
        }

        private void lstCards_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            SetDirty(true);
        }

        private void cmdMove_Click(object sender, EventArgs e)
        {
            if (lstCards.SelectedIndices.Count == 0)
                return;
            int index = lstCards.SelectedIndices[0];
            // One handler serves both buttons: Up moves the row one place toward index 0 and Down
            // one place away. For example, Down on row 2 of 3 gives target 3, which is out of
            // range, so nothing moves.
            int target = index + (sender == cmdUp ? -1 : 1);
            if (target < 0 || target >= cards.Count)
                return;
            TVCard card = cards[index];
            cards.RemoveAt(index);
            cards.Insert(target, card);
            ListViewItem item = lstCards.Items[index];
            lstCards.Items.RemoveAt(index);
            // The moved row is selected again, so repeated clicks keep moving the same card.
            lstCards.Items.Insert(target, item).Selected = true;
            SetDirty(true);
        }

        private void InitializeComponent()
        {
            this.lblCards = new System.Windows.Forms.Label();
            this.lstCards = new System.Windows.Forms.ListView();
            this.colCard = new System.Windows.Forms.ColumnHeader();
            this.cmdUp = new DevComponents.DotNetBar.ButtonX();
            this.cmdDown = new DevComponents.DotNetBar.ButtonX();
            this.SuspendLayout();
            // 
            // lblCards
            // 
            this.lblCards.Location = new System.Drawing.Point(3, 3);
            this.lblCards.Name = "lblCards";
            this.lblCards.Size = new System.Drawing.Size(440, 32);
            this.lblCards.TabIndex = 0;
            this.lblCards.Text = "Tick the tuner cards to use. Cards higher in the list are used first.";
            // 
            // lstCards
            // 
            this.lstCards.CheckBoxes = true;
            this.lstCards.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colCard});
            this.lstCards.FullRowSelect = true;
            this.lstCards.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstCards.HideSelection = false;
            this.lstCards.Location = new System.Drawing.Point(3, 38);
            this.lstCards.MultiSelect = false;
            this.lstCards.Name = "lstCards";
            this.lstCards.Size = new System.Drawing.Size(360, 160);
            this.lstCards.TabIndex = 1;
            this.lstCards.View = System.Windows.Forms.View.Details;
            this.lstCards.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lstCards_ItemChecked);
            // 
            // colCard
            // 
            this.colCard.Text = "Card";
            this.colCard.Width = 340;
            // 
            // cmdUp
            // 
            this.cmdUp.Location = new System.Drawing.Point(369, 38);
            this.cmdUp.Name = "cmdUp";
            this.cmdUp.Size = new System.Drawing.Size(75, 23);
            this.cmdUp.TabIndex = 2;
            this.cmdUp.Text = "Up";
            this.cmdUp.Click += new System.EventHandler(this.cmdMove_Click);
            // 
            // cmdDown
            // 
            this.cmdDown.Location = new System.Drawing.Point(369, 67);
            this.cmdDown.Name = "cmdDown";
            this.cmdDown.Size = new System.Drawing.Size(75, 23);
            this.cmdDown.TabIndex = 3;
            this.cmdDown.Text = "Down";
            this.cmdDown.Click += new System.EventHandler(this.cmdMove_Click);
            // 
            // TVCardConfiguration
            // 
            this.Controls.Add(this.cmdDown);
            this.Controls.Add(this.cmdUp);
            this.Controls.Add(this.lstCards);
            this.Controls.Add(this.lblCards);
            this.Name = "TVCardConfiguration";
            this.Size = new System.Drawing.Size(450, 205);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblCards;
        private System.Windows.Forms.ListView lstCards;
        private System.Windows.Forms.ColumnHeader colCard;
        private DevComponents.DotNetBar.ButtonX cmdUp;
        private DevComponents.DotNetBar.ButtonX cmdDown;
    }
}
