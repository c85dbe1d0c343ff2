using NorveRa;

namespace MelvaTec
{
    /// <summary>
    /// Handles a network that a scan found
    /// </summary>
    public delegate void NetworkHandler(Network network);
}
