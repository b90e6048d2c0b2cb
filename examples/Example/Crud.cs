/*
 * Verb for the CRUD view models: the ERP's window host, driven by commands read from standard
 * input. In the ERP, concrete view models come from other DLLs; ArticleViewModel plays one here.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SOLRELIO.GalreVik.Core;
using SOLRELIO.GalreVik.Core.Repositories;
using SOLRELIO.GalreVik.Extensions.ExtViews;

namespace Example
{
    /// <summary>The view model of an article window.</summary>
    public class ArticleViewModel : BitemViewModel<Article>
    {
        protected override string FriendlyName => "Article";

        protected override string FinderName => "Articles";

        protected override string BusinessKeyFieldName => nameof(Article.RefArticle);

        protected override object BusinessKeyValue => Bitem?.RefArticle;

        protected override BitemRepository<Article> GetRepository() => Context.Articles;

        protected override void UpdateMenuStates(MenuStateCollection menuStates)
        {
            menuStates.SetEnable(MenuName.RecClose, true);
        }
    }

    /// <summary>The ERP's side of a view model window: it answers the view model's calls.</summary>
    public class ArticleWindowHost
    {
        public ArticleWindowHost(Context context, ViewModelBase viewModel)
        {
            Context = context;
            ViewModel = viewModel;
            ViewModel.CallMethod += OnCallMethod;
            ViewModel.Context = context;
        }

        public Context Context { get; }

        public ViewModelBase ViewModel { get; }

        public bool Closed { get; private set; }

        /// <summary>What the host was asked to do, in order ("SendMessage Update", "Close"...).</summary>
        public System.Collections.Generic.List<string> Calls { get; } = new System.Collections.Generic.List<string>();

        private void OnCallMethod(object sender, CallMethodEventArgs args)
        {
            Calls.Add(string.Join(" ", new[] { args.MethodName }.Concat(args.Args.Where(a => !(a is object[])).Select(a => $"{a}"))));
            // Only the finder calls read the records.
            var articles = args.MethodName == MethodName.SendMessage || args.MethodName == MethodName.Close
                ? null : Context.Articles.GetAll().OrderBy(a => a.RefArticle, StringComparer.Ordinal).ToList();
            if (args.MethodName == MethodName.FindBitem)
                args.Result = articles.FirstOrDefault()?.Id;
            else if (args.MethodName == MethodName.NextBitem)
                args.Result = articles.FirstOrDefault(a => string.CompareOrdinal(a.RefArticle, (string)args.Args[2]) > 0)?.Id;
            else if (args.MethodName == MethodName.PreviousBitem)
                args.Result = articles.LastOrDefault(a => string.CompareOrdinal(a.RefArticle, (string)args.Args[2]) < 0)?.Id;
            else if (args.MethodName == MethodName.SendMessage)
                // The ERP passes the message on to its windows, this one included.
                ViewModel.MessageReceive((string)args.Args[0], args.Args.Length > 1 ? (string)args.Args[1] : null, 0);
            else if (args.MethodName == MethodName.Close)
                Closed = true;
        }
    }

    internal static partial class Program
    {
        // crud DATAFILE, then commands on standard input: New, Open ID, Find, OpenNext, OpenPrevious,
        // Duplicate, Undo, Save, Delete [Yes|No], set NAME VALUE, menu, close [Yes|No|Cancel]
        private static int Crud(string[] args)
        {
            var host = new ArticleWindowHost(Context.Load(args[1]), new ArticleViewModel());
            string line;
            while (!host.Closed && (line = Console.ReadLine()) != null)
            {
                var words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try
                {
                    Execute(host, words);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"{ex.GetType().Name}: {ex.Message}");
                }

                var article = host.ViewModel.DataItem as Article;
                Console.WriteLine($"[{host.ViewModel.Text}] {article?.RefArticle} | {article?.Libelle} | {article?.RefArtFab} | id {article?.Id}");
            }

            Console.WriteLine(host.Closed ? "closed" : "end of input");
            return 0;
        }

        private static void Execute(ArticleWindowHost host, string[] words)
        {
            switch (words[0])
            {
                case "set":
                    var property = typeof(Article).GetProperty(words[1]);
                    property.SetValue(host.ViewModel.DataItem, words.Length > 2 ? words[2] : null);
                    break;
                case "menu":
                    foreach (var state in host.ViewModel.GetMenuStates().OrderBy(s => s.Name))
                        Console.WriteLine($"  {state.Name}: {state.State}");
                    break;
                case "close":
                    // The user answers the MessageBox with the word given (Yes by default).
                    if (AnswerMessageBox(words.Length > 1 ? words[1] : "Yes", host.ViewModel.OnClosing))
                        host.ViewModel.Close();
                    break;
                case "Delete":
                    AnswerMessageBox(words.Length > 1 ? words[1] : "Yes", () => { host.ViewModel.Execute("Delete", null); return true; });
                    break;
                default:
                    host.ViewModel.Execute(words[0], words.Skip(1).ToArray());
                    break;
            }
        }

        /// <summary>Runs the action, clicking the button named answer on the MessageBox it shows.</summary>
        private static bool AnswerMessageBox(string answer, Func<bool> action)
        {
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                        form.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == answer)?.PerformClick();
                };
                timer.Start();
                return action();
            }
        }
    }
}
