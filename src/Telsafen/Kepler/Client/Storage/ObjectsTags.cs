/*
 * Holds tag strings as constants; Tower and Player each have an "Un" counterpart.
 */
namespace Telsafen.Kepler.Client.Storage
{
    public static class ObjectsTags
    {
        public const string Tower = "Tower";
        public const string Player = "Player";
        public const string Alliance = "AlliancePanel";
        public const string UnPlayer = "UnPlayer";
        public const string UnTower = "UnTower";
    }
}
