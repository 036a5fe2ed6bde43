// Stand-in for the CAD host: loads the subassembly DLL named by the first argument,
// creates its class by name and makes the four calls the host makes.
using System;
using System.Reflection;

class Host
{
	static void Main(string[] args)
	{
		Type type = Assembly.LoadFrom(args[0]).GetType("Subassembly.Kabel__mehrfach_V2020", true);
		object subassembly = Activator.CreateInstance(type);
		foreach (string method in new string[] {"GetLogicalNames", "GetInputParameters", "GetOutputParameters", "Draw"})
			type.GetMethod(method).Invoke(subassembly, null);
	}
}
