#pragma warning disable 1591

namespace POSLoaderWindows {
    
    
    /// <summary>
    /// App
    /// </summary>
    public class App : System.Windows.Application {

        private bool _contentLoaded;
        public static POSLoaderWindows.ViewModels.MainViewModel MainVM = new POSLoaderWindows.ViewModels.MainViewModel();

        public App() {
            InitializeComponent();
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            this.StartupUri = new System.Uri("pack://application:,,,/POSLoader;component/Views/MainWindow.xaml", System.UriKind.Absolute);
            System.Uri resourceLocater = new System.Uri("/POSLoader;component/app.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\app.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main() {
            POSLoaderWindows.App app = new POSLoaderWindows.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}

#pragma warning restore 1591
