/*
 * Shows a borderless, semi-transparent window that asks for a password and then either packs a
 * file or folder into an encrypted archive or restores one. Once the password is accepted, a
 * worker thread runs NXProcess. A path ending in .nxep is decrypted with Rijndael into a .tmp file
 * and then unzipped beside it. Any other file or folder is zipped without compression straight
 * into a CryptoStream that writes a new .nxep, and the source is deleted on success. Progress
 * events from the zip library and the decrypt loop update two progress bars through
 * Invoke-marshalled setters that share counters such as _nFilesCompleted, _entriesToZip and
 * _maxFactor. Closing or exiting during work sets _saveCanceled, which the progress handlers pass
 * on to the library as a cancel.
 */
using System;
using System.Windows.Forms;
using Ionic.Zip;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Threading;

namespace NXFreeZIPArchiver
{
    public partial class fMain : Form
    {
        #region Declaration
        /// <summary>
        /// Path given to the constructor; it may name a file or a directory, and which one exists
        /// decides the whole flow in NXProcess.
        /// </summary>
        protected string FileName = "";
        /// <summary>
        /// False while the worker runs; closing the form then only requests cancellation instead of
        /// closing.
        /// </summary>
        protected bool CanClose = true;
        /// <summary>
        /// Set from the text box in btnOK_Click just before the worker starts, so it is non-empty
        /// whenever key material is derived from it.
        /// </summary>
        protected string Password = "";
        private const int RectangleCornerRadius = 8;
        private const int HeaderHeight = 30;

        private const uint WM_SYSCOMMAND = 0x112;
        /// <summary>
        /// Posted with WM_SYSCOMMAND in AnyControl_MouseDown so the borderless form, which has no
        /// caption bar, can still be dragged.
        /// </summary>
        private const uint DOMOVE = 0xF012;//61458
        private const uint DOSIZE = 0xF008;//61448

        [DllImport("user32", EntryPoint = "PostMessage",
        CharSet = CharSet.Auto)]
        internal static extern bool PostMessage(IntPtr hWnd, uint Msg,
            uint WParam, uint LParam);

        [DllImport("user32", EntryPoint = "ReleaseCapture",
        CharSet = CharSet.Auto)]
        internal static extern bool ReleaseCapture();

        #region Brushes, figures
        /// <summary>
        /// The brushes and outlines are built once from the form size in PrepareBrushesAndFigures
        /// and reused by every Paint.
        /// </summary>
        protected LinearGradientBrush HEBrush;
        protected LinearGradientBrush BGBrush;
        protected GraphicsPath figHeader;
        protected GraphicsPath figBody;
        protected Font TitleFont;
        #endregion
        protected Thread cuThread;
        /// <summary>
        /// Becomes true when processing starts; IncorrectPassword sets it back to false to return
        /// to the prompt, and butExit exits the application only while it is false.
        /// </summary>
        protected bool isStarted;
        #endregion

        #region Constructors
        public fMain(string aFileName)
        {
            FileName = aFileName;
            InitializeComponent();
            // Must follow InitializeComponent, because the figures read this.Size, which
            // ApplyResources sets there.
            PrepareBrushesAndFigures();
            this.AllowTransparency = true;
            this.Opacity = 0.9;
            // The magenta background matches the transparency key, so only the painted rounded
            // header and body stay visible, giving the window its rounded corners.
            this.BackColor = Color.Magenta;
            this.TransparencyKey = Color.Magenta;
            // Starts in password mode, with the progress controls hidden and the prompt focused.
            switchMode(false);
        }
        private void PrepareBrushesAndFigures()
        {
            HEBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, HeaderHeight), Color.FromArgb(192, 96, 96), Color.FromArgb(128, 64, 64));
            BGBrush = new LinearGradientBrush(new Point(0, HeaderHeight), new Point(0, this.Size.Height), Color.FromArgb(96, 48, 48), Color.FromArgb(24, 12, 12));

            int rcr = RectangleCornerRadius;
            int rcd = rcr * 2;

            int w = this.Size.Width;
            int h = this.Size.Height;
            figHeader = new GraphicsPath();
            // The header outline runs up the left edge from y = 30, arcs into the top edge,
            // crosses it, arcs down the right corner and returns to y = 30. The body path mirrors
            // this for the bottom corners, so the two shapes meet at HeaderHeight. With radius 8,
            // each arc sits in a 16 by 16 box at its corner.
            figHeader.AddLine(0, HeaderHeight, 0, rcr);
            figHeader.AddArc(0, 0, rcd, rcd, 180, 90);
            figHeader.AddLine(rcr, 0, w - rcr, 0);
            figHeader.AddArc(w - rcd, 0, rcd, rcd, 270, 90);
            figHeader.AddLine(w, rcr, w, HeaderHeight);

            figBody = new GraphicsPath();
            figBody.AddLine(0, HeaderHeight, 0, h - rcr);
            figBody.AddArc(0, h - rcd, rcd, rcd, 90, 90);
            figBody.AddLine(rcr, h, w - rcr, h);
            figBody.AddArc(w - rcd, h - rcd, rcd, rcd, 0, 90);
            figBody.AddLine(w, h - rcr, w, HeaderHeight);

            TitleFont = new Font("Verdana", 12);
        }
        /// <summary>
        /// Switches between the password prompt (false) and the progress view (true); lblType stays
        /// visible in both and shows the current phase.
        /// </summary>
        private void switchMode(bool isProcess)
        {
            lblStatus.Visible = isProcess;
            lblFile.Visible = isProcess;
            lblTotal.Visible = isProcess;
            currPB.Visible = isProcess;
            totalPB.Visible = isProcess;
            txtPassword.Visible = !isProcess;
            btnOK.Visible = !isProcess;
            if (!isProcess)
            {
                SetLblType("ENTER PASSWORD:");
                txtPassword.Focus();
            }
        }

        #endregion

        #region Events
        protected bool _saveCanceled = false;
        protected int _nFilesCompleted = 0;
        protected int _entriesToZip = 0;
        protected int _maxFactor = 0;
        protected bool _overwriteAsked;
        protected bool _overwrite;
        #endregion

        #region Event handlers

        /// <summary>
        /// Wired to the form and most labels and bars: releasing mouse capture and then posting the
        /// system move command lets the user drag the window from any of them.
        /// </summary>
        private void AnyControl_MouseDown(object sender, MouseEventArgs e)
        {
            ReleaseCapture();
            PostMessage(this.Handle, WM_SYSCOMMAND, DOMOVE, 0);
        }
        private void fMain_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.FillPath(HEBrush, figHeader);
            g.FillPath(BGBrush, figBody);

            // The title is drawn twice, one pixel apart, silver behind white, which gives a slight
            // shadow.
            g.DrawString("TELLETRA Free Encrypter", TitleFont, Brushes.Silver, new Point(10, 6));
            g.DrawString("TELLETRA Free Encrypter", TitleFont, Brushes.White, new Point(9, 6));
        }

        /// <summary>
        /// During work, the first close attempt is cancelled and only sets _saveCanceled, which the
        /// progress handlers pass to the zip library; CanClose is reset to true so a second attempt
        /// closes the form.
        /// </summary>
        private void fMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!CanClose)
            {
                e.Cancel = true;
                _saveCanceled = true;
                CanClose = true;
            }
        }

        /// <summary>
        /// Sets the same cancellation flag as closing. While work is running the application is not
        /// exited here, because NXProcess exits itself when the worker finishes.
        /// </summary>
        private void butExit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!CanClose)
            {
                _saveCanceled = true;
                CanClose = true;
            }
            if (!isStarted)
                Application.Exit();
        }

        /// <summary>
        /// Fills the requested length by repeating the UTF-16 little-endian bytes of data,
        /// truncating if data is longer. For "ab" (bytes 61 00 62 00) and length 16, those four
        /// bytes repeat four times. data must be non-empty or the modulo divides by zero;
        /// btnOK_Click keeps empty passwords out.
        /// </summary>
        protected byte[] GetRoundBytes(string data, int length)
        {
            byte[] byteData = Encoding.Unicode.GetBytes(data);
            int dLen = byteData.Length;
            byte[] result = new byte[length];
            Array.Clear(result, 0, length);
            for (int i = 0; i < length; i++)
            {
                result[i] = byteData[i % dLen];
            }
            return result;
        }
        /// <summary>
        /// Entry point of the worker thread. It chooses decrypt-then-unpack for .nxep files and
        /// compress-then-encrypt for anything else, then exits the application unless the password
        /// turned out to be wrong.
        /// </summary>
        private void NXProcess()
        {
            // Директория?
            bool isDir = Directory.Exists(FileName);
            // Файл?
            bool isFile = File.Exists(FileName);
            // Можно закрыть форму?
            bool canCloseForm = true;

            // Ни то, ни другое? Выходим.
            if ((!isDir)&&(!isFile))
            {
                Application.Exit();
                return;
            }

            // Расширение .nxep?
            bool isNXEP = false;
            if (isFile)
            {
                string ext = Path.GetExtension(FileName);
                // Lower-casing lets ".NXEP" select decryption too.
                ext = ext.ToLower();
                if (ext == ".nxep")
                    isNXEP = true;
            }

            // From here until processing ends, closing is blocked and turned into a cancel
            // request.
            CanClose = false;
            isStarted = true;
            if (isNXEP) // Расшифровка вначале, затем распаковка
            {
                // Дешифровка.
                NXDecrypt();

                // Если не дешифровали из-за неверного пароля
                if (_saveCanceled && !isStarted)
                    canCloseForm = false;

                // Если дешифровали, то распаковка
                if (!_saveCanceled)
                    NXDecompress();

                // Удаляем временный файл .tmp
                if (File.Exists(FileName + ".tmp"))
                    File.Delete(FileName + ".tmp");
            }
            else // Сжатие в самом начале - до шифрования и записи в файл.
            {
                NXCompress();
            }
            CanClose = true;

            // Выход из программы
            if (canCloseForm)
                Application.Exit();
        }
        #endregion

        #region Progress: NXDecompress, NXCompress

        /// <summary>
        /// The Save* delegates share one pattern: when called from the worker, the setter
        /// re-invokes itself on the control's UI thread, and otherwise it updates the control
        /// directly.
        /// </summary>
        public delegate void SaveSetLblType(string value);
        public void SetLblType(string value)
        {
            if (lblType.InvokeRequired)
                lblType.Invoke(new SaveSetLblType(SetLblType), new object[] { value });
            else
                lblType.Text = value;
        }

        /// <summary>
        /// Zips the source into a CryptoStream over a new .nxep file, so the archive is encrypted
        /// as it is written and no plain zip is written to disk. The source is deleted only if
        /// saving finished without cancellation.
        /// </summary>
        private void NXCompress()
        {
            SetLblType("ENCRYPTING...");
            
            // Директория
            bool isDir = Directory.Exists(FileName);
            string dir = "";
            string dirName = "";
            if (isDir)
            {
                dir = FileName;
                // dirName becomes the folder name inside the archive, so unpacking recreates the
                // folder.
                dirName = Path.GetFileName(FileName);
            }
            else
                dir = Path.GetDirectoryName(FileName) + @"\" + Path.GetFileNameWithoutExtension(FileName);
            // Проверяем дубликат и формируем нужное имя 
            int index = 0;
            // For a file, the extension is dropped: "C:\a\doc.txt" gives "C:\a\doc.nxep", and the
            // original name survives as the zip entry name.
            string nFileName = dir + ".nxep";
            // Finds a free name: if "C:\a\doc.nxep" exists, it tries "C:\a\doc [1].nxep", then
            // "[2]", and so on.
            while (File.Exists(nFileName))
            {
                index++;
                nFileName = dir + (index > 0 ? " [" + index.ToString() + "]" : "") + ".nxep";
            }

            FileStream fsEncrypt = null;
            try
            {
                Rijndael rijAlg = new RijndaelManaged();

                // Key and IV both come from the password through GetRoundBytes; RijndaelManaged
                // defaults to a 256-bit key and a 128-bit block, giving 32 and 16 bytes. NXDecrypt
                // derives them the same way, and the two must stay in step.
                rijAlg.Key = GetRoundBytes(Password, rijAlg.KeySize / 8);
                rijAlg.IV = GetRoundBytes(Password, rijAlg.BlockSize / 8);

                ICryptoTransform encryptor = rijAlg.CreateEncryptor();

                fsEncrypt = new FileStream(nFileName, FileMode.Create);

                CryptoStream csEncrypt = new CryptoStream(fsEncrypt, encryptor, CryptoStreamMode.Write);

                // Архивирование
                ZipFile file = new ZipFile();
                file.SaveProgress += new EventHandler<SaveProgressEventArgs>(NXOnCompressing);
                //set the code page 866 - cyrillic (ms-dos) - if needed.
                file.ProvisionalAlternateEncoding = Encoding.GetEncoding(866);
                file.Comment = "Compressed by TELLETRA Free Simple ZIP Archiver (http://www.vendor.example/)";

                //zero compression level - good for rar archives
                file.CompressionLevel = Ionic.Zlib.CompressionLevel.None;

                // AddFile with an empty directory path puts the file at the archive root.
                if (isDir)
                    file.AddDirectory(FileName, dirName);
                else
                    file.AddFile(FileName, "");

                _saveCanceled = false;
                _nFilesCompleted = 0;
                // The entry count is the denominator of the overall percentage in SetLblStatus.
                _entriesToZip = file.EntryFileNames.Count;
                file.Save(csEncrypt);
                file.Dispose();
                // The CryptoStream is closed before the file stream so the final padded block is
                // flushed into the file.
                csEncrypt.Close();
                fsEncrypt.Close();
                if (!_saveCanceled)
                {
                    if (isDir)
                        Directory.Delete(FileName, true);
                    else
                        File.Delete(FileName);
                }
            }
            catch (Exception aEx)
            {
                // Недописанный файл .nxep удаляем
                if ((fsEncrypt != null) && fsEncrypt.CanWrite)
                {
                    // CanWrite is true only while the file stream is still open, meaning the
                    // failure came before the normal close, so the partial output is removed.
                    fsEncrypt.Close();
                    File.Delete(nFileName);
                }
                MessageBox.Show("Encrypting stopped:\r\n" + aEx.Message, "TELLETRA Free Encrypter", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Decrypts the whole .nxep into FileName + ".tmp" in 32 KB chunks and drives currPB by
        /// bytes read. A CryptographicException, which is how a wrong key usually shows up when the
        /// final padding fails, sends the user back to the password prompt.
        /// </summary>
        private void NXDecrypt()
        {
            SetLblType("DECRYPTING...");
            try
            {
                FileInfo fi = new FileInfo(FileName);
                long fileSize = fi.Length;
                int baseFactor = 0;
                // Progress bars take int values, so sizes above Int32.MaxValue are halved until
                // they fit, and positions are later shifted by the same count. A
                // 5,368,709,120-byte file needs two halvings: baseFactor is 2 and Maximum is
                // 1,342,177,280.
                while (fileSize > Int32.MaxValue)
                {
                    fileSize >>= 1;
                    baseFactor++;
                }
                int totalCount = (int)fileSize;
                SetCurrPBMax(totalCount);

                _saveCanceled = false;
                _nFilesCompleted = 0;
                // A single entry makes SetLblStatus map currPB directly onto the total bar.
                _entriesToZip = 1;

                FileStream fsEncrypt = new FileStream(FileName, FileMode.Open);
                FileStream fsOut = new FileStream(FileName + ".tmp", FileMode.Create);

                Rijndael rijAlg = new RijndaelManaged();

                rijAlg.Key = GetRoundBytes(Password, rijAlg.KeySize / 8);
                rijAlg.IV = GetRoundBytes(Password, rijAlg.BlockSize / 8);

                ICryptoTransform decryptor = rijAlg.CreateDecryptor();

                CryptoStream csDecrypt = new CryptoStream(fsEncrypt, decryptor, CryptoStreamMode.Read);
                try
                {
                    bool stopReading = false;
                    long curPos = 0;
                    int curValue = 0;
                    byte[] byteDataRead = new byte[32768];

                    while (!stopReading)
                    {
                        int dataRead = csDecrypt.Read(byteDataRead, 0, byteDataRead.Length);
                        fsOut.Write(byteDataRead, 0, dataRead);

                        curPos += dataRead;
                        curValue = (int)(curPos >> baseFactor);
                        // Keeps the value within Maximum, which ProgressBar.Value requires.
                        if (curValue > totalCount) curValue = totalCount;
                        SetCurrPB(curValue);

                        // Условие выхода из цикла
                        if (dataRead < byteDataRead.Length)
                        {
                            // A short read ends the loop and is taken as the end of the stream.
                            stopReading = true;
                        }
                    }
                }
                finally
                {
                    fsOut.Close();
                    fsEncrypt.Close();
                    csDecrypt.Close();
                }
            }
            catch (CryptographicException)
            {
                // Here NXProcess does not exit. IncorrectPassword clears isStarted, and NXProcess
                // then sees _saveCanceled with isStarted false and keeps the form open for another
                // try.
                _saveCanceled = true;
                CanClose = true;
                IncorrectPassword();
            }
            catch (Exception aEx)
            {
                // Other errors also mark the run as cancelled, so NXProcess skips unpacking,
                // deletes the .tmp and exits.
                _saveCanceled = true;
                MessageBox.Show("Decrypting stopped:\r\n" + aEx.Message, "TELLETRA Free Encrypter", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private delegate void SaveIncorrectPassword();
        /// <summary>
        /// Runs on the UI thread. It clears the password and returns to prompt mode, so the next OK
        /// starts a fresh worker thread.
        /// </summary>
        private void IncorrectPassword()
        {
            if (txtPassword.InvokeRequired)
            {
                txtPassword.Invoke(new SaveIncorrectPassword(IncorrectPassword), new object[] { });
                return;
            }
            isStarted = false;
            txtPassword.Text = "";
            switchMode(false);
            MessageBox.Show("Incorrect password!", "TELLETRA Free Encrypter", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        /// <summary>
        /// Reads the decrypted .tmp as a zip with code page 866 names, matching the packing side,
        /// and extracts into the folder holding the .nxep. Existing files raise the overwrite
        /// progress event instead of failing. The .nxep is deleted only after an uncancelled
        /// extraction.
        /// </summary>
        private void NXDecompress()
        {
            SetLblType("UNPACKING...");
            ZipFile ZIPFile = null;
            try
            {
                ZIPFile = ZipFile.Read(FileName + ".tmp", new ReadOptions { Encoding = Encoding.GetEncoding(866) });
                ZIPFile.ExtractProgress += new EventHandler<ExtractProgressEventArgs>(NXOnExtract);
                _entriesToZip = ZIPFile.Entries.Count;
                _saveCanceled = false;
                _nFilesCompleted = 0;
                ZIPFile.ExtractAll(Path.GetDirectoryName(FileName + ".tmp"), ExtractExistingFileAction.InvokeExtractProgressEvent);
                ZIPFile.Dispose();
                if (!_saveCanceled && File.Exists(FileName))
                    File.Delete(FileName);
            }
            catch (ZipException aEx)
            {
                if (ZIPFile != null)
                    ZIPFile.Dispose();
                MessageBox.Show("Decrypting stopped:\r\n" + aEx.Message, "TELLETRA Free Encrypter", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private delegate void SaveSetCurrPBMax(int value);
        private void SetCurrPBMax(int value)
        {
            if (currPB.InvokeRequired)
                currPB.Invoke(new SaveSetCurrPBMax(SetCurrPBMax), new object[] { value });
            else
            {
                // Negative values become 0 before being applied to the bar.
                if (value < 0) value = 0;
                currPB.Maximum = value;
            }
        }
        private delegate void SaveSetCurrPB(int value);
        private void SetCurrPB(int value)
        {
            if (currPB.InvokeRequired)
                currPB.Invoke(new SaveSetCurrPB(SetCurrPB), new object[] { value });
            else
            {
                if (value < 0) value = 0;
                currPB.Value = value;
                SetLblStatus();
            }
        }
        /// <summary>
        /// The overall percentage is finished entries over total, plus the current entry's share.
        /// With 3 entries, 1 done and currPB half full: 1/3 + 1/3 × 0.5 = 0.5, shown as 50%.
        /// Callers reach it on the UI thread through marshalled code.
        /// </summary>
        public void SetLblStatus()
        {
            double doneFilePart = (double)_nFilesCompleted / _entriesToZip;
            double doneCurFilePart = (double)currPB.Value / currPB.Maximum;
            // A full current bar counts as zero, because that entry is counted through
            // _nFilesCompleted once its after-entry event arrives; this avoids counting it twice.
            if (doneCurFilePart >= 1)
                doneCurFilePart = 0;
            double currFilePart = 1.0d / _entriesToZip * doneCurFilePart;
            double totalPart = doneFilePart + currFilePart;
            if (totalPart >= 1) totalPart = 1d;
            int totalVal = (int)Math.Round(totalPart * 100);
            totalPB.Value = totalVal;
            lblStatus.Text = totalVal.ToString() + "%";
            // The balloon text repeats the phase and percentage for when the window is hidden to
            // the tray.
            TrayIcon.BalloonTipText = lblType.Text + " " + lblStatus.Text;
        }

        private delegate void SaveNXOnCompressing(object sender, SaveProgressEventArgs e);
        private void NXOnCompressing(object sender, SaveProgressEventArgs e)
        {
            if (totalPB.InvokeRequired)
                totalPB.Invoke(new SaveNXOnCompressing(NXOnCompressing), new object[] { sender, e });
            else
            {
                switch (e.EventType)
                {
                    // Setting currPB.Maximum to 1 marks the next entry as not yet sized; that
                    // entry's first bytes event replaces it with the real, scaled size.
                    case (ZipProgressEventType.Saving_AfterWriteEntry):
                        _nFilesCompleted++;
                        currPB.Maximum = 1;
                        SetLblStatus();
                        break;
                    case (ZipProgressEventType.Saving_EntryBytesRead):
                        if (currPB.Maximum == 1)
                        {
                            long t = e.TotalBytesToTransfer;
                            _maxFactor = 0;
                            // Uses the same halving as NXDecrypt; _maxFactor is kept for the later
                            // byte events of the same entry.
                            while (t > Int32.MaxValue)
                            {
                                t >>= 1;
                                _maxFactor++;
                            }
                            currPB.Maximum = (int)t;
                        }
                        int v = (int)(e.BytesTransferred >> _maxFactor);
                        SetCurrPB(v > currPB.Maximum ? currPB.Maximum : v);
                        break;
                    case (ZipProgressEventType.Saving_Completed):
                        totalPB.Value = totalPB.Maximum;
                        SetCurrPB(currPB.Maximum);
                        break;
                }
            }
            // Checked on every event, so a cancel from the exit link or window close takes effect
            // at the next progress event.
            if (_saveCanceled)
                e.Cancel = true;
        }

        private delegate void SaveNXOnExtract(object sender, ExtractProgressEventArgs e);
        private void NXOnExtract(object sender, ExtractProgressEventArgs e)
        {
            if (totalPB.InvokeRequired)
                totalPB.Invoke(new SaveNXOnExtract(NXOnExtract), new object[] { sender, e });
            else
            {
                switch (e.EventType)
                {
                    case (ZipProgressEventType.Extracting_ExtractEntryWouldOverwrite):
                        // Asked only once per run, and the Yes or No answer then applies to every
                        // later conflicting entry; Cancel stops extraction.
                        if (!_overwriteAsked)
                        {
                            DialogResult rs = MessageBox.Show("File \"" + e.CurrentEntry.FileName + "\" already exists.\r\nDo you want to overwrite this and other existing files?", "TELLETRA Free Encrypter", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                            _overwriteAsked = true;
                            _overwrite = rs == DialogResult.Yes;
                            if (rs == DialogResult.Cancel)
                                _saveCanceled = true;
                        }
                        e.CurrentEntry.ExtractExistingFile = _overwrite ? ExtractExistingFileAction.OverwriteSilently : ExtractExistingFileAction.DoNotOverwrite;
                        break;
                    case (ZipProgressEventType.Extracting_BeforeExtractEntry):
                        // Resets the size marker before each entry so the bytes-written branch
                        // below recomputes Maximum and _maxFactor.
                        currPB.Maximum = 1;
                        SetCurrPB(0);
                        break;
                    case (ZipProgressEventType.Extracting_AfterExtractEntry):
                        _nFilesCompleted++;
                        SetLblStatus();
                        break;
                    case (ZipProgressEventType.Extracting_EntryBytesWritten):
                        if (currPB.Maximum == 1)
                        {
                            long t = e.TotalBytesToTransfer;
                            _maxFactor = 0;
                            while (t > Int32.MaxValue)
                            {
                                t >>= 1;
                                _maxFactor++;
                            }
                            currPB.Maximum = (int)t;
                        }
                        int v = (int)(e.BytesTransferred >> _maxFactor);
                        SetCurrPB(v > currPB.Maximum ? currPB.Maximum : v);
                        break;
                    case (ZipProgressEventType.Extracting_AfterExtractAll):
                        totalPB.Value = totalPB.Maximum;
                        SetCurrPB(currPB.Maximum);
                        break;
                }
            }
            if (_saveCanceled)
                e.Cancel = true;
        }
        #endregion

        private void btnMinimize_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Hides the window to the tray and shows a balloon with the current phase and
            // percentage.
            Hide();
            TrayIcon.ShowBalloonTip(3000);
        }

        private void TrayIcon_MouseClick(object sender, MouseEventArgs e)
        {
            // A right click shows the progress balloon; a left click restores the window.
            if (e.Button == MouseButtons.Right)
                TrayIcon.ShowBalloonTip(3000);
            else if (e.Button == MouseButtons.Left)
                Show();
        }

        private void TrayIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            Show();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // An empty password is rejected. Otherwise the UI switches to the progress view and
            // the worker thread starts, so key derivation always gets a non-empty password.
            if (txtPassword.Text.Length > 0)
            {
                Password = txtPassword.Text;
                switchMode(true);
                cuThread = new Thread(new ThreadStart(NXProcess));
                cuThread.Start();
            }
            else
            {
                MessageBox.Show("Password must be entered!", "TELLETRA Free Encrypter", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter acts like OK and Escape like the exit link; those handlers receive null
            // arguments, which they do not read.
            switch (e.KeyCode) {
            case System.Windows.Forms.Keys.Return:
                btnOK_Click(sender, null);
                break;
            case System.Windows.Forms.Keys.Escape:
                butExit_LinkClicked(sender, null);
                break;
            }
        }
    }
}
