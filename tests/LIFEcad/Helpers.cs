using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DataStructure;
using global::LIFEcad;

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

        public string AppFolder { get { return Path.Combine(Root, "LIFEcad"); } }

        /// <summary>
        /// What the start does past the licence check, but for reading its own configuration (the
        /// test host has another): the app data folders, the shipped catalogues copied into them,
        /// the catalogues loaded and the project data dialog made on a new project.
        /// </summary>
        public ProjectDataForm OpenNewProject()
        {
            Directory.CreateDirectory(Path.Combine(AppFolder, "Data"));
            Directory.CreateDirectory(Path.Combine(AppFolder, "Projects"));
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            foreach (string file in Directory.GetFiles(shipped, "*.xml"))
                File.Copy(file, Path.Combine(AppFolder, "Data", Path.GetFileName(file)));
            configData.Load();
            LIFEcadDatabase.LoadData();
            ProjectData projectData = new ProjectData();
            return new ProjectDataForm(ref projectData, true);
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
                    form.BeginInvoke(answer, form);
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            return seen;
        }

        /// <summary>
        /// Clicks a control of a form as the user would, through its Click event, whether or not
        /// its tab is shown.
        /// </summary>
        public static void Click(Form form, string control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Get<Control>(form, control), new object[] { EventArgs.Empty });
        }

        public static T Get<T>(object target, string field)
        {
            Type type = target as Type ?? target.GetType();
            return (T)type.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .GetValue(target is Type ? null : target);
        }

        public static object Call(object target, string method, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            return type.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(target is Type ? null : target, args);
        }
    }
}
