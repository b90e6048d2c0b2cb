/*
 * Drives ArticleViewModel inside ArticleWindowHost over an in-memory Context seeded with articles
 * A100 and B200. Commands are issued by name through Execute, and each test checks the window
 * title, menu states, the stored records and the host's Calls log. HelperTests covers IBAN
 * formatting, delegate commands, global notifications and the TypeConverter and decimal helpers.
 */
using System;
using System.Linq;
using Example;
using SOLRELIO.GalreVik.Core;
using SOLRELIO.GalreVik.Extensions;
using SOLRELIO.GalreVik.Extensions.ExtViews;
using SOLRELIO.GalreVik.Extensions.Wpf;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The CRUD view models, in the example's window host over the core stand-in.</summary>
    public class ViewModelTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from the same two
        /// articles and an empty Calls log.
        /// </summary>
        private readonly ArticleWindowHost _host = new ArticleWindowHost(
            new Context(new Database { Articles = { new Article { RefArticle = "A100", Libelle = "Screws" }, new Article { RefArticle = "B200", Libelle = "Plugs" } } }),
            new ArticleViewModel());

        private ViewModelBase ViewModel => _host.ViewModel;

        /// <summary>
        /// DataItem stays null until a command loads or creates a record.
        /// </summary>
        private Article Record => (Article)ViewModel.DataItem;

        /// <summary>
        /// Single throws if the menu name is missing or listed twice.
        /// </summary>
        private MenuStateEnum Menu(string name) => ViewModel.GetMenuStates().Single(s => s.Name == name).State;

        [Fact]
        public void ANewRecordIsEditedAndSaved()
        {
            ViewModel.Execute("New", null);
            // The title is "Article - " plus the reference, with "-- Nouveau --" for an unsaved
            // new record and a trailing "*" once it is modified.
            Assert.Equal("Article - -- Nouveau --", ViewModel.Text);
            Assert.Equal(MenuStateEnum.Disabled, Menu(MenuName.RecDelete));
            Assert.Equal(MenuStateEnum.Disabled, Menu(MenuName.RecSave));

            Record.RefArticle = "C300";
            Assert.Equal("Article - -- Nouveau --*", ViewModel.Text);
            Assert.Equal(MenuStateEnum.Enabled, Menu(MenuName.RecSave));
            Assert.Equal(MenuStateEnum.Enabled, Menu(MenuName.EdtUndo));

            ViewModel.Execute("Save", null);
            // Saving a new record sends UpdateNew through the host; saving an existing one sends
            // Update.
            Assert.Equal("SendMessage UpdateNew", _host.Calls.Last());
            Assert.Equal("Article - C300", ViewModel.Text);
            Assert.Equal(MenuStateEnum.Enabled, Menu(MenuName.RecDelete));
            Assert.Equal(MenuStateEnum.Disabled, Menu(MenuName.RecSave));
            Assert.Equal(MenuStateEnum.Disabled, Menu(MenuName.EdtUndo));
            Assert.Equal(MenuStateEnum.Enabled, Menu(MenuName.RecClose));
            Assert.Equal("C300", _host.Context.Articles.Get("C300").RefArticle);
        }

        [Fact]
        public void UndoRestoresTheSavedRecord()
        {
            // Here Find loads A100, as the Calls log in the navigation test shows.
            ViewModel.Execute("Find", null);
            Record.Libelle = "Changed";
            Assert.Equal("Article - A100*", ViewModel.Text);

            // Undo restores the saved values and clears the modified marker, so Save is disabled
            // again.
            ViewModel.Execute("Undo", null);
            Assert.Equal("Screws", Record.Libelle);
            Assert.Equal("Article - A100", ViewModel.Text);
            Assert.Equal(MenuStateEnum.Disabled, Menu(MenuName.RecSave));
        }

        [Fact]
        public void DuplicateMakesANewRecordWithTheCurrentValues()
        {
            ViewModel.Execute("Find", null);
            ViewModel.Execute("Duplicate", null);
            Assert.StartsWith("Article - -- Nouveau --", ViewModel.Text);
            Record.RefArticle = "A101";
            ViewModel.Execute("Save", null);

            Assert.Equal("SendMessage UpdateNew", _host.Calls.Last());
            Article original = _host.Context.Articles.Get("A100"), copy = _host.Context.Articles.Get("A101");
            Assert.Equal(original.Libelle, copy.Libelle);
            // The copy takes the current values but gets its own Id.
            Assert.NotEqual(original.Id, copy.Id);
        }

        [Fact]
        public void NavigationSavesFirstAndKeepsTheRecordAtTheEnd()
        {
            ViewModel.Execute("Find", null);
            ViewModel.Execute("OpenNext", null);
            Record.Libelle = "Wall plugs";
            // Moving on with unsaved changes saves first: SendMessage Update sits between the two
            // NextBitem calls.
            ViewModel.Execute("OpenNext", null);

            // B200 is the last record, so the second OpenNext stays on it instead of clearing the
            // view.
            Assert.Equal("B200", Record.RefArticle);
            Assert.Equal("Wall plugs", Record.Libelle);
            Assert.Equal(new[] { "FindBitem Articles", "NextBitem Articles RefArticle A100", "SendMessage Update", "NextBitem Articles RefArticle B200" }, _host.Calls);
            Assert.Equal("Wall plugs", _host.Context.Articles.Get("B200").Libelle);

            ViewModel.Execute("OpenPrevious", null);
            Assert.Equal("A100", Record.RefArticle);
            // Opening an unknown Id throws a plain Exception.
            Assert.Throws<Exception>(() => ViewModel.Execute("Open", new object[] { Guid.NewGuid() }));
        }

        [Fact]
        public void MessagesReachTheHostAndReloadAnUnchangedRecord()
        {
            // An Update message with no record loaded does nothing.
            ViewModel.MessageReceive("Update", null, 0);
            Assert.Null(ViewModel.DataItem);

            ViewModel.Execute("Find", null);
            _host.Context.Save(new Article { Id = Record.Id, RefArticle = "A100", Libelle = "Saved elsewhere" });
            ViewModel.SendMessage("Update", "Article");
            Assert.Equal("SendMessage Update Article", _host.Calls.Last());
            // The record was unmodified, so it was reloaded and shows the value saved elsewhere.
            Assert.Equal("Saved elsewhere", Record.Libelle);

            Record.Libelle = "Mine";
            // A modified record is not reloaded on Update, so the local edit survives.
            ViewModel.MessageReceive("Update", null, 0);
            Assert.Equal("Mine", Record.Libelle);

            Assert.True(new ArticleViewModel().OnClosing());
            ViewModel.Close();
            Assert.True(_host.Closed);
        }
    }

    public class HelperTests
    {
        [Fact]
        public void IbanIsStoredCompactAndDisplayedInGroupsOfFour()
        {
            // StoreFormat strips spaces and tabs and upper-cases the result.
            Assert.Equal("BE68539007547034", IbanFormatter.StoreFormat(" be68 5390\t0754 7034 "));
            // DisplayFormat upper-cases and regroups the characters in fours, leaving a shorter
            // last group: 13 characters become "AB12 CDEF 3456 7".
            Assert.Equal("AB12 CDEF 3456 7", IbanFormatter.DisplayFormat("ab12 cdef3456 7"));
            Assert.Null(IbanFormatter.DisplayFormat(null));
            Assert.Equal("", IbanFormatter.StoreFormat(""));
        }

        [Fact]
        public void DelegateCommandsRunAndAskTheirCanExecute()
        {
            int runs = 0;
            // Without a canExecute delegate, CanExecute returns true.
            var always = new DelegateCommand(() => runs++);
            Assert.True(always.CanExecute());
            always.Execute();
            var never = new DelegateCommand(() => runs++, () => false);
            Assert.False(never.CanExecute());
            // Only the explicit Execute ran the action; CanExecute never calls it.
            Assert.Equal(1, runs);

            string received = null;
            var typed = new DelegateCommand<string>(s => received = s, s => s.Length > 2);
            typed.Execute("abc");
            Assert.Equal("abc", received);
            Assert.True(typed.CanExecute("abc"));
            Assert.False(typed.CanExecute("ab"));

            int raised = 0;
            typed.CanExecuteChanged += (s, e) => raised++;
            typed.RaiseCanExecuteChanged();
            Assert.Equal(1, raised);
        }

        [Fact]
        public void GlobalNotificationsReachTheirHandler()
        {
            string text = null;
            // GlobalNotifications is static and shared, so the handler is removed in finally to
            // keep it from firing in other tests.
            GenericEventHandler<string> onText = (s, e) => text = e.Arg;
            GlobalNotifications<string>.NotificationRequest += onText;
            try
            {
                GlobalNotifications<string>.RaiseReportChanged(this, "report 7");
                Assert.Equal("report 7", text);
            }
            finally
            {
                GlobalNotifications<string>.NotificationRequest -= onText;
            }
        }

        [Fact]
        public void TypeConverterRoundsParsesAndSwapsZero()
        {
            // 2.345 rounds to 2.35, which is rounding half away from zero; the default banker's
            // rounding would give 2.34.
            Assert.Equal(2.35m, TypeConverter.Round(2.345m, 2));
            Assert.Null(TypeConverter.Round(null, 2));

            var id = Guid.NewGuid();
            Assert.Equal(id, TypeConverter.ToGuid(id.ToString()));
            // The message is "Guid invalide " followed by the rejected value.
            Assert.Equal("Guid invalide 42", Assert.Throws<Exception>(() => TypeConverter.ToGuid(42)).Message);

            // ZeroAs returns its argument when the value is zero and the value itself otherwise;
            // ZeroAsOne swaps zero for 1.
            Assert.Null(0m.ZeroAs(null));
            Assert.Equal(3m, 3m.ZeroAs(null));
            Assert.Equal(1m, 0m.ZeroAsOne());
            // The invariant culture gives a dot decimal separator with no grouping, and null gives
            // an empty string.
            Assert.Equal("1234.5", 1234.5m.ToInvariantString());
            Assert.Equal("", ((decimal?)null).ToInvariantString());
        }
    }
}
