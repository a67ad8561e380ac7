/*
 * Covers the two encryption editors. Text set in Decrypted comes back encrypted in Encrypted, and
 * the reverse. Setting FilePath loads the file and shows its content decrypted, with XML indented.
 * The save commands are enabled only for a path in an existing folder. Each test gets its own temp
 * folder, which Dispose deletes.
 */
using System;
using System.IO;
using ISFS.Core;
using ISFSUtilities.ViewModels;
using Xunit;

namespace ISFSUtilities.Tests
{
    public class EncryptionViewModelTests : IDisposable
    {
        private const string Xml = "<Settings><Port>4</Port></Settings>";
        /// <summary>
        /// Expected formatted form of Xml with two-space indentation; the tests strip carriage
        /// returns before comparing, so either line ending passes.
        /// </summary>
        private const string IndentedXml = "<Settings>\n  <Port>4</Port>\n</Settings>";
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public EncryptionViewModelTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string WriteFile(string name, string text)
        {
            var path = Path.Combine(_folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void DsmEditorShowsEncryptedXmlIndentedAndPlainFilesAsDecrypted()
        {
            var viewModel = new DsmEncryptionViewModel { Decrypted = "typed before opening" };
            // The check decrypts Encrypted instead of comparing it to fixed text, since the cipher
            // text is not expected to stay the same.
            Assert.Equal("typed before opening", Encryption.Decrypt(viewModel.Encrypted));
            viewModel.Encrypted = Encryption.Encrypt("pasted");
            Assert.Equal("pasted", viewModel.Decrypted);

            // The file holds encrypted XML, and the editor shows it decrypted and indented.
            viewModel.FilePath = WriteFile("dsm.xml", Encryption.Encrypt(Xml));
            Assert.Equal(IndentedXml, viewModel.Decrypted.Replace("\r\n", "\n"));

            viewModel.Decrypted = "<Settings />";
            Assert.Equal("<Settings />", Encryption.Decrypt(viewModel.Encrypted));

            // Plain text that is not cipher text is shown as it stands, and Encrypted is
            // recomputed from it.
            viewModel.FilePath = WriteFile("plain.txt", "just text");
            Assert.Equal("just text", viewModel.Decrypted);
            Assert.Equal("just text", Encryption.Decrypt(viewModel.Encrypted));
        }

        [Fact]
        public void MiraCalEditorDecryptsItsOwnCipherAndKeepsTextThatIsNotXml()
        {
            var viewModel = new MiraCalEncryptionViewModel();
            // This editor uses its own Encrypt and Decrypt methods, so the test builds its input
            // with them rather than with Encryption.
            viewModel.FilePath = WriteFile("cal.xml", viewModel.Encrypt(Xml));
            Assert.Equal(IndentedXml, viewModel.Decrypted.Replace("\r\n", "\n"));

            viewModel.Decrypted = "<Settings />";
            Assert.Equal("<Settings />", viewModel.Decrypt(viewModel.Encrypted));

            // Text that does not parse as XML is shown unchanged instead of being rejected.
            viewModel.FilePath = WriteFile("broken.xml", "<Settings>, not closed");
            Assert.Equal("<Settings>, not closed", viewModel.Decrypted);
        }

        [Fact]
        public void SaveCommandsNeedAPathInAWritableFolder()
        {
            var viewModel = new DsmEncryptionViewModel();
            var commands = new[] { viewModel.SaveEncryptedCommand, viewModel.SaveDecryptedCommand };

            viewModel.SaveFilePath = "";
            Assert.All(commands, command => Assert.False(command.CanExecute(null)));

            // The folder named here is never created, so neither command may run.
            viewModel.SaveFilePath = Path.Combine(_folder, "missing", "out.xml");
            Assert.All(commands, command => Assert.False(command.CanExecute(null)));

            viewModel.SaveFilePath = Path.Combine(_folder, "out.xml");
            Assert.All(commands, command => Assert.True(command.CanExecute(null)));
            // Asking CanExecute must not leave any file in the folder.
            Assert.Empty(Directory.GetFiles(_folder));
        }
    }
}
