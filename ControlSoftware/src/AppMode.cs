namespace ControlSoftware
{
    /// <summary>
    /// How the program runs: the developer mode (start argument --dev) adds the GALLANIX internal functions.
    /// </summary>
    public static class AppMode
    {
        /// <summary>
        /// Set once at startup; false unless --dev is among the arguments.
        /// </summary>
        public static bool IsDevMode { get; set; }
    }
}
