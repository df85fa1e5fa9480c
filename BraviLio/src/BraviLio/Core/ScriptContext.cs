/*
 * Holds the process-wide folder for assemblies and native DLLs needed at script run time. The
 * static constructor hooks AssemblyResolve and calls SetDefaultDllDirectories once; AssembiesPath
 * keeps at most one folder registered through AddDllDirectory, and Clean unregisters it. Failed
 * assembly loads are answered from already loaded assemblies or from a .dll in that folder.
 */
using Microsoft.CodeAnalysis.Scripting;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BraviLio.Internal.PInvoke;


namespace BraviLio.Core
{
    public static class ScriptContext
    {
        static string _assembiesPath;
        static Win32NativeMethods.DllDirectoryCookie? dllDirectoryCookie = null;
        static ScriptContext()
        {
            _assembiesPath = "";
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            Win32NativeMethods.SetDefaultDllDirectories(0x1000u);
        }
        /// <summary>
        /// 脚本引擎会运行时会用到的DLL放置位置，一般放置大恒相机运算库位置
        /// </summary>
        public static string AssembiesPath 
        { 
            get
            {
                return _assembiesPath;
            }
            set
            {
                // Setting the current value again does nothing, so the directory is not added
                // twice; the old directory is removed before the new one is added.
                if (_assembiesPath != value)
                {
                    _assembiesPath = value;
                    if (dllDirectoryCookie != null)
                    {
                        Win32NativeMethods.RemoveDllDirectory(dllDirectoryCookie.GetValueOrDefault());
                        dllDirectoryCookie= null;
                    }
                    // A folder that does not exist is stored but not registered, so assembly
                    // resolution still looks there while native DLL search does not.
                    if(Directory.Exists(_assembiesPath))
                        dllDirectoryCookie = Win32NativeMethods.AddDllDirectory(_assembiesPath);
                }
            }
        }
        /// <summary>
        /// 退出active时调用
        /// </summary>
        public static void Clean()
        {
            if (dllDirectoryCookie != null)
            {
                Win32NativeMethods.RemoveDllDirectory(dllDirectoryCookie.GetValueOrDefault());
                dllDirectoryCookie = null;
            }
            _assembiesPath = "";
        }
        private static Assembly? CurrentDomain_AssemblyResolve(object? sender, ResolveEventArgs args)
        {
            if (args.Name.Contains(".resources"))
            {
                return null;
            }
            var loadedAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault((Assembly a) => a.FullName == args.Name);
            if (loadedAssembly != null)
            {
                return loadedAssembly;
            }
            // Only the literal is lowercased: "Foo.Bar, Culture=neutral" gives "Foo.Bar.dll",
            // keeping the name's own case.
            var assName = args.Name.Split(new char[] { ',' })[0] + ".dll".ToLower();
            var text = Path.Combine(AssembiesPath, assName);
            try
            {
                return Assembly.LoadFrom(text); 
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
