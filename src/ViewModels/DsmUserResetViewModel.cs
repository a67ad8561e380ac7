/*
 * Resets the stored users of a locally installed application, chosen by one of two process names.
 * Selecting a process derives config and setup folders under the roaming application data folder.
 * The users XML in config is decrypted, and each User element's technicianID is listed. Reset is
 * enabled only while that list is non-empty. It stops running processes with the selected name,
 * deletes matching XML files from config, appends to a marker file in setup, then reloads the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using ISFS.Core;

namespace ISFSUtilities.ViewModels
{
    public class DsmUserResetViewModel : NotifyPropertyBase
    {
        /// <summary>
        /// Format slots: the application data folder first, then the selected process name.
        /// </summary>
        private const string SynerexDirectory = "{0}\\Synerex Alnolor\\{1}";
        private readonly string _appDataDirectory;
        private readonly string _programFilesDirectory;
        private string _selectedProcess;
        private DelegateCommand _resetUserCommand;

        public DsmUserResetViewModel()
        {
            Processes = new ObservableCollection<string>(new List<string>
                                                             {
                                                                 "DSM", 
                                                                 "DSMFT", 
                                                             });
            Users = new ObservableCollection<string>();
            _appDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            _programFilesDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

            // Set through the property so the user list loads during construction; the setter also
            // creates ResetUserCommand lazily.
            SelectedProcess = "DSM";
        }

        public string SelectedProcess
        {
            get { return _selectedProcess; }
            set
            {
                _selectedProcess = value;
                RaisePropertyChanged(() => SelectedProcess);
                // The list is reloaded before the command is refreshed, because CanResetUser reads
                // Users.Count.
                DisplaySelectedInfo();
                ResetUserCommand.RaiseCanExecuteChanged();
            }
        }

        public ObservableCollection<string> Users { get; set; }

        public ObservableCollection<string> Processes { get; set; }

        private void DisplaySelectedInfo()
        {
            // Cleared first, so a missing folder or file, or any failure below, leaves the list
            // empty.
            Users.Clear();
            try
            {
                var configDirectory = new DirectoryInfo(ConfigDirectoryPath);
                if (configDirectory.Exists)
                {
                    var fileInfo = configDirectory.GetFiles("DSMUsers.xml").FirstOrDefault();
                    if (fileInfo != null && fileInfo.Exists)
                    {
                        var text = string.Empty;
                        using (var fr = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            using (var reader = new StreamReader(fr))
                            {
                                text = reader.ReadToEnd();
                            }
                        }

                        var doc = new XmlDocument();
                        doc.LoadXml(Encryption.Decrypt(text));

                        // Matches User elements at any depth below any Users element and skips
                        // those without a technicianID attribute.
                        var userList = from XmlNode node in doc.SelectNodes("//Users//User")
                                       let attributes = node.Attributes
                                       where attributes != null && attributes["technicianID"] != null
                                       select attributes["technicianID"].Value;

                        foreach (var user in userList)
                        {
                            Users.Add(user);
                        }
                    }

                }

            }
            catch
            {
            }
        }

        private string RootPath
        {
            get { return string.Format(SynerexDirectory, _appDataDirectory, SelectedProcess); }
        }

        private string ConfigDirectoryPath
        {
            get { return Path.Combine(RootPath, "config"); }
        }

        private string SetupDirectoryPath
        {
            get { return Path.Combine(RootPath, "setup"); }
        }

        public DelegateCommand ResetUserCommand
        {
            get { return _resetUserCommand ?? (_resetUserCommand = new DelegateCommand(ResetUser, CanResetUser)); }
        }

        private bool CanResetUser(object obj)
        {
            return Users.Count > 0;
        }

        public void ResetUser(object obj)
        {
            var config = new DirectoryInfo(ConfigDirectoryPath);
            var setup = new DirectoryInfo(SetupDirectoryPath);

            if (config.Exists && setup.Exists)
            {
                // Process names are matched exactly and without extension, so "DSM" does not match
                // "DSMFT". Each match is killed and awaited, so the files deleted below are no
                // longer held by it.
                var processes = System.Diagnostics.Process.GetProcessesByName(SelectedProcess);
                foreach (var process in processes)
                {
                    process.Kill();
                    process.WaitForExit();
                }

                var xmlFiles = config.GetFiles("*.xml");
                foreach (var fileInfo in xmlFiles)
                {
                    var name = fileInfo.Name;
                    // Deletes files whose first two characters are letters and next four are
                    // digits, such as "AB1234.xml", and also the users file in any letter case.
                    if ((char.IsLetter(name, 0) && char.IsLetter(name, 1) && char.IsNumber(name, 2) && char.IsNumber(name, 3) && char.IsNumber(name, 4) && char.IsNumber(name, 5)) || name.Equals("DSMUsers.xml", StringComparison.CurrentCultureIgnoreCase))
                        fileInfo.Delete();
                }

                // The marker is appended to only if it already exists; adding a line changes its
                // contents.
                var dbInstallMarker = setup.GetFiles("dbInstallmarker.txt").FirstOrDefault();
                if (dbInstallMarker != null && dbInstallMarker.Exists)
                {
                    using (var sw = dbInstallMarker.AppendText())
                    {
                        sw.WriteLine("this text is intended to force a database install.");
                    }
                }
                // Reloading after the users file was deleted leaves Users empty, which disables
                // the command.
                DisplaySelectedInfo();
                ResetUserCommand.RaiseCanExecuteChanged();
            }
        }
    }

    
}
