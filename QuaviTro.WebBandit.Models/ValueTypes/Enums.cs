/*
 * Enumerations for a mining run's state and for the search actions.
 */
namespace QuaviTro.WebBandit.Models.ValueTypes
{
    public enum MiningState
    {
        Ready,
        Paused,
        Running,
        Complete,
        Canceled
    }

    public enum SearchAction
    {
        /// <summary>
        /// Values step by ten; 00 is simply zero.
        /// </summary>
        Statistics      = 00,
        Sources         = 10,
        Miners          = 20,
        Settings        = 30,
        QuickStartGuide = 40
    }
}
