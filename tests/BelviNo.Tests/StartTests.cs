/*
 * Checks that start sets the main page as root visual with title bar, toolbar and card groups in
 * place, and that the main window ends up closed.
 */
using System.Windows;
using Headless;
using Xunit;

namespace BelviNo.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void StartBuildsTheMainPageAndTheLicenceCheckClosesTheWindow()
        {
            Assert.Same(App.MainPage, Application.Current.RootVisual);
            Assert.NotNull(App.MainPage.TitleBar);
            Assert.NotNull(Main.ToolBar);
            Assert.NotNull(Browser.CardGroups);
            Assert.True(Host.IsClosed(Application.Current.MainWindow));
        }
    }
}
