/*
 * Runs a one-shot updater window: after the form loads, a one-second timer fires a single check
 * that removes leftover helper executables, confirms a network and a reachable host, and takes the
 * one other .exe beside this program as the main application. It lists the server folder named
 * after that application over SFTP, then queues files that are missing, differ in size or are
 * newer remotely, plus folders missing locally. It downloads or creates them, then starts the main
 * application unless an error flag was set, and exits. The steps share state through form fields
 * and hidden list boxes that carry names from one step to the next.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using Renci.SshNet;

namespace SFTP
{
    public partial class Start : Form
    {
        #region Variablen
        /// <summary>
        /// Main application's file name without extension; used as the remote folder name and in
        /// the window title.
        /// </summary>
        private String anwendung = "";
        private String ftp_adress = "";
        private String ftp_pfad = "";
        /// <summary>
        /// File name of the main application; stays empty until the folder scan finds one.
        /// </summary>
        private String startprogramm = "";
        /// <summary>
        /// Set by any failure; once true, ende() no longer launches the main application.
        /// </summary>
        private bool fehlers = false;
        string ftp_user = "SFTP_USER";
        string ftp_password = "SFTP_PASSWORD";
        /// <summary>
        /// Startup folder with a trailing backslash; einlesen() resets it for every listed entry
        /// before appending a name.
        /// </summary>
        string DLPfad=Application.StartupPath + @"\";
        /// <summary>
        /// Host pinged before any SFTP work; if it does not answer, nothing is listed or
        /// downloaded.
        /// </summary>
        string pingstr = "www.update-server.example";

        #endregion
        #region Form
        public Start()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Formular_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Start_Load(object sender, EventArgs e)
        {
            // The real work runs from the first timer tick, one second later on the UI thread, so
            // the window can appear before the blocking checks start.
            lblStatus.Text = "Prüfe Internetverbindung..."; lblStatus.Update();
            timer1.Enabled = true;
        }
        /// <summary>
        /// Timer startet die Prüfung
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, EventArgs e)
        {
            prüfen();
        }
        /// <summary>
        /// alles prüfen
        /// </summary>
        private void prüfen()
        {
            #region Prüfungen
            #region alte Programme für die FTP-Funktion löschen
            // The helper executables are deleted before the folder snapshot below, so they are not
            // counted as a second main application.
            if (File.Exists(Application.StartupPath + "/Updater.exe")) // Altes Updater - Programm löschen !!!
            {
                File.Delete(Application.StartupPath + "/Updater.exe");
            }
            if (File.Exists(Application.StartupPath + "/DLUpdater.exe")) // Altes DLUpdater - Programm löschen !!!
            {
                File.Delete(Application.StartupPath + "/DLUpdater.exe");
            }
            if (File.Exists(Application.StartupPath + "/DLFTP.exe")) // Altes DLFTP - Programm löschen !!!
            {
                File.Delete(Application.StartupPath + "/DLFTP.exe");
            }
            #endregion

            #region Dateiname des Programms ermitteln
            string[] dateien = Directory.GetFiles(Application.StartupPath);
            #endregion

            // Stops the timer so the check runs once; everything after this blocks the UI thread
            // until ende() exits.
            timer1.Enabled = false;
            #region prüfen ob Internetverbindung besteht
            // startprogramm is still empty here, so ende() finds no file to start and only exits.
            if (NetworkInterface.GetIsNetworkAvailable() == false) // prüfen ob eine Internetverbindung besteht.
            {
                lblStatus.Text = "Prüfe Internetverbindung..."; lblStatus.Update();
                System.Threading.Thread.Sleep(1000); // Wartezeit von 1 Sekunde
                lblStatus.Text = "Keine Verbindung gefunden..."; lblStatus.Update();
                System.Threading.Thread.Sleep(1000); // Wartezeit von 1 Sekunde
                ende();
                return;
            }

            #endregion
            #region prüfen ob pingstr erreichbar ist
            // PingHost() returns false for any non-success reply or a PingException, which leads
            // to the error branch.
            if (PingHost(pingstr)) // Seite erreichbar
            #endregion
            {
                #region Dateiname des Programms ermitteln (2ter Schritt)
                foreach (string file in dateien)
                {
                    FileInfo f = new FileInfo(file);
                    // Extension and name are compared case-sensitively, so only files ending
                    // exactly in ".exe" other than "SFTP.exe" qualify. Example: a folder holding
                    // SFTP.exe and Tool.exe gives startprogramm "Tool.exe", anwendung "Tool" and
                    // ftp_pfad "/ACCOUNT_FOLDER/Tool/".
                    if (f.Extension == ".exe" && f.Name!="SFTP.exe")
                    {
                        // Both fields are set together, so either being non-empty means a second
                        // qualifying .exe was found.
                        if (startprogramm != "" || ftp_adress != "") // nur ein Programm Eintrag !!!!!
                        {
                            MessageBox.Show("Es ist ein unerwarteter Fehler auftetreten: Mehr als eine Hauptanwendung gefunden !!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            fehlers = true;
                            ende(); return;
                        }
                        startprogramm = f.Name;
                        anwendung = Path.GetFileNameWithoutExtension(f.Name);
                        ftp_adress = "ftp.update-server.example";
                        ftp_pfad = "/ACCOUNT_FOLDER/" + anwendung + "/"; // für Windows läuft das noch so, da der Server/der FTP Programm ursprünglich mit Unix Darstellung gewählt wurde.
                    }
                }
                // No qualifying .exe was found; the error flag keeps ende() from launching
                // anything.
                if (startprogramm == "" || ftp_adress == "") // Die Programmdatei wurde nicht gefunden !!!!!
                {
                    MessageBox.Show("Es ist ein unerwarteter Fehler auftetreten: Hauptanwendung nicht gefunden !!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    fehlers = true;
                    ende(); return;
                }
                #endregion Dateiname des Programms ermitteln (2ter Schritt)

                // With anwendung "Tool" the title becomes "SFTP  Tool - Downloader".
                this.Text = this.Text + "  " + anwendung + " - Downloader";
                lblStatus.Text = "Lese Daten..."; lblStatus.Update();
                System.Threading.Thread.Sleep(1000); // Wartezeit von 1 Sekunde
                einlesen();
            }
            else // Seite ist nicht erreichbar
            {
                MessageBox.Show("Es ist ein unerwarteter Fehler auftetreten: Seite nicht erreichbar !!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                fehlers = true;
                ende(); return;
            }
            #endregion Prüfungen
        }
        /// <summary>
        /// SFTP - Liste einlesen
        /// </summary>
        private void einlesen()
        {
            int port = 22;

            try
            {
                // The connection is used only for listing and is closed before the entries are
                // compared; the downloads open a new connection.
                using (var sftp = new SftpClient(ftp_adress, port, ftp_user, ftp_password)) // Anlegen der Verbindung
                {
                    sftp.Connect();
                    list = sftp.ListDirectory(ftp_pfad); // füllt list.

                    sftp.Disconnect();
                }
            #region SFTP-Liste untersuchen
            #region download SFTP
                foreach (var entry in list)
                {
                    DLPfad = Application.StartupPath + @"\";
                    // Files whose names start with a dot are not compared; their name, size and
                    // remote time go into the hidden lists listBox1 to listBox3.
                    if (!entry.Name.StartsWith(".") && !entry.IsDirectory)
                    {
                        listBox1.Items.Add(entry.Name);
                        listBox3.Items.Add(entry.Length);
                        DateTime lwt=entry.LastWriteTime;
                        listBox2.Items.Add(lwt);
                        DLPfad += entry.Name;
                        FileInfo f = new FileInfo(DLPfad);
                        // i is greater than zero when the remote write time is later than the
                        // local one.
                        int i=DateTime.Compare(lwt, f.LastWriteTime);
                        // FileInfo.Length throws for a missing file, so the size is read only
                        // after File.Exists succeeds. A missing file is always queued. Example:
                        // both files are 2048 bytes, but the remote one is newer, so i > 0 and it
                        // is queued.
                        if (File.Exists(DLPfad) == true)
                        {
                            if ((f.Length != entry.Length)||i>0) // nicht gleich oder SFTP ist neuer.
                            {
                                listBox4.Items.Add(entry.Name);
                                listBox4.Update();
                            }
                        }
                        else
                        {
                            listBox4.Items.Add(entry.Name);
                            listBox4.Update();
                        }
                    }
                    else if (entry.Name != "." && entry.Name != ".." && !Directory.Exists(DLPfad + "Daten" + @"\" + entry.Name))
                    {
                        listBox5.Items.Add(entry.Name);
                        listBox5.Update();
                    }
                }
                #endregion download SFTP
                #region keine oder Download
                // With nothing queued, ende() starts the main application unchanged.
                if (listBox4.Items.Count == 0 && listBox5.Items.Count==0) // keine Aktion nötig. Programm wird beendet !!!!
                {
                    lblStatus.Text = "Keine Aktion nötig..."; lblStatus.Update();
                    System.Threading.Thread.Sleep(1000); // Wartezeit von 1 Sekunde
                    ende();
                    return;
                }
                else // download SFTP
                {
                    lblStatus.Text = "Aktualisierung läuft..."; lblStatus.Update();
                    System.Threading.Thread.Sleep(1000); // Wartezeit von 1 Sekunde
                    download();
                    return;
                }
                #endregion keine Aktion nötig oder download SFTP
            }
            #endregion SFTP-Liste untersuchen
            catch (Exception x)
            {
                // Any exception from connecting, listing or reading local file data ends here; the
                // flag stops ende() from launching.
                MessageBox.Show("Es ist ein unerwarteter Fehler auftetreten:\n\n" + x + ".\n\nDie Dateiliste konnte nicht geladen werden.");
                fehlers = true;
                ende();     // Programm wird beendet !!!!
                return;
            }
        }
        /// <summary>
        /// Datei downloaden
        /// </summary> 
        private void download()
        {
            // download für Pfade
            String PfadName = "";
            DirectoryInfo dirf = null;
            // Datei- bzw. Ordnerdownload
            #region Dateien herunterladen
            if (listBox4.Items.Count > 0)
            {
                try
                {
                    // FileInfo on a path ending in a backslash yields the startup folder itself as
                    // DirectoryName, so dirf is the folder the files are saved to.
                    PfadName = Application.StartupPath + @"\";
                    FileInfo fi = new FileInfo(PfadName);
                    dirf = new DirectoryInfo(fi.DirectoryName);       // Pfad für download der Datei/en
                    if (!dirf.Exists)  // falls im lokalen Ordner kein Verzeichniss vorhanden ist, wird es angelegt.
                    {
                        dirf.Create();
                    }
                    int port = 22;

                    // A second connection for the downloads; it is disconnected and disposed
                    // manually after the loop.
                    var sftp = new SftpClient(ftp_adress, port, ftp_user, ftp_password); // Anlegen der Verbindung
                    // start download -----

                    sftp.Connect();
                    // An exception stops the remaining downloads. Files already written stay in
                    // place, and the disconnect below still runs.
                    try
                    {
                        for (Int32 i = 0; i < listBox4.Items.Count; i++)
                        {

                            #region start download

                            String DLProgrammname = "";
                            lblStatus.Text = "Datei " + listBox4.Items[i].ToString() + " im Download..."; lblStatus.Update();
                            // The running SFTP.exe cannot be overwritten while it runs, so its new
                            // copy is saved as "DLSFTP.exe".
                            if (listBox4.Items[i].ToString() == "SFTP.exe")
                            {
                                DLProgrammname = "DL"; // über Umbenennung in SFTP wird beim akutellen offenen Programm die Datei SFTP.exe überschrieben.
                            }
                            // Example: the startup folder, a backslash, then "Tool.exe", or
                            // "DLSFTP.exe" for the updater itself.
                            string pfad = PfadName+ DLProgrammname + listBox4.Items[i].ToString(); // wie wird gespeichert

                            // File.Create truncates an existing local file, so the download
                            // replaces its contents.
                            using (Stream fileStream = File.Create(pfad))
                            {
                                sftp.DownloadFile(ftp_pfad + listBox4.Items[i].ToString(), fileStream);
                            }
                            System.Threading.Thread.Sleep(1000); // Wartezeit von 1 Sekunde
                            #endregion

                        }
                    }
                    catch (Exception x)
                    {
                        MessageBox.Show("Es ist ein unerwarteter Fehler auftetreten:\n\n \"" + x + ".\"\n\nDie Dateiwurde nicht erfolgreich heruntergeladen.");
                        fehlers = true;
                    }
                    sftp.Disconnect();
                    sftp.Dispose();
                    // ende_ download 


                }
                catch (Exception ex)
                {
                    // Catches failures outside the download loop, such as creating the folder or
                    // connecting.
                    MessageBox.Show(ex.Message);
                    fehlers = true;
                }
            }
            #endregion Dateien downloaden
            // Runs even when file downloads failed. CreateDirectory also creates the Daten folder
            // if it is missing.
            if (listBox5.Items.Count > 0)
            { // um Berechtigungsprobleme zu umgehen, wird der Pfad Data bei lokalem Fehlen eingebettet
                for (int i = 0; i < listBox5.Items.Count; i++) // anlegen der Ordner.
                {
                    lblStatus.Text = "Ordner " + listBox5.Items[i].ToString() + " wird angelegt"; lblStatus.Update();
                    System.Threading.Thread.Sleep(2000); // Wartezeit von 2 Sekunden
                    PfadName= Application.StartupPath + @"\" + "Daten" + @"\" + listBox5.Items[i].ToString();
                    if (!Directory.Exists(PfadName))
                    {
                        System.IO.Directory.CreateDirectory(PfadName);
                    }
                }
            }

            // Reached on success and after errors; ende() then checks the flag before starting the
            // main application.
            lblStatus.Text = "Alles erledigt... "; lblStatus.Update();
            System.Threading.Thread.Sleep(2000); // Wartezeit von 2 Sekunden

            ende();     // Programm wird beendet !!!!
        }
        /// <summary>
        /// ping an eine IP
        /// </summary>
        /// <param name="nameOrAddress"></param>
        /// <returns></returns>
        public static bool PingHost(string nameOrAddress)
        {
            bool pingable = false;
            Ping pinger = null;

            try
            {
                pinger = new Ping();
                // Uses the default timeout. Only PingException is caught below, so other
                // exceptions reach the caller.
                PingReply reply = pinger.Send(nameOrAddress);
                // Timeouts, unreachable hosts and other non-success statuses all yield false.
                pingable = reply.Status == IPStatus.Success;
            }
            catch (PingException)
            {
                // Discard PingExceptions and return false;
            }
            finally
            {
                if (pinger != null)
                {
                    pinger.Dispose();
                }
            }

            return pingable;
        }
        /// <summary>
        /// prüfen, ob das Programm vorhanden ist, dann mit neuer Datei starten
        /// ansonsten die alte Version starten.
        /// </summary>
        private void ende()
        {
            // The main application is started only if its file exists and no step set the error
            // flag. An empty startprogramm points at the folder itself, which File.Exists does not
            // report as a file.
            if (File.Exists(System.Windows.Forms.Application.StartupPath + @"\" + startprogramm) && fehlers != true)
            {
                lblStatus.Text = "Starte " + startprogramm + "..."; lblStatus.Update();
                System.Threading.Thread.Sleep(2000); // Wartezeit von 2 Sekunden
                // Process.Start does not wait for the application, so this window closes while it
                // runs.
                System.Diagnostics.Process.Start(System.Windows.Forms.Application.StartupPath + @"\" + startprogramm);
            }
            lblStatus.Text = "Programm wird beendet..."; lblStatus.Update();
            System.Threading.Thread.Sleep(2000); // Wartezeit von 2 Sekunden
            // Exit closes the form only after the current handler returns, which is why every
            // caller returns right after calling ende().
            System.Windows.Forms.Application.Exit();
        }

        #endregion
    }
}
