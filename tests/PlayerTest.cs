// The base of every test: each test runs in a fresh load of the program (so every static starts anew), with a
// fresh engine and data folder, and drives the first commit's components through the host's commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class PlayerTest : IDisposable
{
    static bool insideIsolation;

    protected readonly StringWriter output = new StringWriter();
    protected readonly Host host;
    protected readonly string dataFolder;
    readonly TextWriter console = Console.Out;

    protected PlayerTest()
    {
        if (!insideIsolation) return;
        dataFolder = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataFolder);
        Environment.SetEnvironmentVariable(Application.DataFolderSetting, dataFolder);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dataFolder, "config"));
        Environment.SetEnvironmentVariable("HOME", Path.Combine(dataFolder, "home"));
        Directory.CreateDirectory(Path.Combine(dataFolder, "config"));
        Directory.CreateDirectory(Path.Combine(dataFolder, "home", "Documents"));
        Environment.SetEnvironmentVariable(WWW.WebServiceSetting, "http://127.0.0.1:1");
        Console.SetOut(output);
        host = new Host(output);
    }

    /// <summary>The program's own assemblies, loaded afresh for one test.</summary>
    class FreshLoad : AssemblyLoadContext
    {
        static readonly string[] own = { "Tests", "Player", "Assembly-CSharp", "Assembly-CSharp-firstpass", "UnityEngine" };

        public FreshLoad() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            return own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    /// <summary>XmlSerializer cannot emit code for types of an unloadable load; let it serialize by reflection.</summary>
    static PlayerTest()
    {
        PropertyInfo mode = typeof(System.Xml.Serialization.XmlSerializer).GetProperty("Mode", BindingFlags.NonPublic | BindingFlags.Static);
        mode.SetValue(null, Enum.Parse(mode.PropertyType, "ReflectionOnly"));
    }

    /// <summary>Outside: runs the calling test again in a fresh load of the program and returns true. Inside: false.</summary>
    protected bool Isolated(object[] args = null, [CallerMemberName] string test = null)
    {
        if (insideIsolation) return false;
        var load = new FreshLoad();
        try
        {
            Assembly tests = load.LoadFromAssemblyName(new AssemblyName("Tests"));
            tests.GetType(typeof(PlayerTest).FullName).GetField("insideIsolation", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            Type type = tests.GetType(GetType().FullName);
            var instance = (IDisposable)Activator.CreateInstance(type);
            try
            {
                type.GetMethod(test).Invoke(instance, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                instance.Dispose();
            }
        }
        finally
        {
            load.Unload();
        }
        return true;
    }

    /// <summary>Builds the start scene, as the Player does when it starts.</summary>
    protected void StartPlayer()
    {
        host.RunFile(Path.Combine(AppContext.BaseDirectory, "StartScene.txt"));
    }

    /// <summary>Runs host commands, one a line.</summary>
    protected void Run(params string[] lines)
    {
        foreach (string line in lines) host.Run(line);
    }

    /// <summary>What the program and the host printed so far.</summary>
    protected string log { get { return output.ToString(); } }

    protected static GameObject Find(string path) { return Host.Find(path); }

    protected T Get<T>(string path) where T : Component { return Find(path).GetComponent<T>(); }

    public virtual void Dispose()
    {
        if (!insideIsolation) return;
        Console.SetOut(console);
        Environment.SetEnvironmentVariable(Application.DataFolderSetting, null);
        Environment.SetEnvironmentVariable(WWW.WebServiceSetting, null);
        try { Directory.Delete(dataFolder, true); } catch (IOException) { }
    }
}
