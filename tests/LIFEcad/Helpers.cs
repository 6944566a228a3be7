using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests.LIFEcad
{
    /// <summary>
    /// Points the app data folder (Mono: $XDG_CONFIG_HOME, else ~/.config) at a fresh temporary
    /// folder for one test, and puts the old one back afterwards.
    /// </summary>
    sealed class TempAppData : IDisposable
    {
        private readonly string old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        public readonly string Root = Path.Combine(Path.GetTempPath(), "lifecad-" + Guid.NewGuid().ToString("N"));

        public TempAppData()
        {
            Directory.CreateDirectory(Root);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Root);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old);
            Directory.Delete(Root, true);
        }
    }

    static class Dialogs
    {
        /// <summary>
        /// Runs action on this thread; each form that opens meanwhile (a dialog's own modal loop
        /// runs the timer) is handed once to answer. Returns those forms.
        /// </summary>
        public static List<Form> Answer(Action action, Action<Form> answer)
        {
            var before = Application.OpenForms.Cast<Form>().ToList();
            var seen = new List<Form>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (before.Contains(form) || seen.Contains(form) || !form.Visible) continue;
                    seen.Add(form);
                    answer(form);
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            return seen;
        }

        public static object Call(object target, string method, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            return type.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(target is Type ? null : target, args);
        }
    }
}
