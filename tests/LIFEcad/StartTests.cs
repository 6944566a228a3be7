/*
 * Two start-up tests, each run inside a throwaway app data folder that TempAppData points the
 * process at. One calls the program's Main in this process and lets Dialogs.Answer close each form
 * that opens. The other runs a copy of the program under Mono with an altered configuration, then
 * checks its error output and exit code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.LIFEcad
{
    /// <summary>
    /// Tests in one collection do not run in parallel, which matters because TempAppData changes a
    /// process-wide environment variable.
    /// </summary>
    [Collection("Globals")]
    public class StartTests
    {
        [Fact]
        public void Start_WithNoKeyAndTheTrialOver_Refuses()
        {
            using (var appData = new TempAppData())
            {
                string trial = Path.Combine(appData.Root, "LifeCAD");
                Directory.CreateDirectory(trial);
                Directory.SetLastWriteTime(trial, DateTime.Now.AddDays(-40));
                Type program = typeof(global::LIFEcad.ProjectDataForm).Assembly.GetType("LIFEcad.Program");

                // Past the check, the start would read the test host's configuration and throw.
                var shown = Dialogs.Answer(() => Dialogs.Call(program, "Main"), form => form.Close());

                // Exactly one form must appear, and it must not be the project data dialog that a
                // full start goes on to make.
                Assert.Single(shown);
                Assert.IsNotType<global::LIFEcad.ProjectDataForm>(shown[0]);
            }
        }

        [Fact]
        public void Start_WithAnUnknownCadMode_NamesTheModeItRefuses()
        {
            using (var appData = new TempAppData())
            {
                // The copy gets its own LIFEcad.exe.config next to the exe, so the test host's
                // files stay untouched.
                string folder = Path.Combine(appData.Root, "program");
                Directory.CreateDirectory(folder);
                foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll").Concat(new[] {
                    Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LIFEcad.exe") }))
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
                File.WriteAllText(Path.Combine(folder, "LIFEcad.exe.config"),
                    File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LIFEcad.exe.config")).Replace("\"LifeCADAutocad2022\"", "\"Nieznany\""));

                // The trial starts with this fresh app data folder, so the start gets as far as its configuration.
                var start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "LIFEcad.exe") + "\"") { UseShellExecute = false, RedirectStandardError = true };
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                using (Process program = Process.Start(start))
                {
                    // Standard error is read to the end before waiting, so a full pipe cannot keep
                    // the child from exiting.
                    string error = program.StandardError.ReadToEnd();
                    Assert.True(program.WaitForExit(60000));
                    Assert.NotEqual(0, program.ExitCode);
                    Assert.Contains("Niepoprawna konfiguracja: Mode. Nieznany tryb: 'Nieznany'", error);
                }
            }
        }
    }
}
