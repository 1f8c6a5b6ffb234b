/*
 * Names each mini game the manager can load and start.
 */
namespace PirateKings.Framework.DataTypes.MiniGames
{
    public enum MiniGameNameType
    {
        EasterPickUntilFail
    }
}
