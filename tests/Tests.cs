// Each test runs the example host under Mono in a process of its own, with the host and the
// template in one fresh folder and the subassembly DLL in another, as the CAD host lays them.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// Runs the example host as a separate mono process against a copied subassembly DLL and checks its
/// exit code, standard output and standard error. The constructor fills two fresh temporary folders
/// from the build output of the matching configuration, and Dispose deletes them, so every test
/// starts without a proxy. Tests that need a proxy run the host once, then change the template or
/// its timestamp and run it again.
/// </summary>
public class Tests : IDisposable
{
	static readonly string Root = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..");
	/// <summary>
	/// The name of the folder above the test output folder, so the host and DLL come from the same
	/// build configuration as the tests.
	/// </summary>
	static readonly string Configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
	readonly string HostFolder = Directory.CreateTempSubdirectory().FullName;
	readonly string SubassemblyFolder = Directory.CreateTempSubdirectory().FullName;
	string Template => Path.Combine(HostFolder, "ProxyDllTemplate.tpl");
	string Proxy => Path.Combine(SubassemblyFolder, "6acb9fd989ab4226904b7f2d0c8f1143_Proxy.dll");

	const string Calls =
		"GetLogicalNames Kabel__mehrfach_V2020 6acb9fd989ab4226904b7f2d0c8f1143 13.0.613.0\n" +
		"GetInputParameters Kabel__mehrfach_V2020 6acb9fd989ab4226904b7f2d0c8f1143 13.0.613.0\n" +
		"GetOutputParameters Kabel__mehrfach_V2020 6acb9fd989ab4226904b7f2d0c8f1143 13.0.613.0\n" +
		"Draw Kabel__mehrfach_V2020 6acb9fd989ab4226904b7f2d0c8f1143 13.0.613.0\n";

	public Tests()
	{
		foreach (string file in new[] {"Host.exe", "ProxyDllTemplate.tpl"})
			File.Copy(Path.Combine(Root, "example", "bin", Configuration, "net48", file), Path.Combine(HostFolder, file));
		File.Copy(Path.Combine(Root, "src", "bin", Configuration, "net48", "Kabel__mehrfach_V2020.dll"), Path.Combine(SubassemblyFolder, "Kabel__mehrfach_V2020.dll"));
	}

	public void Dispose()
	{
		Directory.Delete(HostFolder, true);
		Directory.Delete(SubassemblyFolder, true);
	}

	(int, string, string) Run()
	{
		var start = new ProcessStartInfo("mono", new[] {Path.Combine(HostFolder, "Host.exe"), Path.Combine(SubassemblyFolder, "Kabel__mehrfach_V2020.dll")})
			{RedirectStandardOutput = true, RedirectStandardError = true};
		using Process host = Process.Start(start);
		// Standard error is read asynchronously while standard output is drained, so neither
		// redirected pipe can fill and block the child process.
		string error = host.StandardError.ReadToEndAsync().Result;
		string output = host.StandardOutput.ReadToEnd();
		host.WaitForExit();
		return (host.ExitCode, output, error);
	}

	[Fact]
	public void FirstUseCompilesTheProxyAndForwardsTheFourCalls()
	{
		Assert.Equal((0, Calls, ""), Run());
		Assert.True(File.Exists(Proxy));
	}

	[Fact]
	public void OnlyAStrictlyNewerTemplateRebuildsTheProxy()
	{
		Run();
		// Appending " newer" after the version placeholder makes a rebuilt proxy print it after
		// each call.
		File.WriteAllText(Template, File.ReadAllText(Template).Replace("%Version_Proxy%", "%Version_Proxy% newer"));
		// With equal write times, output stays unchanged, so the proxy is kept.
		File.SetLastWriteTime(Template, File.GetLastWriteTime(Proxy));
		Assert.Equal((0, Calls, ""), Run());
		File.SetLastWriteTime(Template, File.GetLastWriteTime(Proxy).AddSeconds(1));
		Assert.Equal((0, Calls.Replace("\n", " newer\n"), ""), Run());
	}

	[Fact]
	public void AnExistingProxyIsLoadedWhenTheTemplateIsMissing()
	{
		Run();
		File.Delete(Template);
		Assert.Equal((0, Calls, ""), Run());
	}

	[Fact]
	public void ATemplateThatDoesNotCompileFailsTheTypeAndLeavesNoProxy()
	{
		Run();
		File.WriteAllText(Template, "not C#");
		// The broken template must be newer, or no rebuild would be tried.
		File.SetLastWriteTime(Template, File.GetLastWriteTime(Proxy).AddSeconds(1));
		var (exitCode, _, error) = Run();
		Assert.NotEqual(0, exitCode);
		Assert.Contains("TypeInitializationException", error);
		// The failed build must not leave the earlier proxy in place.
		Assert.False(File.Exists(Proxy));
	}
}
