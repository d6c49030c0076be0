using Dalnoro.App.ThroneNew;

namespace Dalnoro.App.ThreeThrone
{
    /// <summary>
    /// One server of a throne area, as the server list reply gives it (BaseThroneNewHandler
    /// fills it): the server id, the player who draws for it and whether that draw is done.
    /// </summary>
    public class Throne_ServerInfo
    {
        public uint server;
        public uint roleId;
        public bool _isDraw;

        /// <summary>
        /// Whether this server's area may be shown. It is once the draw is done; in a six-throne
        /// area contest also once its 12-hour draw period (state 1) is over, when the draw panel
        /// shows the public period and every area is published whether drawn or not.
        /// </summary>
        public bool GetIsDraw(BaseThroneNewHandler handler)
        {
            if (_isDraw)
            {
                return true;
            }
            return handler is BaseSixThroneHandler && handler.GetState() >= 2;
        }
    }
}
