/*
 * Runs the encrypter window end to end through xUnit and plays the user's part. Each test writes
 * files into a fresh temp folder, calls Run one or more times with scripted passwords and a dialog
 * answer, and then checks the folder's contents and the message texts it collected. Run drives the
 * form from a UI-thread timer: each tick answers an open dialog, or types the next password,
 * presses Esc, or clicks exit once during a job. The Runs in a test must keep their order, because
 * later ones work on the files earlier ones left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using NXFreeZIPArchiver;
using Xunit;

namespace NXFreeEncrypter.Tests
{
    // One class: the jobs run one after another on one UI thread.
    public class JobTests : IDisposable
    {
        /// <summary>
        /// Random name under the temp path, so each test instance starts with its own empty folder;
        /// Dispose deletes it with everything in it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Message texts from every Run of one test, in order and never cleared, so boxes[0] is the
        /// test's first message.
        /// </summary>
        private readonly List<string> boxes = new List<string>();
        /// <summary>
        /// Set by a test before a Run; the tick handler clears it on the first tick that finds the
        /// password box hidden, so exit is clicked at most once.
        /// </summary>
        private bool exitWhileWorking;

        public JobTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // Starts the program on path as Program.Main does and types each password when the window asks for one;
        // a message box is noted and answered with the button named by answer; with no password left, the user presses Esc.
        // With exitWhileWorking set, the user clicks X once while the job runs.
        private void Run(string path, string answer, params string[] passwords)
        {
            fMain form = new fMain(path);
            Queue<string> next = new Queue<string>(passwords);
            // A Windows Forms timer ticks on the UI thread, so the handler can touch the form and
            // its dialogs without Invoke.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                // Any open form other than fMain is handled as a message box, and the tick ends
                // there, so no password is typed while a dialog is up.
                foreach (Form box in Application.OpenForms)
                    if (!(box is fMain))
                    {
                        boxes.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        // If no button's text matches answer, the box stays open and is recorded
                        // again on every later tick.
                        foreach (Control button in box.Controls)
                            if (button.Text == answer)
                                ((Button)button).PerformClick();
                        return;
                    }
                Control txtPassword = form.Controls["txtPassword"];
                // A hidden password box is taken to mean a job is running, so this is where the
                // exit click is placed.
                if (!txtPassword.Visible)
                {
                    if (exitWhileWorking)
                        typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(form.Controls["butExit"], new object[] { new LinkLabelLinkClickedEventArgs(null) });
                    exitWhileWorking = false;
                    return;
                }
                // Mono's SendKeys does not reach the window under Xvfb: the key goes in as the text box raises it.
                if (next.Count == 0)
                {
                    // Runs given no passwords end through this Esc, as the first step of the Exit
                    // test does.
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(txtPassword, new object[] { new KeyEventArgs(Keys.Escape) });
                    return;
                }
                // Passwords are used once each, in order; with "wrong" and "right", the second is
                // typed only after the wrong-password box has been answered.
                txtPassword.Text = next.Dequeue();
                // Posting the click lets it run after this tick handler returns rather than inside
                // it.
                form.BeginInvoke(new MethodInvoker(((Button)form.Controls["btnOK"]).PerformClick));
            };
            // Ticks start only once the form is on screen, and stop when it closes, so no tick
            // reaches a closed form.
            form.Shown += (s, e) => timer.Start();
            form.FormClosed += (s, e) => timer.Stop();
            // Under Mono a finished run leaves messages that end the next Run at once; DoEvents takes them first.
            Application.DoEvents();
            // Blocks until the form closes; this message loop is what fires the timer.
            Application.Run(form);
            timer.Dispose();
        }

        /// <summary>
        /// A name may include a subfolder, such as "docs/one.txt", but that folder must already
        /// exist.
        /// </summary>
        private string Write(string name, string content)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void EncryptFile_WritesNxepInItsPlace_AndNumbersATakenName()
        {
            string file = Write("a.txt", "hello");
            // With the file held open and shared with no one, encryption must fail and add nothing
            // to the folder.
            using (File.Open(file, FileMode.Open, FileAccess.Read, FileShare.None))
                Run(file, "OK", "secret");
            Assert.StartsWith("Encrypting stopped:", boxes[0]);
            Assert.Equal(new[] { file }, Directory.GetFileSystemEntries(dir));

            Run(file, "OK", "secret");
            byte[] nxep = File.ReadAllBytes(Path.Combine(dir, "a.nxep"));
            // "PK" opens a ZIP file, so the output must not be a plain archive.
            Assert.False(nxep[0] == 'P' && nxep[1] == 'K');
            Assert.False(File.Exists(file));

            // a.nxep is now taken, so this run's output gets " [1]" added to its name.
            Write("a.txt", "again");
            Run(file, "OK", "secret");
            Assert.True(File.Exists(Path.Combine(dir, "a [1].nxep")));
        }

        [Fact]
        public void Folder_IsEncryptedAndComesBackWithItsTree()
        {
            string folder = Path.Combine(dir, "docs");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            Write("docs/one.txt", "one");
            Write("docs/sub/two.txt", "two");
            string nxep = folder + ".nxep";

            Run(folder, "OK", "pw");
            Assert.True(File.Exists(nxep));
            Assert.False(Directory.Exists(folder));

            Run(nxep, "OK", "pw");
            Assert.Equal("one", File.ReadAllText(Path.Combine(folder, "one.txt")));
            Assert.Equal("two", File.ReadAllText(Path.Combine(folder, "sub", "two.txt")));
            Assert.False(File.Exists(nxep));
            Assert.False(File.Exists(nxep + ".tmp"));
        }

        [Fact]
        public void DamagedNxep_IsReported_AndKept()
        {
            string file = Write("g.txt", "content");
            string nxep = Path.Combine(dir, "g.nxep");
            Run(file, "OK", "pw");
            // All but its last two blocks damaged: the padding still passes, but the archive can't be read.
            byte[] data = File.ReadAllBytes(nxep);
            // Zeroes all but the last 32 bytes.
            Array.Clear(data, 0, data.Length - 32);
            File.WriteAllBytes(nxep, data);

            Run(nxep, "OK", "pw");
            Assert.StartsWith("Decrypting stopped:", boxes[0]);
            Assert.True(File.Exists(nxep));
            Assert.False(File.Exists(nxep + ".tmp"));
        }

        [Fact]
        public void WrongPassword_KeepsTheNxep_AndASecondTryDecrypts()
        {
            string file = Write("c.txt", "content");
            string nxep = Path.Combine(dir, "c.nxep");
            Run(file, "OK", "right");

            Run(nxep, "OK", "wrong", "right");
            // The correct second password brings no further message, so the list holds only one.
            Assert.Equal(new[] { "Incorrect password!" }, boxes);
            Assert.Equal("content", File.ReadAllText(file));
            Assert.False(File.Exists(nxep));
            Assert.False(File.Exists(nxep + ".tmp"));
        }

        [Fact]
        public void EmptyPassword_IsRefused_AndNothingIsWritten()
        {
            string file = Write("d.txt", "content");
            Run(file, "OK", "");
            Assert.Equal(new[] { "Password must be entered!" }, boxes);
            Assert.Equal(new[] { file }, Directory.GetFileSystemEntries(dir));
        }

        [Fact]
        public void Unpacking_OverAnExistingFile_AsksFirst()
        {
            string file = Path.Combine(dir, "e.txt");
            string nxep = Path.Combine(dir, "e.nxep");
            // Leaves e.nxep next to a different e.txt, so unpacking runs into a name that already
            // exists.
            Action pack = () =>
            {
                Write("e.txt", "packed");
                Run(file, "OK", "pw");
                Write("e.txt", "existing");
            };

            pack();
            // Cancel must leave both the existing file and the .nxep untouched.
            Run(nxep, "Cancel", "pw");
            Assert.StartsWith("File \"e.txt\" already exists.", boxes[0]);
            Assert.Equal("existing", File.ReadAllText(file));
            Assert.True(File.Exists(nxep));

            Run(nxep, "No", "pw");
            Assert.Equal("existing", File.ReadAllText(file));

            pack();
            // Yes overwrites the existing file with the packed content.
            Run(nxep, "Yes", "pw");
            Assert.Equal("packed", File.ReadAllText(file));
        }

        [Fact]
        public void NeitherFileNorFolder_EndsAfterThePassword_WritingNothing()
        {
            // The path names nothing, so the folder stays empty.
            Run(Path.Combine(dir, "missing"), "OK", "pw");
            Assert.Empty(Directory.GetFileSystemEntries(dir));
        }

        [Fact]
        public void Exit_EndsTheRun_AndKeepsTheFiles()
        {
            string file = Write("f.txt", "content");
            Run(file, "OK");
            Assert.Equal(new[] { file }, Directory.GetFileSystemEntries(dir));

            // X while a big .nxep is decrypted: the decryption is dropped and the program ends.
            string nxep = Path.Combine(dir, "f.nxep");
            // 16 MiB of zeros makes decryption take long enough for the exit click to land while
            // it runs.
            File.WriteAllBytes(file, new byte[16 << 20]);
            Run(file, "OK", "pw");
            // Set only after the encryption Run, so the click falls on the decryption.
            exitWhileWorking = true;
            Run(nxep, "OK", "pw");
            // Only the .nxep remains: encryption removed f.txt, and the dropped decryption
            // restored nothing.
            Assert.Equal(new[] { nxep }, Directory.GetFileSystemEntries(dir));
        }
    }
}
