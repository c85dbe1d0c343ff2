using System;

namespace NorveRa
{
    /// <summary>
    /// How a service is offered to the user.
    /// </summary>
    [Flags]
    public enum ServiceAttributes
    {
        None = 0,
        /// <summary>A television or radio service that a user can watch or listen to.</summary>
        IsVisible = 1
    }
}
