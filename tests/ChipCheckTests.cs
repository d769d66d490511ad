using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Common.DAO;
using Common.Tools;
using TimeRecorder.ChipCheck;
using TimeRecorder.Classes;
using TimeRecorder.Properties;

namespace TimeRecorder.Tests
{
    /// <summary>
    /// Drives ChipCheckForm against the event API stand-in, whose data file is a temporary copy of
    /// the one below. The form is never shown; its handle is made on the test thread, which plays
    /// the UI thread.
    /// </summary>
    public class ChipCheckTests : IDisposable
    {
        /// <summary>
        /// Dates are written as placeholders and replaced with dates relative to today. Whatever
        /// day the tests run, Today and Next week are listed and Last month, 30 days back, is not.
        /// Event 2 holds the three contestants that every lookup test uses.
        /// </summary>
        private static readonly string Data = @"{ ""Users"": [ { ""Username"": ""ann"", ""Password"": ""secret"", ""Keys"": {}, ""Events"": [
            { ""UID"": 1, ""Navn"": ""Today"", ""Dato"": ""DAY0"", ""Contestants"": [] },
            { ""UID"": 2, ""Navn"": ""Next week"", ""Dato"": ""DAY7"", ""Contestants"": [
                { ""Startnummer"": 7, ""Chips"": ""4000000;5000000;"", ""Utover"": { ""NavnFormatert"": ""Kari Nordmann"" }, ""KlubbTeamFormatert"": ""Fjell IL"" },
                { ""Startnummer"": 8, ""Chips"": ""41234"", ""Utover"": { ""NavnFormatert"": ""Ola Nordmann"" }, ""KlubbTeamFormatert"": ""Dal SK"" },
                { ""Startnummer"": 9, ""Chips"": ""9000;4121510"", ""Utover"": { ""NavnFormatert"": ""Per Hansen"" }, ""KlubbTeamFormatert"": """" } ] },
            { ""UID"": 3, ""Navn"": ""Last month"", ""Dato"": ""DAY-30"", ""Contestants"": [] } ] } ] }"
            .Replace("DAY0", DateTime.Today.ToString("yyyy-MM-dd"))
            .Replace("DAY7", DateTime.Today.AddDays(7).ToString("yyyy-MM-dd"))
            .Replace("DAY-30", DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd"));

        /// <summary>
        /// GetTempFileName creates an empty file with a unique name; the constructor fills it and
        /// Dispose deletes it.
        /// </summary>
        private readonly string dataFile = Path.GetTempFileName();
        private ChipCheckForm form;

        public ChipCheckTests()
        {
            File.WriteAllText(this.dataFile, Data);
            Environment.SetEnvironmentVariable("EVENTAPI_DATA", this.dataFile);
            // xUnit builds a new instance for each test, so these resets run before every test.
            // The old-tag threshold 4121510 is the value the OldTag theory measures against.
            Settings.Default.ChipTestEvents = "";
            Settings.Default.ChipTestLastEvent = 0;
            Settings.Default.ChipTestContestants = "";
            Settings.Default.ChipTestEmitTagIsOldUnder = 4121510;
        }

        public void Dispose()
        {
            this.form?.Dispose();
            File.Delete(this.dataFile);
        }

        [Fact]
        public void LoginListsEventsInWindowAndDownloadsContestants()
        {
            Open("");
            LogIn("wrong");
            // A refused password leaves the key unsaved.
            Assert.Contains("(401) Unauthorized", Text("lblError"));
            Assert.Equal("", Settings.Default.APIKEY);

            LogIn("secret");
            Assert.Equal("Access OK", Text("lblError"));
            Assert.NotEqual("", Settings.Default.APIKEY);
            // Last month is left out of the list, and the listed events are also saved to
            // ChipTestEvents for later starts without access.
            Assert.Equal(new[] { "Today", "Next week" }, this.form.loadedEvents.Select(x => x.Navn));
            Assert.Contains("Next week", Settings.Default.ChipTestEvents);
            // The first event shown is the one selected.
            Assert.Equal(1, Settings.Default.ChipTestLastEvent);

            // Changing the selection alone saves the selected event's UID, 2 here.
            Field<ComboBox>("cbEvent").SelectedIndex = 1;
            Assert.Equal(2, Settings.Default.ChipTestLastEvent);
            Assert.Equal("Not downloaded", Text("lbllocalContestants"));
            Call("btnDownload_Clicked", null, EventArgs.Empty);
            // The label gives the download time and the number of contestants, 3 for event 2.
            Assert.Matches(@"^\d{4}\.\d\d\.\d\d \d\d:\d\d - 3$", Text("lbllocalContestants"));

            // 5000000 is bib 7's second chip, so either chip finds the contestant, and the chips
            // are shown comma-separated.
            this.form.NewTransaction(new Transaction { DeviceID = "d1", TextContent = "", TransType = TransType.TIM, BibTag = "5000000" });
            Assert.Equal("Bib: 7\r\nChip: 4000000,5000000\r\nName: Kari Nordmann\r\nClub/Team: Fjell IL\r\n", Text("lblData"));
            Assert.Equal(Color.LightGreen, Field<GroupBox>("gbLookup").BackColor);

            // A transaction with no BibTag gets a message instead of a lookup.
            this.form.NewTransaction(new Transaction { DeviceID = "d1", TextContent = "", TransType = TransType.TIM });
            Assert.Equal("Cant look up empty bib / chip", Text("lblData"));
        }

        [Fact]
        public void EventListComesFromSettingsWhenKeyIsRefused()
        {
            // The saved key is refused at start-up, so the event list comes from this cached JSON
            // and event 5 ends up selected.
            Settings.Default.ChipTestEvents = JsonTools.Serialize(new List<Arrangement> { new Arrangement { UID = 5, Navn = "Cached" } });
            Open("stale-key", "No access, please login.");
            // The label is set last, after the selected event is saved.
            Assert.True(Until(() => Text("lbllocalContestants") == "Not downloaded", 5000));
            Assert.Equal(5, Settings.Default.ChipTestLastEvent);
            Assert.Equal("Cached", this.form.loadedEvents.Single().Navn);
        }

        /// <summary>
        /// Expected: 4000000 is flagged; 4121510 equals the threshold and is not; 9000 is not above
        /// 10000 and is not. A flagged tag turns the box PeachPuff instead of LightGreen.
        /// </summary>
        [Theory]
        [InlineData("4000000", true)]
        [InlineData("4121510", false)]
        [InlineData("9000", false)]
        public void OldTagIsFlaggedAbove10000AndUnderThreshold(string chip, bool old)
        {
            Ready();
            Call("Check", chip);
            Assert.Equal(old, Text("lblData").EndsWith("**TAG IS OUT OF DATE**"));
            Assert.Equal(old ? Color.PeachPuff : Color.LightGreen, Field<GroupBox>("gbLookup").BackColor);
        }

        /// <summary>
        /// 123 appears only inside bib 8's chip 41234, so the found contestant is expected to be
        /// dropped unless cbCheckBib is checked.
        /// </summary>
        [Theory]
        [InlineData(false, "No contestant found with bib / chip 123")]
        [InlineData(true, "Bib: 8\r\nChip: 41234\r\nName: Ola Nordmann\r\nClub/Team: Dal SK\r\n")]
        public void ChipResultIsKeptOnlyForAnExactChipUnlessBibOptionIsOn(bool checkBib, string expected)
        {
            Ready();
            Field<CheckBox>("cbCheckBib").Checked = checkBib;
            Call("Check", "123");
            Assert.Equal(expected, Text("lblData"));
        }

        [Fact]
        public void UnknownChipCanBeAssignedToABib()
        {
            Ready();
            Call("Check", "7777777");
            Assert.Equal("No contestant found with bib / chip 7777777", Text("lblData"));
            Assert.Equal(Color.LightSalmon, Field<GroupBox>("gbLookup").BackColor);
            // An unknown chip colours the box LightSalmon and is offered for assignment.
            Assert.Equal("Assign 7777777 to bib", Text("lblAssigntoBib"));

            Field<TextBox>("txtBibToAssignTo").Text = "9";
            Call("btnAssignChip_Click", null, EventArgs.Empty);
            Assert.Contains("\"Chips\": \"7777777\"", File.ReadAllText(this.dataFile));
            // The form checks the chip again after 3 s.
            Assert.True(Until(() => Text("lblData").StartsWith("Bib: 9\r\nChip: 7777777\r\n"), 6000), Text("lblData"));
        }

        [Fact]
        public void FailureOtherThanWebErrorFallsBackToDownloadedContestants()
        {
            Ready();
            Call("btnDownload_Clicked", null, EventArgs.Empty);
            Environment.SetEnvironmentVariable("EVENTAPI_DATA", this.dataFile + ".missing");

            Call("Check", "4000000");
            Assert.StartsWith("LOCAL\r\nBib: 7\r\n", Text("lblData"));
            Call("Check", "7777777");
            Assert.Equal("No contestant found LOCALLY with bib / chip 7777777", Text("lblData"));
        }

        /// <summary>
        /// Opens the form with the given saved key and waits for the text its start-up task
        /// leaves in lblError, so that task cannot overwrite what the test does next.
        /// </summary>
        private void Open(string apiKey, string startText = "Please login")
        {
            Settings.Default.APIKEY = apiKey;
            this.form = new ChipCheckForm();
            // On timeout, the assertion message shows the last lblError text.
            Assert.True(Until(() => Text("lblError") == startText, 5000), Text("lblError"));
        }

        /// <summary>
        /// Waits for the condition while handling the form's messages, as the program's UI thread
        /// does, so the form's background tasks can hand their updates to this thread.
        /// </summary>
        private static bool Until(Func<bool> condition, int timeout)
        {
            return SpinWait.SpinUntil(() =>
            {
                // DoEvents runs the queued updates from the form's tasks. SpinUntil returns false
                // once the timeout, in milliseconds, has passed.
                Application.DoEvents();
                return condition();
            }, timeout);
        }

        private void LogIn(string password)
        {
            Field<TextBox>("txtUsername").Text = "ann";
            Field<TextBox>("txtPassword").Text = password;
            // The handler is called directly, as a click would call it.
            Call("btnLogin_Click", null, EventArgs.Empty);
        }

        /// <summary>Logged in, with the event of the contestants selected.</summary>
        private void Ready()
        {
            Open("");
            LogIn("secret");
            // Index 1 is Next week, the only listed event with contestants.
            Field<ComboBox>("cbEvent").SelectedIndex = 1;
        }

        private T Field<T>(string name)
        {
            // Reads a private instance field by name. A wrong name makes GetField return null and
            // the call throw NullReferenceException; a wrong type makes the cast throw.
            return (T)typeof(ChipCheckForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.form);
        }

        private string Text(string label)
        {
            return Field<Label>(label).Text;
        }

        private void Call(string method, params object[] args)
        {
            // Invokes a private instance method. Exceptions it throws arrive wrapped in
            // TargetInvocationException, and a wrong name gives null and a NullReferenceException.
            typeof(ChipCheckForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this.form, args);
        }
    }
}
