/*
 * Points the application-data location at a fresh temp folder and builds a DSM config tree there.
 * The tree holds an encrypted user list, a per-user file, a settings file and an empty install
 * marker. The test then checks the user list, the reset command and the switch to another process
 * against what is left on disk.
 */
using System;
using System.IO;
using ISFS.Core;
using ISFSUtilities.ViewModels;
using Xunit;

namespace ISFSUtilities.Tests
{
    public class DsmUserResetViewModelTests : IDisposable
    {
        private readonly string _appData = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public DsmUserResetViewModelTests()
        {
            // The variable is process-wide and is set before any view model is built, which is how
            // the test expects the view model to find its DSM folder under the temp folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _appData);
        }

        public void Dispose()
        {
            Directory.Delete(_appData, true);
        }

        [Fact]
        public void ResetRemovesTheUsersOfTheChosenProcess()
        {
            var root = Path.Combine(_appData, "Synerex Alnolor", "DSM");
            var config = Directory.CreateDirectory(Path.Combine(root, "config")).FullName;
            var marker = Path.Combine(Directory.CreateDirectory(Path.Combine(root, "setup")).FullName, "dbInstallmarker.txt");
            File.WriteAllText(marker, "");
            // The middle entry has no technicianID, and the list at 120 leaves it out.
            File.WriteAllText(Path.Combine(config, "DSMUsers.xml"), Encryption.Encrypt(
                "<Users><User technicianID=\"AB1234\" /><User name=\"none\" /><User technicianID=\"CD5678\" /></Users>"));
            File.WriteAllText(Path.Combine(config, "AB1234.xml"), "");
            File.WriteAllText(Path.Combine(config, "Settings.xml"), "");

            var viewModel = new DsmUserResetViewModel();
            Assert.Equal(new[] { "AB1234", "CD5678" }, viewModel.Users);
            Assert.True(viewModel.ResetUserCommand.CanExecute(null));

            viewModel.ResetUserCommand.Execute(null);
            // After the reset, only Settings.xml remains: the user list and the file named after a
            // user ID are both deleted.
            Assert.Equal(new[] { "Settings.xml" }, Array.ConvertAll(Directory.GetFiles(config), Path.GetFileName));
            // The marker starts empty, so any text in it was written by the reset.
            Assert.NotEmpty(File.ReadAllText(marker));
            Assert.Empty(viewModel.Users);

            File.WriteAllText(Path.Combine(config, "DSMUsers.xml"), Encryption.Encrypt("<Users><User technicianID=\"AB1234\" /></Users>"));
            // A user list is written again for DSM, but DSMFT shows no users, and with no users
            // the command cannot run.
            viewModel.SelectedProcess = "DSMFT";
            Assert.Empty(viewModel.Users);
            Assert.False(viewModel.ResetUserCommand.CanExecute(null));
        }
    }
}
