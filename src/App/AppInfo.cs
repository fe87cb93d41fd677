/*
 * Shared constant strings for the game's title, display name, asset folder and app identifier.
 */
namespace App
{
    public class AppInfo
    {
        public const string TITLE = "Sour Towers";
        public const string NAME = "Sour Towers";
        public const string FOLDER = "FullSourJacket";
        public const string NAMESPACE = "com.lorvator.sourtowers";
    }
}
