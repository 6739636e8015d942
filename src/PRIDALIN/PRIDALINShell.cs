using UnityEngine;
using System.Diagnostics;


namespace PRIDALIN{
	public class PRIDALINShell{
		static Process shellp(string filename, string arguments){
			Process p = new Process();
			p.StartInfo.Arguments = arguments;
			p.StartInfo.CreateNoWindow = true;
			p.StartInfo.UseShellExecute = false;
			p.StartInfo.RedirectStandardOutput = true;
			p.StartInfo.RedirectStandardInput = true;
	        p.StartInfo.RedirectStandardError = true;
			p.StartInfo.FileName = filename;
			p.Start();
			return p;
	    }
	 
	    /// <summary>
	    /// Reads all output before waiting; waiting first could deadlock once the stdout pipe
	    /// buffer fills. Stderr is redirected but never read.
	    /// </summary>
	    public static string Shell(string filename, string arguments){
			Process p = shellp(filename, arguments);
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
	    }
	} 
}
