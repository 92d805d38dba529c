namespace Costura {
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Threading;
#if (!Costura_UseAlternates)
    using System.IO;
    using System.IO.Compression;
#endif

    /// <summary>
    /// Loads assemblies from embedded compressed resources.
    /// </summary>
    [CompilerGenerated] // so that FxCop etc. will ignore this class
    internal static class AssemblyLoader
    {
        static object nullCacheLock = new object();
        static Dictionary<string, bool> nullCache = new Dictionary<string, bool>();
        
        static Dictionary<string, string> assemblyNames = new Dictionary<string, string>();
        static Dictionary<string, string> symbolNames = new Dictionary<string, string>();
        static int isAttached;
        static string CultureToString(CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }

            return culture.Name;
        }
        
        static Assembly ReadExistingAssembly(AssemblyName name)
        {
            var currentDomain = AppDomain.CurrentDomain;
            var assemblies = currentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                var assemblyName = assembly.GetName();

                if (String.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase)
                 && String.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }

            return null;
        }

        static void CopyTo(Stream source, Stream destination)
        {
            var buffer = new byte[81920];
            int read;

            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }
        
        static Stream LoadStream(string fullName)
        {
            var thisAssembly = Assembly.GetExecutingAssembly();

            if (fullName.EndsWith(".compressed"))
            {
                using (var arrStream = thisAssembly.GetManifestResourceStream(fullName))
                using (var zipStream = new DeflateStream(arrStream, CompressionMode.Decompress))
                {
                    var memStream = new MemoryStream();
                    CopyTo(zipStream, memStream);
                    memStream.Position = 0;

                    return memStream;
                }
            }

            return thisAssembly.GetManifestResourceStream(fullName);
        }

        static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            string resourceName;

            if (resourceNames.TryGetValue(name, out resourceName))
            {
                return LoadStream(resourceName);
            }

            return null;
        }

        static byte[] ReadStream(Stream stream)
        {
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            var  fullName = requestedAssemblyName.Name.ToLowerInvariant();

            if (requestedAssemblyName.CultureInfo != null &&
                !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                fullName = requestedAssemblyName.CultureInfo.Name + "." + fullName;
            }

            byte[] assemblyBytes;

            using (var assemblyStream = LoadStream(assemblyNames, fullName))
            {
                if (assemblyStream == null)
                {
                    return null;
                }
                assemblyBytes = ReadStream(assemblyStream);
            }

            using (var symbolsStream = LoadStream(symbolNames, fullName))
            {
                if (symbolsStream != null)
                {
                    var symbolsBytes = ReadStream(symbolsStream);
                    return Assembly.Load(assemblyBytes, symbolsBytes);
                }
            }
            return Assembly.Load(assemblyBytes);
        }
        
        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            Monitor.Enter(nullCacheLock);
            try
            {
                if (nullCache.ContainsKey(e.Name))
                {
                    return null;
                }
            }
            finally
            {
                Monitor.Exit(nullCacheLock);
            }

            var name = new AssemblyName(e.Name);

            var existing = ReadExistingAssembly(name);
            if (existing != null)
            {
                return existing;
            }

            var assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, name);
            if (assembly == null)
            {
                Monitor.Enter(nullCacheLock);
                try
                {
                    nullCache[e.Name] = true;
                }
                finally
                {
                    Monitor.Exit(nullCacheLock);
                }

                if ((name.Flags & AssemblyNameFlags.Retargetable) != 0)
                {
                    // This is needed to load retargetable assemblies
                    return Assembly.Load(name);
                }
            }

            return assembly;
        }

        /// <summary>
        /// Attaches the assembly loader to the current application domain.
        /// If already attached, this method does nothing.
        /// </summary>
        public static void Attach()
        {
            if (Interlocked.Exchange(ref isAttached, 1) == 1)
            {
                return;
            }

            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }
        
        static AssemblyLoader()
        {
            assemblyNames.Add("consoleagent", "costura.consoleagent.dll.compressed");
            symbolNames.Add("consoleagent", "costura.consoleagent.pdb.compressed");
            assemblyNames.Add("costura", "costura.costura.dll.compressed");
            assemblyNames.Add("fileagent", "costura.fileagent.dll.compressed");
            symbolNames.Add("fileagent", "costura.fileagent.pdb.compressed");
            assemblyNames.Add("fluentftp", "costura.fluentftp.dll.compressed");
            assemblyNames.Add("networkconfigurationagent", "costura.networkconfigurationagent.dll.compressed");
            symbolNames.Add("networkconfigurationagent", "costura.networkconfigurationagent.pdb.compressed");
            assemblyNames.Add("renci.sshnet", "costura.renci.sshnet.dll.compressed");
            assemblyNames.Add("sd3agent", "costura.sd3agent.dll.compressed");
            symbolNames.Add("sd3agent", "costura.sd3agent.pdb.compressed");
            assemblyNames.Add("simpleftpclient", "costura.simpleftpclient.dll.compressed");
            symbolNames.Add("simpleftpclient", "costura.simpleftpclient.pdb.compressed");
            assemblyNames.Add("telnetclient", "costura.telnetclient.dll.compressed");
            symbolNames.Add("telnetclient", "costura.telnetclient.pdb.compressed");
            assemblyNames.Add("xmlagent", "costura.xmlagent.dll.compressed");
            symbolNames.Add("xmlagent", "costura.xmlagent.pdb.compressed");
            
        }
    }    
}
