using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Tests.LIFEcad
{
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

                Assert.Single(shown);
                Assert.IsNotType<global::LIFEcad.ProjectDataForm>(shown[0]);
            }
        }
    }
}
