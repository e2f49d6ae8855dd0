using Storm.Base.Helpers;
using Storm.Domain.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Storm.UI.Tests
{
    /// <summary>Runs code that shows windows, and answers its windows in order as a user would.</summary>
    internal static class Ui
    {
        public static readonly string StubUrl = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("STUB_PORT") ?? "5080");

        /// <summary>The one thread that all windows of the tests run on, as in the program.</summary>
        private static readonly BlockingCollection<Action> Bodies = new BlockingCollection<Action>();

        static Ui()
        {
            var thread = new Thread(() =>
            {
                // Mono posts the awaits of every window to the thread that made the first such context: this one.
                new WindowsFormsSynchronizationContext().Dispose();
                foreach (var body in Bodies.GetConsumingEnumerable())
                {
                    body();
                }
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>Runs body on the UI thread; each step acts, on the window's own thread, on the first visible
        /// window it matches, once the step before is done or has opened a window. Fails when a step is left
        /// after 30 seconds, closing what is open.</summary>
        public static void Run(Action body, params (Func<Form, bool> match, Action<Form> act)[] steps)
        {
            Exception error = null;
            var ended = new ManualResetEventSlim();
            Bodies.Add(() =>
            {
                try
                {
                    // As at the program's start: no window has installed its context yet.
                    SynchronizationContext.SetSynchronizationContext(null);
                    body();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                ended.Set();
            });
            var deadline = DateTime.Now.AddSeconds(30);
            var left = new Queue<(Func<Form, bool> match, Action<Form> act)>(steps);
            while (left.Count > 0 && !ended.IsSet && DateTime.Now < deadline)
            {
                Thread.Sleep(300);
                var form = Visible().LastOrDefault(left.Peek().match);
                if (form != null)
                {
                    var before = Visible();
                    var act = left.Dequeue().act;
                    var done = form.BeginInvoke((Action)(() =>
                    {
                        try
                        {
                            act(form);
                        }
                        catch (Exception ex)
                        {
                            error = error ?? ex;
                        }
                    }));
                    while (!done.IsCompleted && !Visible().Except(before).Any() && DateTime.Now < deadline)
                    {
                        Thread.Sleep(100);
                    }
                }
            }
            if (!ended.Wait(deadline > DateTime.Now ? deadline - DateTime.Now : TimeSpan.Zero))
            {
                error = error ?? new TimeoutException($"{left.Count} step(s) left; open: {string.Join(", ", Visible().Select(x => x.GetType().Name))}");
                Visible().ForEach(x => x.BeginInvoke((Action)x.Close));
                ended.Wait(5000);
            }
            if (error != null)
            {
                throw new Exception(error.Message, error);
            }
            Assert.Empty(left);
        }

        public static Func<Form, bool> Is<T>() => form => form is T;

        public static Func<Form, bool> MessageBox(string text) => form => form.GetType().Name == "MessageBoxForm" && Text(form).Contains(text);

        /// <summary>The form's texts: its controls' and, for a message box, the message it draws.</summary>
        public static string Text(Form form)
        {
            var message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form);
            return message + string.Join("\n", All(form).Select(x => x.Text));
        }

        public static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>Clicks the button of that text as a mouse click would, shown or not.</summary>
        public static void Click(Form form, string buttonText) => RaiseClick(All(form).OfType<Button>().First(x => x.Text == buttonText));

        public static void ClickLink(Form form, string name) => Protected(Find<LinkLabel>(form, name), "OnLinkClicked", new LinkLabelLinkClickedEventArgs(null));

        public static void RaiseClick(Control control) => Protected(control, "OnClick", EventArgs.Empty);

        public static object Call(Type type, string method, params object[] args) => type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

        /// <summary>Saves one link to the stub (or to url) as the one in use, as a previous run would have.</summary>
        public static void UseLink(string name, string url = null)
        {
            var settings = Properties.Settings.Default;
            settings.SERVER_LINK_USER = new ServerLinkConfigurationSetting();
            settings.SERVER_LINK_USER.ServerLinkSettings[name] = new ServerLinkSetting { Name = name, ConnectionEncrypt = Crypto.Encrypt(url ?? StubUrl, Crypto.Pwd) };
            settings.USER_SERVER_LINK = name;
            settings.TMP_USER_AUTHORIZED_DATA = string.Empty;
            settings.Save();
        }

        private static List<Form> Visible()
        {
            lock (Application.OpenForms)
            {
                return Application.OpenForms.Cast<Form>().Where(x => x.Visible).ToList();
            }
        }

        private static void Protected(Control control, string method, EventArgs e) => control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });

        private static IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
    }
}
