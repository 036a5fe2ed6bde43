using System;
using System.IO;
using System.Reflection;

using Microsoft.CSharp;
using System.CodeDom.Compiler;
using System.Windows.Forms;


namespace Subassembly {
#region Subassembly Proxy

internal class Kabel__mehrfach_V2020
{
	static object _subassemblyProxy = null;
	static MethodInfo _DrawMethod = null;
	static MethodInfo _GetLogicalNamesMethod = null;
	static MethodInfo _GetInputParametersMethod = null;
	static MethodInfo _GetOutputParametersMethod = null;
	static Kabel__mehrfach_V2020()
	{
		string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		string proxyDllFile = Path.Combine(assemblyDirectory, "6acb9fd989ab4226904b7f2d0c8f1143_Proxy.dll");
		
		string appDirectory = Path.GetDirectoryName(Application.ExecutablePath);
		string templateFile = Path.Combine(appDirectory, @"ProxyDllTemplate.tpl");
		
		bool doCompile = false;
		// if the output DLL file doesn't exist, generate it from the template
		if (!File.Exists(proxyDllFile))
			doCompile = true;
		else // if the output DLL file exist
		{
			// if the template file exists, check the timestamps of the two files. If the template file is 
			// newer than the existing output DLL file, generate a new DLL file
			if (File.Exists(templateFile))
			{
				DateTime dtDLL = File.GetLastWriteTime(proxyDllFile);
				DateTime dtTemplate = File.GetLastWriteTime(templateFile);
				// Strict comparison: equal timestamps keep the existing DLL, so only a strictly
				// newer template triggers a rebuild.
				if (dtDLL < dtTemplate)
					doCompile = true;
			}
			else
			{
				// the template file doesn't exist, there is nothing we can do 
			}
		}

		// Reaching here with doCompile false means the DLL exists and is current; the template is
		// never read in that case.
		if (doCompile)
		{
			string ProxyString = File.ReadAllText(templateFile);
			ProxyString = ProxyString.Replace("%SubassemblyClassName_Proxy%", "Kabel__mehrfach_V2020");
			ProxyString = ProxyString.Replace("%XamlFileName_Proxy%", "6acb9fd989ab4226904b7f2d0c8f1143");
			ProxyString = ProxyString.Replace("%Version_Proxy%", "13.0.613.0");
			
			string[] assembliesReferenced = new string[] {@"System.Windows.Forms.dll", @"Microsoft.CSharp.dll", @"System.dll"};
			
			// delete the DLL file if it exist
			if (File.Exists(proxyDllFile))
				File.Delete(proxyDllFile);
			
			// compile to the proxy DLL file
			CompileCodes(ProxyString, assembliesReferenced, proxyDllFile);
		}
		
		// Runs whether or not a compile happened, so an existing DLL is loaded even when the
		// template is missing.
		InitializeMethods(proxyDllFile);
	}
	
	static void InitializeMethods(string dllFile)
	{
		// Any load, type lookup or construction failure throws out of the static constructor,
		// so every later use of this class raises TypeInitializationException.
		try
		{
			Assembly assemb = System.Reflection.Assembly.LoadFrom(dllFile);
			// The second argument makes GetType throw when the type is absent.
			System.Type type = assemb.GetType("Autodesk.SubassemblyComposer.CivilRuntime.Kabel__mehrfach_V2020", true);
			_DrawMethod = type.GetMethod("Draw");
			_GetLogicalNamesMethod = type.GetMethod("GetLogicalNames");
			_GetInputParametersMethod = type.GetMethod("GetInputParameters");
			_GetOutputParametersMethod = type.GetMethod("GetOutputParameters");
			_subassemblyProxy = Activator.CreateInstance(type);
		}
		catch (Exception e)
		{
			throw new ApplicationException("Failed to load the proxy assembly!", e);
		}
	}
	
	static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
	{
		// The third argument asks for debug information alongside the output DLL.
		System.CodeDom.Compiler.CompilerParameters cp = new System.CodeDom.Compiler.CompilerParameters(assembliesReferenced, outputDLLPath, true);
		cp.GenerateExecutable = false;
		using (Microsoft.CSharp.CSharpCodeProvider ccp = new Microsoft.CSharp.CSharpCodeProvider())
		{
			System.CodeDom.Compiler.CompilerResults er=ccp.CompileAssemblyFromSource(cp, sourceCodes);
			// A compile failure throws out of the static constructor, so every later use of this
			// class raises TypeInitializationException.
			if (er.Errors.HasErrors)
				throw new ApplicationException("Failed to compile assembly from source!" + er.Errors.ToString());
		}
	}
	
	/// <summary>
	/// Results of the invoked methods are discarded; these wrappers only trigger the calls.
	/// </summary>
	public void Draw()
	{
		_DrawMethod.Invoke(_subassemblyProxy, null);
	}
	
	public void GetLogicalNames()
	{
		_GetLogicalNamesMethod.Invoke(_subassemblyProxy, null);
	}
	
	public void GetOutputParameters()
	{
		_GetOutputParametersMethod.Invoke(_subassemblyProxy, null);
	}
	
	public void GetInputParameters()
	{
		_GetInputParametersMethod.Invoke(_subassemblyProxy, null);
	}
}

#endregion Subassembly Proxy

} // namespace
