using System;
using System.Windows.Forms;
using System.ComponentModel;

using MelvaTec.Data;



namespace MelvaTec.Modules
{
    /// <summary>
    /// Manage context menus
    /// </summary>
    public class ContextModule : IModule
    {
        /// <summary>
        /// Class that represents the event arguments for generating menus
        /// </summary>
        /// <typeparam name="T">The type of object the menu is for</typeparam>
        public class GenerateMenuHandler<T> : EventArgs
        {
            private ContextMenuStrip menu;
            private T obj;
            /// <summary>
            /// Construct event arguments
            /// </summary>
            /// <param name="menu"></param>
            /// <param name="obj"></param>
            public GenerateMenuHandler(ContextMenuStrip menu, T obj)
            {
                this.menu = menu;
                this.obj = obj;
            }
            /// <summary>
            /// Get or set the menu being constructed
            /// </summary>
            public ContextMenuStrip Menu
            {
                get { return menu; }
                set { menu = value; }
            }
            /// <summary>
            /// Get the object the menu belongs to
            /// </summary>
            public T Object
            {
                get { return obj; }
                set { obj = value; }
            }
        }

        private Show selectedShow = null;
        private Channel selectedChannel = null;
        /// <summary>
        /// Notify that a property has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notify that the menu for a channel is being generated
        /// </summary>
        public event EventHandler<GenerateMenuHandler<Channel>> ChannelMenuGenerate;
        /// <summary>
        /// Notyfy that the menu for a show is being generated
        /// </summary>
        public event EventHandler<GenerateMenuHandler<Show>> ShowMenuGenerate;

        /// <summary>
        /// Create the context module
        /// </summary>
        public ContextModule()
        {
        }
        /// <summary>
        /// Get the current instance of the module
        /// </summary>
        public static ContextModule Current
        {
            // Looks up the instance the program registered for this type; the cast fails if a
            // different type was registered under this key.
            get { return (ContextModule)Program.Modules[typeof(ContextModule)]; }
        }

        /// <summary>
        /// Initialise the context module
        /// </summary>
        public void Initialise()
        { }
        /// <summary>
        /// Shutdown the context module
        /// </summary>
        public void Shutdown()
        { }

        /// <summary>
        /// (Not used)
        /// </summary>
        /// <returns></returns>
        public System.Windows.Forms.Control GetConfig()
        { return null; }

        /// <summary>
        /// Currently selected show
        /// </summary>
        public Show SelectedShow
        {
            get { return selectedShow; }
            set
            {
                // Raises PropertyChanged only on a real change of reference; assigning the same
                // show again stays silent.
                if (selectedShow != value)
                {
                    selectedShow = value;
                    OnPropertyChanged("SelectedShow");
                }
            }
        }
        /// <summary>
        /// Currently selected channel
        /// </summary>
        public Channel SelectedChannel
        {
            get { return selectedChannel; }
            set
            {
                // Same rule as SelectedShow: setting the same channel again raises no event.
                if (selectedChannel != value)
                {
                    selectedChannel = value;
                    OnPropertyChanged("SelectedChannel");
                }
            }
        }
        /// <summary>
        /// Currently selected recording
        /// </summary>
        public Recording SelectedRecording
        {
            // The recording of the selected show (the guide selects plain shows), or null when no
            // show is selected or the show is not recorded.
            get
            {
                Recording recording = null;
                if (selectedShow != null)
                    RecordingModule.Current.TryGetRecording(selectedShow, out recording);
                return recording;
            }
        }

        /// <summary>
        /// Generate a menu for a channel
        /// </summary>
        /// <param name="channel">The channel the menu is for</param>
        /// <returns>A new context menu</returns>
        public ContextMenuStrip GenerateMenu(Channel channel)
        {
            // Every call builds a fresh menu, and handlers of ChannelMenuGenerate add their items
            // to it; with no handlers the menu comes back empty.
            ContextMenuStrip menu = new ContextMenuStrip();

            OnChannelMenuGenerate(menu, channel);

            return menu;
        }
        /// <summary>
        /// Generate a menu for a show
        /// </summary>
        /// <param name="show">The show the menu is for</param>
        /// <returns>A new context menu</returns>
        public ContextMenuStrip GenerateMenu(Show show)
        {
            // A fresh, empty menu that ShowMenuGenerate handlers fill in; nothing is cached
            // between calls.
            ContextMenuStrip menu = new ContextMenuStrip();

            OnShowMenuGenerate(menu, show);

            return menu;
        }

        /// <summary>
        /// Raise the PropertyChanged event
        /// </summary>
        /// <param name="propertyName">The name of the property that changed</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // A null check, because an event with no subscribers is null and calling it would
            // throw.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Raise the ChannelMenuGenerate event
        /// </summary>
        /// <param name="menu">The menu being generated</param>
        /// <param name="channel">The channel the menu is for</param>
        protected void OnChannelMenuGenerate(ContextMenuStrip menu, Channel channel)
        {
            // The handlers share one argument object, so a handler that replaces Menu changes what
            // later handlers see, but GenerateMenu still returns the original strip.
            if( ChannelMenuGenerate != null )
                ChannelMenuGenerate(this, new GenerateMenuHandler<Channel>(menu, channel));
        }
        /// <summary>
        /// Raise the ShowMenuGenerate event
        /// </summary>
        /// <param name="menu">The menu being generated</param>
        /// <param name="show">The show the menu is being generated for</param>
        protected void OnShowMenuGenerate(ContextMenuStrip menu, Show show)
        {
            if (ShowMenuGenerate != null)
                ShowMenuGenerate(this, new GenerateMenuHandler<Show>(menu, show));
        }
    }
}
