using System;
using MelvaTec.Controls;

namespace MelvaTec.Modules.Configuration
{
    /// <summary>
    /// A gatherer type in the list of gatherers that can be added
    /// </summary>
    public class GathererListItem : DescriptionListBox.TypeDescriptionItem
    {
        public GathererListItem(Type type) : base(type)
        {
        }

        /// <summary>
        /// The gatherer's type
        /// </summary>
        public Type GathererType
        {
            get { return Type; }
        }
    }
}
