/*
 * Keeps one file's text in two linked forms, encrypted and decrypted, so a view can show and edit
 * them side by side. Setting FilePath reads the file and passes its text through Encrypted, which
 * derives Decrypted with the subclass's Decrypt. Setting Decrypted derives Encrypted with Encrypt.
 * Each setter writes the other backing field directly, so the two setters never call each other.
 * Subclasses supply only the two transforms. The save commands write either form to SaveFilePath
 * and are enabled only while that path is non-empty and its directory is writable.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;

namespace ISFSUtilities.Common
{
    public abstract class EncryptionViewModelBase : NotifyPropertyBase
    {
        private string _filePath;
        private string _saveFilePath;
        private string _encrypted;
        private string _decrypted;
        private DelegateCommand _fileOpenCommand;
        private DelegateCommand _saveEncryptedCommand;
        private DelegateCommand _saveDecryptedCommand;

        public abstract string Encrypt(string val);

        public abstract string Decrypt(string val);

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                RaisePropertyChanged(() => FilePath);
                // The save target defaults to the opened file, so saving overwrites the source
                // unless another path is chosen.
                SaveFilePath = value;
                
                // Any assignment, including one from binding, reads the file at once, and an
                // exception from opening it propagates to the caller.
                OpenFile(_filePath);
            }
        }

        public string SaveFilePath
        {
            get { return _saveFilePath; }
            set
            {
                _saveFilePath = value;
                RaisePropertyChanged(() => SaveFilePath);

                // The getters create the commands lazily, so before a view has asked for them
                // there is nothing to refresh.
                if (_saveEncryptedCommand != null)
                {
                    _saveDecryptedCommand.RaiseCanExecuteChanged();
                    _saveEncryptedCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string Encrypted
        {
            get { return _encrypted; }
            set
            {
                _encrypted = value;
                RaisePropertyChanged(() => Encrypted);
                // Writes the backing field rather than the Decrypted setter, because that setter
                // would re-encrypt and reassign Encrypted.
                _decrypted = Decrypt(_encrypted);
                // XML is pretty-printed for display; that formatted text is what gets re-encrypted
                // if Decrypted is later set.
                if (FilePath != null && FilePath.EndsWith(".xml"))
                {
                    _decrypted = Utilities.FormatXmlString(_decrypted);
                }
                RaisePropertyChanged(() => Decrypted);
            }
        }

        public string Decrypted
        {
            get { return _decrypted; }
            set
            {
                _decrypted = value;
                if (FilePath != null && FilePath.EndsWith(".xml"))
                {
                    _decrypted = Utilities.FormatXmlString(_decrypted);
                }
                RaisePropertyChanged(() => Decrypted);
                // Encrypts the formatted text, so the encrypted form matches what is shown rather
                // than the raw input.
                _encrypted = Encrypt(_decrypted);
                RaisePropertyChanged(() => Encrypted);
            }
        }

        public ICommand FileOpenCommand
        {
            get { return _fileOpenCommand ?? (_fileOpenCommand = new DelegateCommand(OpenClick)); }
        }

        public ICommand SaveEncryptedCommand
        {
            get
            {
                return _saveEncryptedCommand ??
                       (_saveEncryptedCommand = new DelegateCommand(SaveEncrypted, CanSave));
            }
        }

        private bool CanSave(object obj)
        {
            return !string.IsNullOrEmpty(SaveFilePath) && Utilities.HasWritePermissionOnDir(SaveFilePath);
            
        }

        public ICommand SaveDecryptedCommand
        {
            get
            {
                return _saveDecryptedCommand ??
                       (_saveDecryptedCommand = new DelegateCommand(SaveDecrypted, CanSave));
            }
        }


        /// <summary>
        /// The parameter picks the dialog: "Open" sets FilePath and so loads the file, while "Save"
        /// only sets SaveFilePath. A null or other parameter does nothing, and cancelling a dialog
        /// leaves the paths unchanged.
        /// </summary>
        private void OpenClick(object param)
        {
            if (param != null)
            {
                if (param.Equals("Open"))
                {
                    var dlg = new OpenFileDialog {FileName = FilePath};
                    var result = dlg.ShowDialog();
                    if (result.HasValue && result.Value)
                    {
                        FilePath = dlg.FileName;
                    }
                }
                else if (param.Equals("Save"))
                {
                    var dlg = new SaveFileDialog { FileName = SaveFilePath };
                    var result = dlg.ShowDialog();

                    if (result.HasValue && result.Value)
                    {
                        SaveFilePath = dlg.FileName;
                    }
                }
            }
        }


        /// <summary>
        /// FileShare.ReadWrite lets the file be read even while another process has it open for
        /// writing.
        /// </summary>
        private void OpenFile(string path)
        {
            using (var fr = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (var reader = new StreamReader(fr))
                {
                    var text = reader.ReadToEnd();
                    
                    // The text is tried as ciphertext first; if Decrypt throws, it is taken as
                    // plain text and encrypted instead. For example, a readable XML file fails to
                    // decrypt, lands in Decrypted, and Encrypted becomes its ciphertext.
                    try
                    {
                        Encrypted = text;
                    }
                    catch (Exception)
                    {
                        Decrypted = text;
                    }
                  
                }
            }
        }

        /// <summary>
        /// FileMode.Create truncates an existing file, and any failure is shown in a message box
        /// instead of propagating.
        /// </summary>
        private void SaveEncrypted(object obj)
        {
            try
            {
                using (var fw = new FileStream(SaveFilePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (var writer = new StreamWriter(fw))
                    {
                        writer.Write(Encrypted);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Sorry, I failed to complete that action.", MessageBoxButton.OK);
            }
        }

        private void SaveDecrypted(object obj)
        {
            try
            {
                using (var fw = new FileStream(SaveFilePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (var writer = new StreamWriter(fw))
                    {
                        writer.Write(Decrypted);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Sorry, I failed to complete that action.", MessageBoxButton.OK);
            }
        }
    }

}
