namespace Torbelix.Automation.Client.Views.Fonts
{
    /// <summary>
    /// Font Awesome glyphs, for text shown in the Font Awesome font.
    /// </summary>
    public static class FontAwesome
    {
        public const string FAAngleUp = "\uf106";
        public const string FAAngleDown = "\uf107";
        public const string FABolt = "\uf0e7";
    }
}
