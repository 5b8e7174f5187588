using System;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Headless;
using Avalonia.ReactiveUI;
using Avalonia.Themes.Fluent;
using Torbelio.Controls.Tests;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(TestApp))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torbelio.Controls.Tests;

/// <summary>
/// The host the tests run in: Fluent and the library's theme, ReactiveUI on Avalonia's scheduler,
/// drawn by Skia so frames can be captured.
/// </summary>
public class TestApp : Application
{
    /// <summary>
    /// The desktop lifetime an app has; a test sets its MainWindow, over which message boxes open.
    /// </summary>
    public static readonly ClassicDesktopStyleApplicationLifetime Lifetime = new();

    public override void RegisterServices()
    {
        ApplicationLifetime = Lifetime;
        base.RegisterServices();
    }

    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
        Styles.Add(new StyleInclude(new Uri("avares://Torbelio.Controls.Tests/"))
        {
            Source = new Uri("avares://Torbelio.Controls/Themes/Generic.axaml")
        });
    }

    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<TestApp>()
        .UseSkia()
        .UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false })
        .UseReactiveUI();
}
