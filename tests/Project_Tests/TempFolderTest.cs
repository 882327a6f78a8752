namespace Bralerio.Tests
{
    using System;
    using System.IO;

    // Gives each test a fresh temporary folder and removes it afterwards.
    public abstract class TempFolderTest : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;

        protected string PathOf(string fileName)
        {
            return Path.Combine(this.folder, fileName);
        }

        public void Dispose()
        {
            // The recursive delete also removes the files the test wrote. xUnit calls this after
            // each test.
            Directory.Delete(this.folder, true);
        }
    }
}
