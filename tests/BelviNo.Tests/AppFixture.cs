using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BelviNo;
using Headless;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelviNo.Tests
{
    /// <summary>
    /// Each test starts the program as the host does, in a home folder of its own; the licence
    /// check closes the main window, and the test goes on with the objects the start built.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly string Home = Directory.CreateTempSubdirectory("belvino-").FullName;
        protected App App;

        protected AppTest()
        {
            Environment.SetEnvironmentVariable("HOME", Home);
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            App = (App)Host.Start(() => new App());
        }

        protected MainContent Main => App.MainContent;
        protected StorageBrowser Browser => Main.StorageBrowser;
        protected TreeViewEx Tree => Browser.TreeViewStorage;

        protected static string StudiesPath(params string[] parts) =>
            Path.Combine(new[] { Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Studies" }.Concat(parts).ToArray());

        protected static T Named<T>(FrameworkElement root, string name) where T : FrameworkElement => User.Find<T>(root, e => e.Name == name);

        protected static void Pump() => Host.Pump();

        protected static ListBox Menu() => User.Find<ListBox>(User.OpenPopups.Last().Child);

        protected void PickNew(string item)
        {
            User.Click(Browser.BtnNew);
            User.Pick(Menu(), item);
        }

        protected TextBlock NameText(object item) => User.Find<TextBlock>(Tree.GetContainerFromItem(item));

        // A new set in the first group (made when there is none), through the New menu.
        protected CardSet NewSet()
        {
            if (!Browser.CardGroups.Any())
                PickNew(Locale.Card_Group);
            User.Click(NameText(Browser.CardGroups[0]));
            PickNew(Locale.Card_Set);
            return Browser.CardGroups[0].CardSets.Last();
        }

        // A text box on the front face of the selected card, through the Insert group's first button.
        protected RichTextBox InsertTextBox()
        {
            User.Click(Main.CardFrontPane);
            User.Click(User.Find<Button>(Main.RibbonGroupInsert));
            Pump();
            return (RichTextBox)Main.DesignerFront.SelectedElement;
        }

        public void Dispose()
        {
            Host.Pump();
            try { Directory.Delete(Home, true); } catch (IOException) { }
        }
    }
}
