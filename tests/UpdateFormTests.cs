/*
 * Runs the built program to set up the database, then opens the updater's form in an AppDomain
 * whose config lists only that database. It presses Update and checks that the stored revision
 * rose to 2 and that an objects_kind index now exists. The form is driven from the test thread,
 * which pumps its messages while waiting on each condition.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

public class UpdateFormTests
{
    [Fact]
    public void UpdateBringsASourceBehindToTheLatestRevision()
    {
        using (var db = new TestDb())
        {
            // Passing false means no Return presses are sent, and the run must exit with 0.
            Assert.Equal(0, db.Run(false, "-1133819490", db.Target(), "x"));

            // The updater runs in a domain of its own, whose config file names this one source.
            var config = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            config.Root.AddFirst(new XElement(
                "connectionStrings",
                new XElement("add", new XAttribute("name", db.Name), new XAttribute("providerName", "MySql.Data.MySqlClient"), new XAttribute("connectionString", db.ConnectionString))));
            // Saving into the test folder lets Dispose remove the file with the folder.
            config.Save(db.File("updater.config"));
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = db.File("updater.config") };
            var domain = AppDomain.CreateDomain("updater", null, setup);
            try
            {
                // DoCallBack takes no arguments, so the name crosses to the new domain as domain
                // data that ShowAndUpdate reads back with GetData.
                domain.SetData("name", db.Name);
                domain.DoCallBack(ShowAndUpdate);
            }
            finally
            {
                // Unloading in finally tears down the domain even when an assertion inside the
                // callback throws.
                AppDomain.Unload(domain);
            }

            // COUNT(*) comes back as a long, hence 1L; the revision column must box to an int to
            // equal 2.
            Assert.Equal(2, db.Scalar("SELECT revision FROM schema_revision ORDER BY id DESC LIMIT 1"));
            Assert.Equal(1L, db.Scalar("SELECT COUNT(*) FROM information_schema.statistics WHERE table_schema = DATABASE() AND index_name = 'objects_kind'"));
        }
    }

    private static void ShowAndUpdate()
    {
        using (var form = new updater.UpdateForm())
        {
            form.Show();
            var sources = (ListView)form.Controls["lvSources"];
            var update = (Button)form.Controls["btnUpdate"];
            Until(() => update.Enabled);
            // The first row's name must match, and columns 2 and 3 must read 1 and 2 before the
            // update.
            Assert.Equal(
                new[] { (string)AppDomain.CurrentDomain.GetData("name"), "1", "2" },
                new[] { sources.Items[0].Text, sources.Items[0].SubItems[2].Text, sources.Items[0].SubItems[3].Text });

            update.PerformClick();
            // Column 2 reaching 2 matches the revision the database check expects afterwards.
            Until(() => sources.Items.Count == 1 && sources.Items[0].SubItems[2].Text == "2");
            Assert.False(update.Enabled);
            Assert.Equal(1, sources.Items[0].Tag);
            form.Close();
        }
    }

    private static void Until(Func<bool> done)
    {
        // Checks the condition first, then fails with "timed out" past 30 seconds, otherwise runs
        // the form's pending messages and sleeps 50 ms.
        for (var end = DateTime.Now.AddSeconds(30); !done(); Thread.Sleep(50))
        {
            Assert.True(DateTime.Now < end, "timed out");
            Application.DoEvents();
        }
    }
}
