using System.Windows;

// The default styles of CrossButton, RefreshButton and CustomSplitter are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
