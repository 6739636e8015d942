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
	    /// buffer fills. Stdin is closed, so a command reading it ends, and stderr is read and
	    /// dropped, so a full stderr pipe does not block the command.
	    /// </summary>
	    public static string Shell(string filename, string arguments){
			Process p = shellp(filename, arguments);
			p.StandardInput.Close();
			p.BeginErrorReadLine();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			p.Dispose();
			return output;
	    }
	} 
}
