/*
 * Keeps the list of BDA tuner cards by merging rows stored in the CaptureCards table with the
 * devices DirectShow currently reports, matching them by device path. LoadAll reads stored rows
 * through the DbDataReader constructor, swaps in each stored copy for the matching detected device
 * so saved settings survive, then renumbers priorities. The Enabled, RequiresRestart and Priority
 * setters mark a card dirty, and Save writes it back with UPDATE or INSERT depending on whether it
 * came from or has already gone to the database.
 */
using System;
using System.Collections.Generic;
using MelvaTec;
using DirectShowLib;

namespace NorveRa
{
    [Serializable]
    public class TVCard
    {
        #region Static Methods

        public static List<TVCard> LoadAll()
        {
            List<TVCard> cards = new List<TVCard>();

            // Load previously registered cards from the database
            DB db = new DB();
            // Columns are read by position, so the SELECT order must match the indexes used in the
            // reader constructor.
            using (LockedDbConnection conn = db.CreateConnection())
            {
                using (System.Data.Common.DbDataReader reader = db.ExecuteReader(conn, "SELECT [Name], DevicePath, CardType, Enabled, RequiresRestart, Priority FROM CaptureCards"))
                {
                    while (reader.Read())
                    {
                        // A row that fails to parse, such as an unknown CardType name or an
                        // Enabled value that isn't numeric, is skipped without notice.
                        try
                        {
                            TVCard card = new TVCard(reader);
                            cards.Add(card);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            // Detect new connected tuner cards to combine with the ones read from the database
            List<TVCard> currentLoadedCards = new List<TVCard>();
            // Only detected devices make it into the result, so a stored card whose device is not
            // plugged in is left out, and its database row is left alone.
            foreach (TVCard card in DetectCards())
            {
                TVCard existingCard = cards.Find(delegate(TVCard a)
                {
                    return a.devicePath == card.devicePath;
                });
                if (existingCard != null) currentLoadedCards.Add(existingCard);
                else currentLoadedCards.Add(card);
            }
            // Stored priorities sort first; new cards keep the default 64. List.Sort is not
            // stable, so cards with equal priority may come back in any order.
            currentLoadedCards.Sort(delegate(TVCard a, TVCard b)
            {
                return a.Priority.CompareTo(b.Priority);
            });
            short priority = 0;
            // Renumbers to 0..n-1, e.g. priorities 2, 5 and 64 become 0, 1 and 2. Going through
            // the setter marks every returned card dirty, so a later Save writes each one,
            // including new ones.
            foreach(TVCard card in currentLoadedCards) card.Priority = priority++;
            return currentLoadedCards;
        }

        public static List<TVCard> DetectCards()
        {
            List<TVCard> cards = new List<TVCard>();
            foreach (DsDevice device in DsDevice.GetDevicesOfCat(FilterCategory.BDASourceFiltersCategory))
            {
                cards.Add(new TVCard(GetCardType(device), device));
            }
            return cards;
        }

        /// <summary>
        /// Checks run in this order, so a name holding both "dvbs" and "dvbt" gives DVBS; a name
        /// matching none falls back to DVBT.
        /// </summary>
        private static CardType GetCardType(DsDevice device)
        {
            string lower = device.Name.ToLower();
            if (lower.Contains("dvb-s") || lower.Contains("dvbs")) return CardType.DVBS;
            if (lower.Contains("dvb-c") || lower.Contains("dvbc")) return CardType.DVBC;
            if (lower.Contains("atsc")) return CardType.ATSC;
            if (lower.Contains("dvb-t") || lower.Contains("dvbt")) return CardType.DVBT;
            return CardType.DVBT;
        }
        #endregion

        public TVCard(CardType type, DsDevice device)
        {
            this.type = type;
            name = device.Name;
            devicePath = device.DevicePath;
        }

        public TVCard(System.Data.Common.DbDataReader reader)
        {
            // Marks the card as already having a row, so Save issues UPDATE rather than INSERT.
            storedInDB = true;
            name = reader.GetValue(0).ToString();
            devicePath = reader.GetValue(1).ToString();
            type = (CardType)Enum.Parse(typeof(CardType), reader.GetValue(2).ToString());
            // Enabled and RequiresRestart are stored as integers: 0 is false, any other value is
            // true.
            enabled = Convert.ToBoolean(Convert.ToInt16(reader.GetValue(3)));
            requiresRestart = Convert.ToBoolean(Convert.ToInt16(reader.GetValue(4)));
            // If the priority column is DBNull or can't be converted, the card keeps the default
            // of 64.
            try
            {
                priority = Convert.ToInt16(reader.GetValue(5));
            }
            catch (Exception)
            {
            }
        }

        private bool storedInDB;
        /// <summary>
        /// Set only by the property setters; the constructors leave it false, so an unchanged card
        /// is not written.
        /// </summary>
        private bool isDirty;
        private CardType type;
        private string name;
        private string devicePath;
        private bool enabled = true;
        private bool requiresRestart;
        private short priority = 64;

        public CardType Type
        {
            get { return type; }
        }

        public string Name
        {
            get { return name; }
        }

        public string DevicePath
        {
            get { return devicePath; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; isDirty = true; }
        }

        public bool RequiresRestart
        {
            get { return requiresRestart; }
            set { requiresRestart = value; isDirty = true; }
        }

        public short Priority
        {
            get { return priority; }
            set { priority = value; isDirty = true; }
        }

        /// <summary>
        /// Enumerates the devices again on every call and returns null when no device with this
        /// path is present.
        /// </summary>
        public DsDevice GetDevice()
        {
            foreach (DsDevice device in DsDevice.GetDevicesOfCat(FilterCategory.BDASourceFiltersCategory))
            {
                if (device.DevicePath == devicePath) return device;
            }
            return null;
        }

        public virtual TVGraph CreateGraph()
        {
            return TVGraph.CreateGraph(this);
        }

        public void Save()
        {
            if (isDirty)
            {
                DB db = new DB();
                if (storedInDB)
                {
                    // Parameters are positional, so their order must follow the ? placeholders.
                    // DevicePath is the key and is never changed.
                    db.ExecuteNonQuery("UPDATE CaptureCards SET [Name] = ?, CardType = ?, Enabled = ?, RequiresRestart = ?, Priority = ? WHERE DevicePath = ?",
                        name, type, enabled, requiresRestart, priority, devicePath);
                }
                else
                {
                    db.ExecuteNonQuery("INSERT INTO CaptureCards([Name], CardType, Enabled, RequiresRestart, Priority, DevicePath) SELECT ?, ?, ?, ?, ?, ?",
                        name, type, enabled, requiresRestart, priority, devicePath);
                    storedInDB = true;
                }
                // Cleared only after a write goes through; if the query throws, the card stays
                // dirty.
                isDirty = false;
            }
        }

        /// <summary>
        /// Identity depends on the device path alone; name, type and settings are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            TVCard other = obj as TVCard;
            return other != null && other.devicePath == devicePath;
        }

        public override int GetHashCode()
        {
            return devicePath.GetHashCode();
        }
    }
}
