namespace POSLoaderWindows.ViewModels
{
    using System;

    /// <summary>
    /// A view model that can ask its view to close.
    /// </summary>
    public interface ICloseable
    {
        event EventHandler<EventArgs> RequestClose;
    }
}
