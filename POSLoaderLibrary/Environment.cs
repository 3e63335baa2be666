namespace POSLoaderLibrary
{
    /// <summary>
    /// Where the loader runs. Windows and Unix match the values of Utils.GetEnvironment; Testing
    /// is a run without a WPF application.
    /// </summary>
    public enum Environment
    {
        Windows = 1,
        Unix = 2,
        Testing = 3
    }
}
