namespace SaveThePrincessProject.Commons
{
    /// <summary>
    ///     This class contains the path to content folders like sounds, textures, etc..
    /// </summary>
    public static class Directories
    {
        /// <summary>
        /// Paths are relative and end with a slash, so file names are appended directly, as
        /// Confetti does with UIPath.
        /// </summary>
        public static string TexturePath = "Content/Textures/";
        public static string ModelsPath = "Content/Models/";
        public static string LevelsPath = "Content/Levels/";
        public static string SoundsPath = "Content/Sounds/";
        public static string UIPath = "Content/UI/";
        public static string FontPath = "Content/Fonts/";
        public static string ConfigPath = "Content/Config/";
    }
}
