/*
 * Wraps App.Main with two handlers that must be attached before the WPF application starts. One
 * writes any unhandled exception to log.txt in the working directory. The other loads assemblies
 * that cannot be found from resources embedded in this executable.
 */
using System;
using System.IO;
using System.Reflection;

namespace ISFSUtilities
{
    public class Program
    {
        [STAThread]
        public static void Main()
        {
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;
            AppDomain.CurrentDomain.AssemblyResolve += OnResolveAssembly;
            App.Main();
        }

        private static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The log is overwritten, not appended, so only the latest unhandled exception is
            // kept.
            using (var sw  = new StreamWriter("log.txt"))
            {
                sw.Write(e.ExceptionObject.ToString());
                sw.Close();
            }
        }

        private static Assembly OnResolveAssembly(object sender, ResolveEventArgs args)
        {
            var executingAssembly = Assembly.GetExecutingAssembly();
            var assemblyName = new AssemblyName(args.Name);

            // Resource names follow the assembly name: "Foo" maps to "Foo.dll", and a satellite
            // assembly for culture fr-FR maps to "fr-FR\Foo.dll". Returning null lets the load
            // fail as it would without the handler.
            var path = assemblyName.Name + ".dll";
            if (!assemblyName.CultureInfo.Equals(System.Globalization.CultureInfo.InvariantCulture))
            {
                path = string.Format(@"{0}\{1}", assemblyName.CultureInfo, path);
            }

            using (Stream stream = executingAssembly.GetManifestResourceStream(path))
            {
                if (stream == null)
                    return null;

                var assemblyRawBytes = new byte[stream.Length];
                stream.Read(assemblyRawBytes, 0, assemblyRawBytes.Length);
                return Assembly.Load(assemblyRawBytes);
            }
        }
    }

}
